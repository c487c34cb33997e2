/// <summary>
/// 结束：角色回到待机，停留片刻后结算
/// </summary>
public class View_BattleStepEnd : View_BattleStep
{
	public View_BattleStepEnd(View_Battle vb)
		: base(vb)
	{
	}

	protected override void onPlay()
	{
		for (int i = 0; i < vb.rolelist.Count; i++)
		{
			vb.rolelist[i].playAction(1);
		}
		// Sets endtime to 1000, which is one second in the millisecond scale that the move step
		// also uses.
		endtime = 1000;
	}
}
