/*
 * Config row with an ID, a display name and an integer skin number.
 */
using LitJson;

public class StrangerAPI : APIBase
{
    public StrangerAPI()
    {
    }
	public int ID{ get; set; }
    public string Name{ get; set; }
	public int Skin{ get; set; }
}
