/*
 * Holds one hero record. createVO either refills an existing instance or builds a new one, copying
 * the raw EquipmentList and AdditionList nodes before the inherited update runs. skillList parses
 * the Skill string as a JSON array on first read and caches it, and updateSkillList replaces that
 * cache.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class HeroVO : VO
{
	public static Type type; //反射对想 优化效率
	private List<int> _skillList;
    //数据字段
    public int Id{ get;set;}

    public int Gold{ get;set;}

    public int Diam{ get;set;}

    public int CId{ get;set;}

    public int Gender{ get;set;}

    public string Skin{ get;set;}

    public int Capacity{ get;set;}

    public int BATK{ get;set;}

    public int BHP{ get;set;}

    public int BPower{ get;set;}

    public int BArmor{ get;set;}

    public int BMR{ get;set;}

    public int BurnResist{ get;set;}

    public int ParalyzeResist{ get;set;}

    public int IceResist{ get;set;}

    public int Crit{ get;set;}

    public int BWill{ get;set;}

    public int BKeen{ get;set;}

    public int AtkDeep{ get;set;}

    public int PAtkDeep{ get;set;}

    public int MAtkDeep{ get;set;}

    public string Character{ get;set;}

    public string Skill{ get;set;}

    public int Energy{ get;set;}

    public int Color1{ get;set;}

    public int Color2{ get;set;}

    public int Color3{ get;set;}

    public int Color4{ get;set;}

    public int EDU{ get;set;}

    public int Time{ get;set;}

    public int UserId{ get;set;}

    public int MatingTime{ get;set;}

    public int MatingTimeAll{ get;set;}

    public int Status{ get;set;}

    public int Gene{ get;set;}

    public int PriceType{ get;set;}

    public double PT{ get;set;}

    public int PriceValue{ get;set;}

    public int MarketId{ get;set;}
    public JsonData EquipmentList{ get;set;}
    public string Name{ get;set;}
    public JsonData AdditionList { get; set; }
    public int DropTime { get; set; }
    public int IsMain { get; set; }
    
	public HeroVO ()
	{
		
	}
	/// <summary>
	/// Passing oldVO mutates and returns that same object rather than a copy, so every existing
	/// reference sees the new values.
	/// </summary>
	public static HeroVO createVO(JsonData value,HeroVO oldVO=null)
    {
		HeroVO vo = null;
        if (oldVO == null)
            vo = new HeroVO();
        else
            vo = oldVO;
		if (type == null) {
			type = vo.GetType ();
		}
        if (Unit.hasKey(value, "EquipmentList"))
        {
            vo.EquipmentList = value["EquipmentList"];
        }
        if (Unit.hasKey(value, "AdditionList"))
        {
            vo.AdditionList = value["AdditionList"];
        }
		update (vo, value, type);
        return vo;
    }

	public List<int> skillList
	{
		get{
			if (_skillList != null) {
				return _skillList;
			}
			_skillList = new List<int> ();
			// Skill must hold a JSON array such as "[1001,1002]", which gives {1001, 1002}; each
			// element goes through int.Parse, so a non-integer element throws.
			var skilldata = LitJson.JsonMapper.ToObject (Skill);
			for (int i = 0; i < skilldata.Count; i++) {
				_skillList.Add (int.Parse (skilldata [i].ToString ()));
			}
			return _skillList;
		}
	}

	/// <summary>
	/// Stores the caller's list object itself, so later edits to it show through skillList; the
	/// Skill string is left untouched.
	/// </summary>
	public void updateSkillList(List<int> newskill)
	{
		_skillList = newskill;
	}
}
