/*
 * Config row holding an item's ID, level, name and description.
 */
using LitJson;

public class MaterialAPI : APIBase
{
    public MaterialAPI()
    {
    }
    public int ID { get; set; }
    public int LV { get; set; }
    public string Name { get; set; }
    public string Desc { get; set; }
}
