/*
 * Config row holding a tip's ID, its class string and its text value.
 */
using LitJson;

public class TipAPI : APIBase
{
    public TipAPI()
    {
    }
    public int ID{ get; set; }
    public string TipClass{ get; set; }
    public string TextValue{ get; set; }
}
