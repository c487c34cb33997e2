/*
 * Config row for one smith page entry: ID, page number, type, name and icon.
 */
using LitJson;

public class SmithPageAPI : APIBase
{
    public SmithPageAPI()
    {
    }
    public int ID{ get; set; }
    public int Page { get; set; }
    public int Type{ get; set; }
    public string Name{ get; set; }
    public string Icon{ get; set; }
}
