/*
 * Parses science data: five required integer keys, an optional TechList of node arrays and an
 * optional LeadSkill of skill arrays. ScienceNodeVO and ScienceSkillVO each read a short
 * positional array, filling nodelist and skilllist.
 */
using System.Collections.Generic;
using LitJson;

public class ScienceVO : VO
{
	public int Srp{ get;set;}
	public int Gold{ get;set;}
	public int Iron{ get;set;}
	public int UseSrp{ get;set;}
	public int NewSkill{ get;set;}
	public List<ScienceNodeVO> nodelist = new List<ScienceNodeVO>();
	public List<ScienceSkillVO> skilllist = new List<ScienceSkillVO>();

	public ScienceVO ()
	{
		
	}
	public static ScienceVO createVO(JsonData value)
    {
		ScienceVO vo = new ScienceVO();
		// These keys are read without hasKey checks, so each must be present.
		vo.Srp = int.Parse (value["Srp"].ToString());
		vo.Gold = int.Parse (value["Gold"].ToString());
		vo.Iron = int.Parse (value["Iron"].ToString());
		vo.UseSrp = int.Parse (value["UseSrp"].ToString());
		vo.NewSkill = int.Parse (value["NewSkill"].ToString());
		// A missing list leaves the initialized empty list, so callers can iterate without null
		// checks.
		if (Unit.hasKey(value,"TechList")) {
			var data = value["TechList"];
			for (int i = 0; i < data.Count; i++) {
				vo.nodelist.Add (ScienceNodeVO.createVO (data [i]));
			}
		}
		if (Unit.hasKey(value,"LeadSkill")) {
			var data = value["LeadSkill"];
			for (int i = 0; i < data.Count; i++) {
				vo.skilllist.Add (ScienceSkillVO.createVO (data [i]));
			}
		}
		return vo;
    }
}



public class ScienceNodeVO : VO
{
	public int id;
	public int lv;
	public int type;//true满级

	public ScienceNodeVO ()
	{
	}
	public static ScienceNodeVO createVO(JsonData value)
    {
		ScienceNodeVO vo = new ScienceNodeVO();
		// Reads [id, lv, type], e.g. [3, 2, 1] gives id 3, lv 2 and type 1.
		vo.id = int.Parse (value [0].ToString());
		vo.lv = int.Parse (value [1].ToString());
		vo.type = int.Parse (value [2].ToString());
		return vo;
    }
}

public class ScienceSkillVO : VO
{
	public int id;
	public int type;//true解锁

	public ScienceSkillVO ()
	{
	}
	public static ScienceSkillVO createVO(JsonData value)
    {
		ScienceSkillVO vo = new ScienceSkillVO();
		// Reads the positional pair [id, type].
		vo.id = int.Parse (value [0].ToString());
		vo.type = int.Parse (value [1].ToString());
		return vo;
    }
}
