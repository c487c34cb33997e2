/*
 * Decodes one battle action from a positional JSON array read at indexes 0 to 19: scalar integers
 * at 0–6, 10–12, 18 and 19, nested integer lists at 7–9 and 13–16, and an array of follow-up steps
 * at 17 that is parsed recursively. JsonDataToList turns each array of arrays into a
 * List<List<int>>.
 */
using System.Collections.Generic;
using LitJson;

public class BattleStep
{
	public int SourceID{get;set;} // 敌方
	public int RemoveActionBar{get;set;} // 敌方移除行动条
	public int AttackType{get;set;} // 敌方hp ，我方hp， 敌方护甲， 敌方魔抗
	public int SkillID{get;set;} // 敌方攻击使用技能
	public int RemoveHP{get;set;}
	public int RemoveArmor{get;set;}
	public int RemoveMR{get;set;}
	/// <summary>
	/// These initializers give empty lists, but createVO replaces each one with a new list from
	/// JsonDataToList.
	/// </summary>
	public List<List<int>> RemoveActionBarList = new List<List<int>> ();
	public List<List<int>> EnemyAddBuffList = new List<List<int>> ();
	public List<List<int>> EnemyAttributeChange = new List<List<int>> ();

	public int AddHP{get;set;}
	public int AddArmor{get;set;}
	public int AddMR{get;set;}
	public List<List<int>> AddActionBarList = new List<List<int>> ();

	public List<List<int>> MyRemoveBuffList = new List<List<int>> ();
	public List<List<int>> MyAttributeChange = new List<List<int>> ();
	public List<List<int>> AllHeroAddActionBarList = new List<List<int>> ();
	public List<BattleStep> stepnodelist = new List<BattleStep> ();//连招
	public int IsCrit = 0; //0不暴击1暴击
	public int hurtType = 0; // 5 | | 6 连接线伤害
	public BattleStep ()
	{
	}
	public static BattleStep createVO(JsonData value)
    {
		BattleStep vo = new BattleStep();
		vo.SourceID = int.Parse (value [0].ToString());
		vo.RemoveActionBar = int.Parse (value [1].ToString());
		vo.AttackType = int.Parse (value [2].ToString());
		vo.SkillID = int.Parse (value [3].ToString());
		vo.RemoveHP = int.Parse (value [4].ToString());
		vo.RemoveArmor = int.Parse (value [5].ToString());
		vo.RemoveMR = int.Parse (value [6].ToString());
		vo.RemoveActionBarList = JsonDataToList (value[7]);
		vo.EnemyAddBuffList = JsonDataToList (value[8]);
		vo.EnemyAttributeChange = JsonDataToList (value[9]);
		vo.AddHP = int.Parse (value [10].ToString());
		vo.AddArmor = int.Parse (value [11].ToString());
		vo.AddMR = int.Parse (value [12].ToString());
		vo.AddActionBarList = JsonDataToList (value[13]);
		vo.MyRemoveBuffList = JsonDataToList (value[14]);
		vo.MyAttributeChange = JsonDataToList (value[15]);
		vo.AllHeroAddActionBarList = JsonDataToList (value[16]);
		// Each element of index 17 is itself a full step array parsed by this same method, so
		// follow-ups can nest further; an empty array adds nothing.
		if (value.Count > 17 && value [17].Count > 0) {//连招
			for (int i = 0; i < value [17].Count; i++) {
				vo.stepnodelist.Add (BattleStep.createVO (value [17] [i]));
			}
		}
		vo.IsCrit = int.Parse (value [18].ToString());
		vo.hurtType = int.Parse (value [19].ToString());

		return vo;
    }
	/// <summary>
	/// Converts an array of integer arrays, e.g. [[1,2],[3]] becomes the lists {1,2} and {3}; an
	/// empty outer array yields an empty list. Each leaf goes through ToString and int.Parse, so a
	/// non-integer leaf throws FormatException.
	/// </summary>
	static List<List<int>> JsonDataToList(JsonData value)
	{
		List<List<int>> list = new List<List<int>>();
		for (int i = 0; i < value.Count; i++) {
			var data = value [i];
			var tmplist = new List<int> ();
			for (int j = 0; j < data.Count; j++) {
				tmplist.Add (int.Parse (data [j].ToString()));
			}
			list.Add (tmplist);
		}
		return list;
	}
}
