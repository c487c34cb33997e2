/*
 * Battle-win panel that lays out the battle's rewards as a grid of reward nodes when it opens. It
 * copies the reward list into a VO list and hands that list to the grid helper, along with
 * nodeList and nodePool. The close button closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

/// <summary>
/// 战斗胜利，显示战斗奖励
/// </summary>
public class VIew_BattleWin : ViewBase
{
	private List<RewardNode> nodeList = new List<RewardNode>();

	private List<RewardNode> nodePool = new List<RewardNode>();

	public Button Button_close { get; set; }

	public Canvas RewardNodeGroup { get; set; }

	/// <summary>
	/// Resolved once when the view object is constructed, so every open reads this same ModelData's
	/// current battleInfo.
	/// </summary>
	private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

	protected override void initialize()
	{
		_LayerID = PanelLayer.Battle;
		uiPath = "UIRes/Battle/View_BattleWin";
	}

	protected override void onCreate()
	{
		Button_close.onClick.AddListener(closeView);
	}

	protected override void onOpen()
	{
		List<VO> vos = new List<VO>();
		for (int i = 0; i < model.battleInfo.rewardList.Count; i++)
		{
			vos.Add(model.battleInfo.rewardList[i]);
		}
		Unit.setGridListData(vos, nodeList, nodePool, "Public/Alerts/RewardNode", RewardNodeGroup.transform, 3, 66);
	}
}
