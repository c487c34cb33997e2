/*
 * Plain property bag for one config row: integer settings such as BackAlpha, DelayedTime and
 * ArrowDirection, plus string fields such as Arrow, Rect, ButName, Text and HightBox, all kept
 * unparsed.
 */
using LitJson;

public class NewPlayerAPI : APIBase
{
    public NewPlayerAPI()
    {
    }
	public int ID{ get; set; }
	public int BackAlpha{ get; set; }
	public int DelayedTime{ get; set; }
    public string Arrow{ get; set; }
	public int ArrowDirection{ get; set; }
    public string Rect{ get; set; }
	public int Flush{ get; set; }
	public int Save{ get; set; }
    public string ButName{ get; set; }
    public string Text{ get; set; }
	public string HightBox{ get; set; }
}
