/*
 * Config row mapping an integer ID to a sound name string.
 */
using LitJson;

public class SoundAPI : APIBase
{
    public SoundAPI()
    {
    }
    public int ID{ get; set; }
    public string SoundName{ get; set; }
}
