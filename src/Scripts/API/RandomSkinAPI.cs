/*
 * Config row with an ID, an integer Type and an unparsed Data string.
 */
using LitJson;

public class RandomSkinAPI : APIBase
{
    public RandomSkinAPI()
    {
    }
    public int ID{ get; set; }
    public int Type{ get; set; }
    public string Data{ get; set; }
}
