/*
 * Config row mapping an integer ID to a Skin string.
 */
using LitJson;

public class SkinAPI : APIBase
{
    public SkinAPI()
    {
    }
    public int ID{ get; set; }
    public string Skin{ get; set; }
}
