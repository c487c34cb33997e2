/*
 * Builds one battle participant from a positional JSON array: id, position, icon, size, camp and
 * action, read in that order.
 */
using LitJson;

public class BattleRole
{
	public int id;
	/// <summary>
	/// createVO sets neither this nor ActionBar, so they keep 1500 and 0.
	/// </summary>
	public int MaxActionBar = 1500;
	public int ActionBar;//初始值
	public int position;
	public int size = 1;
	public int camp = 2;//1男阵营，0自己，2敌对
	public string icon;
	public int action = 100001;// 100001 普通攻击
	public int showposition = 1;//显示位置

	public BattleRole ()
	{
		
	}

	public static BattleRole createVO(JsonData value)
    {
		BattleRole vo = new BattleRole();
		vo.id = int.Parse (value[0].ToString());
		vo.position = int.Parse (value[1].ToString());
		vo.icon = value[2].ToString();
		vo.size = int.Parse (value[3].ToString());
		vo.camp = int.Parse (value[4].ToString());
		vo.action = int.Parse (value[5].ToString());
		return vo;
    }
}
