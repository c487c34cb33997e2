/*
 * Builds one side of a battle from a positional JSON array: hp, wf, mf, an array of role arrays,
 * then the open count at index 4.
 */
using System.Collections.Generic;
using LitJson;

public class BattleGroup
{
	public int hp;
	public int maxhp;
	public int wf;
	public int mf;
	public int opencount = 12;//12,6
	public List<BattleRole> rolelist = new List<BattleRole>();

	public BattleGroup ()
	{
		
	}
	public static BattleGroup createVO(JsonData value)
    {
		BattleGroup vo = new BattleGroup();
		vo.hp = int.Parse (value [0].ToString());
		// Groups built by createVO start with maxhp equal to hp, so they begin at full health.
		vo.maxhp = vo.hp;
		vo.wf = int.Parse (value [1].ToString());
		vo.mf = int.Parse (value [2].ToString());
		var roledata = value [3];
		for (int i = 0; i < roledata.Count; i++) {
			vo.rolelist.Add (BattleRole.createVO(roledata [i]));
		}
		vo.opencount = int.Parse (value [4].ToString());
		return vo;
    }
}
