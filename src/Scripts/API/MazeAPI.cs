/*
 * Plain property bag for one maze config row: ID, name and icon strings, and integer settings such
 * as OpenGrid, AtkPercent and HpPercent.
 */
using LitJson;

public class MazeAPI : APIBase
{
    public MazeAPI()
    {
    }
	public int ID{ get; set; }
    public string Name{ get; set; }
    public string Icon{ get; set; }
	public int OpenGrid{ get; set; }
	public int AtkPercent{ get; set; }
	public int HpPercent{ get; set; }
	public int NodeIcon{ get; set; }
}
