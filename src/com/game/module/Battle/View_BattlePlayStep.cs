/*
 * Plays a battle as an ordered list of steps, one at a time, as View_Battle's tick calls
 * advanceTime. The list always starts with a role-move step and ends with an end step, with one
 * step per BattleInfo entry between them, grouped by mergeStep when playtype is 2. play must be
 * called before advanceTime does anything; isComplete turns true after the last step finishes.
 */
using System.Collections.Generic;

public class View_BattlePlayStep
{
	public int indexStep;

	public View_BattleStep indexstep;

	public List<View_BattleStep> steplist = new List<View_BattleStep>();

	public bool isComplete;

	private bool isplaying;

	public View_BattlePlayStep(View_Battle vb, BattleInfo battleInfo)
	{
		steplist.Add(new View_BattleStepRoleMove(vb));
		for (int i = 0; i < battleInfo.steplist.Count; i++)
		{
			steplist.Add(new View_BattleStep(vb, battleInfo.steplist[i]));
		}
		if (vb.playtype == 2)
		{
			mergeStep(vb);
		}
		steplist.Add(new View_BattleStepEnd(vb));
	}

	/// <summary>
	/// Restarts from the first step; the count check only matters for an empty list, which the
	/// constructor never builds.
	/// </summary>
	public void play()
	{
		if (steplist.Count == 0)
		{
			isComplete = true;
			return;
		}
		isplaying = true;
		isComplete = false;
		indexStep = 0;
		indexstep = steplist[indexStep];
		indexstep.play();
	}

	/// <summary>
	/// Each finished step is destroyed and the next one is started in the same tick, so a step's
	/// play runs before its first advanceTime.
	/// </summary>
	public void advanceTime(int time)
	{
		if (isComplete || !isplaying)
		{
			return;
		}
		if (indexstep != null)
		{
			indexstep.advanceTime(time);
			if (indexstep.isComplete())
			{
				indexstep.destroy();
				indexstep = null;
				indexStep++;
				if (steplist.Count > indexStep)
				{
					indexstep = steplist[indexStep];
					indexstep.play();
				}
				else
				{
					isComplete = true;
				}
			}
		}
		else
		{
			isComplete = true;
		}
	}

	public virtual void destroy()
	{
		for (int i = 0; i < steplist.Count; i++)
		{
			steplist[i].destroy();
		}
		steplist = null;
		indexstep = null;
	}

	/// <summary>
	/// Keeps the role-move step alone, then groups the rest greedily: each step is offered to the
	/// current group, and when addNode refuses it the group is closed and a new one starts with
	/// that step. A group holding one step is added as that bare step. E.g. A, B, C where B joins A
	/// and C is refused gives move, group(A,B), C. The end step is appended after this runs, so it
	/// is never grouped.
	/// </summary>
	private void mergeStep(View_Battle vb)
	{
		List<View_BattleStep> list = new List<View_BattleStep>();
		list.Add(steplist[0]);
		View_BattleStepGroup view_BattleStepGroup = null;
		for (int i = 1; i < steplist.Count; i++)
		{
			if (view_BattleStepGroup == null)
			{
				view_BattleStepGroup = new View_BattleStepGroup(vb);
				view_BattleStepGroup.addNode(steplist[i]);
				continue;
			}
			bool added = view_BattleStepGroup.addNode(steplist[i]);
			if (!added)
			{
				if (view_BattleStepGroup.steplist.Count == 1)
				{
					list.Add(view_BattleStepGroup.steplist[0]);
				}
				else
				{
					list.Add(view_BattleStepGroup);
				}
				view_BattleStepGroup = new View_BattleStepGroup(vb);
				view_BattleStepGroup.addNode(steplist[i]);
			}
		}
		if (view_BattleStepGroup != null)
		{
			if (view_BattleStepGroup.steplist.Count == 1)
			{
				list.Add(view_BattleStepGroup.steplist[0]);
			}
			else
			{
				list.Add(view_BattleStepGroup);
			}
		}
		steplist = list;
	}
}
