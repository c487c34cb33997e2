/*
 * Bundles consecutive battle steps so they play at once. addNode accepts a step only if it shares
 * the first member's camp and its source ID is not already in the group. play, advanceTime and
 * destroy pass through to the members, and advanceTime skips members that are already complete.
 * The group is complete once every member is, so an empty group is complete at once.
 */
using System.Collections.Generic;

/// <summary>
/// 合并播放的一组步骤：同一阵营、攻击者各不相同的连续几步同时播放
/// </summary>
public class View_BattleStepGroup : View_BattleStep
{
	public List<View_BattleStep> steplist = new List<View_BattleStep>();

	public View_BattleStepGroup(View_Battle vb)
		: base(vb)
	{
	}

	//加入一步，不能与组内同时播放时返回false
	public bool addNode(View_BattleStep node)
	{
		if (steplist.Count > 0 && (node.camp != steplist[0].camp || steplist.Exists((View_BattleStep s) => s.step.SourceID == node.step.SourceID)))
		{
			return false;
		}
		steplist.Add(node);
		return true;
	}

	public override void play()
	{
		for (int i = 0; i < steplist.Count; i++)
		{
			steplist[i].play();
		}
	}

	public override void advanceTime(int time)
	{
		for (int i = 0; i < steplist.Count; i++)
		{
			if (!steplist[i].isComplete())
			{
				steplist[i].advanceTime(time);
			}
		}
	}

	public override bool isComplete()
	{
		return steplist.TrueForAll((View_BattleStep s) => s.isComplete());
	}

	public override void destroy()
	{
		for (int i = 0; i < steplist.Count; i++)
		{
			steplist[i].destroy();
		}
	}
}
