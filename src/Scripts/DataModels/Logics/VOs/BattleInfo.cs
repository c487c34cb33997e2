/*
 * Parses a battle report: the Report array holds the left group first, the right group second, the
 * result last, and every entry in between as a step; the optional RewardData string supplies
 * rewards.
 */
using System.Collections.Generic;
using LitJson;

public class BattleInfo : VO
{
	public BattleGroup left;
	public BattleGroup right;
	public List<BattleStep> steplist = new List<BattleStep>();
	public BattleEnd battleEnd;
	public List<RewardVO> rewardList = new List<RewardVO>();
	public bool OpenGrid = false;//1为迷宫战斗

	public BattleInfo ()
	{
		
	}
	public static BattleInfo createVO(JsonData value)
    {
		BattleInfo vo = new BattleInfo();

		var reports = value ["Report"];
		for (int i = 0; i < reports.Count;i++) {
			var data = reports [i];
			if (i == 0) {
				vo.left = BattleGroup.createVO (data);
			} else if (i == 1) {
				vo.right = BattleGroup.createVO (data);
			} else if (i == reports.Count - 1) {
				vo.battleEnd = BattleEnd.createVO (data);
			} else {
				vo.steplist.Add (BattleStep.createVO (data));
			}
		}
		// When the right side has six or fewer open slots, its roles shift by three, e.g. position
		// 1 becomes 4.
		if (vo.right.opencount <= 6) {
			for (int i = 0; i < vo.right.rolelist.Count; i++) {
				vo.right.rolelist [i].position += 3;
			}
		}
		// True whenever the key exists, whatever its value.
		vo.OpenGrid = Unit.hasKey (value,"OpenGrid");
		if (Unit.hasKey (value, "RewardData")) {
			vo.rewardList = RewardVO.createVoList(value ["RewardData"].ToString());
		}
		return vo;
    }
}
