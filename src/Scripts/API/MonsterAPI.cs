/*
 * Plain property bag for one monster config row: ID, name, Skin and Figure numbers, seven
 * B-prefixed integer stats and an unparsed Skill string.
 */
using LitJson;

public class MonsterAPI : APIBase
{
    public MonsterAPI()
    {
    }
	public int ID{ get; set; }
    public string Name{ get; set; }
	public int Skin{ get; set; }
	public int Figure{ get; set; }
    public int BATK{ get; set; }
    public int BHP{ get; set; }
    public int BPower{ get; set; }
    public int BWill{ get; set; }
    public int BKeen{ get; set; }
    public int BArmor{ get; set; }
    public int BMR{ get; set; }
    public string Skill{ get; set; }
}
