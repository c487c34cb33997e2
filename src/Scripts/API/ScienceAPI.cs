/*
 * Config row with ID, LV, name and type, the NeedID and NeedPoint integers, and an unparsed Effect
 * string.
 */
using LitJson;

public class ScienceAPI : APIBase
{
    public ScienceAPI()
    {
    }
	public int ID{ get; set; }
	public int LV{ get; set; }
	public string Name{ get; set; }
	public int Type{ get; set; }
	public int NeedID{ get; set; }
	public int NeedPoint{ get; set; }
	public string Effect{ get; set; }
}
