/*
 * Reads the battle result flag from the first element of a positional JSON array.
 */
using LitJson;

public class BattleEnd
{
	public int win;

	public BattleEnd ()
	{
		
	}
	public static BattleEnd createVO(JsonData value)
    {
		BattleEnd vo = new BattleEnd();
		vo.win = int.Parse (value[0].ToString());
		return vo;
    }
}
