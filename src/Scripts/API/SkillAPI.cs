/*
 * Config row for one skill: name and effect strings, five generic integer parameters, three LV
 * integers, icon, lead-skill and action names, and the IsUnique and Hitcount integers.
 */
using LitJson;

public class SkillAPI : APIBase
{
    public SkillAPI()
    {
    }
	public int ID{ get; set; }
	public string Name{ get; set; }
	public string Effect{ get; set; }
	public int PR{ get; set; }
	public int Param1{ get; set; }
	public int Param2{ get; set; }
	public int Param3{ get; set; }
	public int Param4{ get; set; }
	public int Param5{ get; set; }
	public int PowerLV{ get; set; }
	public int WillLV{ get; set; }
	public int KeenLV{ get; set; }
	public string icon{ get; set; }
	public string LeadSkillName{ get; set; }
	public int IsUnique{ get; set; }
	public string Action{ get; set; }
	public int Hitcount{ get; set; }
}
