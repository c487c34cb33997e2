using System;
using System.Collections.Generic;

/// <summary>
/// 播放战报的一步：行动条增长，攻击者出手，伤害分几次落下，双方属性、行动条和buff变化，之后依次播放连招
/// </summary>
public class View_BattleStep
{
	protected View_Battle vb;

	public BattleStep step;

	public int camp;//攻击者阵营 1左边 2右边

	protected int time;//已播放的毫秒数

	protected int endtime;//本步动作结束的毫秒数

	private List<int> timelist = new List<int>();//待执行动作的时间

	private List<Action> actionlist = new List<Action>();//待执行的动作

	private List<View_BattleStep> combolist = new List<View_BattleStep>();//连招

	private int comboindex;

	public View_BattleStep(View_Battle vb, BattleStep step = null)
	{
		this.vb = vb;
		this.step = step;
		if (step != null)
		{
			// A source not found among the left roles counts as the right side (2).
			camp = vb.model.battleInfo.left.rolelist.Exists((BattleRole r) => r.id == step.SourceID) ? 1 : 2;
			for (int i = 0; i < step.stepnodelist.Count; i++)
			{
				// Each combo is a full step of its own and may hold further combos.
				combolist.Add(new View_BattleStep(vb, step.stepnodelist[i]));
			}
		}
	}

	public virtual void play()
	{
		time = 0;
		endtime = 0;
		// -1 means this step's own actions are not done yet, and combos start only after they are.
		comboindex = -1;
		timelist.Clear();
		actionlist.Clear();
		onPlay();
		runAction();
	}

	//安排本步的动作
	protected virtual void onPlay()
	{
		addAction(0, delegate
		{
			changeActionBar(step.AllHeroAddActionBarList, 1);
		});
		// These types skip the skill lookup and the attack, and land one hit at 0 ms.
		if (step.hurtType == 5 || step.hurtType == 6)
		{
			//连接线伤害，没有出手动作
			hit(0, 1);
			return;
		}
		SkillAPI skill = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", step.SkillID) as SkillAPI;
		int atktime = 0;
		if (skill != null && skill.IsUnique == 1)
		{
			//绝招先播横幅
			vb.playSuperSkillEffect(step.SourceID, step.SkillID);
			// The attack waits 1000 ms so the banner plays first.
			atktime = 1000;
		}
		addAction(atktime, delegate
		{
			attack(skill);
		});
	}

	//攻击者出手，动作播到一半时伤害落下
	private void attack(SkillAPI skill)
	{
		List<int> skilllist = new List<int>();
		if (skill != null && skill.IsUnique != 1)
		{
			skilllist.Add(skill.ID);
		}
		ActionTimeAPI actionTimeAPI = vb.roleAttack(step.SourceID, (skill != null) ? 5 : 3, 0, skilllist);
		vb.changeBloodBar(step.SourceID, -step.RemoveActionBar);
		// Without an action time, 600 ms is used. Damage starts halfway through, so at time + 300.
		int atime = (actionTimeAPI != null) ? actionTimeAPI.time : 600;
		hit(time + atime / 2, (skill != null) ? skill.Hitcount : 1);
		endtime = Math.Max(endtime, time + atime);
	}

	//伤害分count次落下，双方的其它变化随第一次落下
	private void hit(int start, int count)
	{
		count = Math.Max(1, count);
		List<int> hplist = Unit.getSplitValue(step.RemoveHP, count);
		List<int> armorlist = Unit.getSplitValue(step.RemoveArmor, count);
		List<int> mrlist = Unit.getSplitValue(step.RemoveMR, count);
		// A crit adds 2: AttackType 1 with IsCrit 1 gives 3.
		int hptype = step.AttackType + step.IsCrit * 2;
		for (int i = 0; i < count; i++)
		{
			List<PropertyValue> plist = getPropertyList(-hplist[i], -armorlist[i], -mrlist[i], hptype);
			// Hits land 200 ms apart. Three hits starting at 300 fall at 300, 500 and 700, and
			// endtime becomes at least 900.
			addAction(start + i * 200, delegate
			{
				if (plist.Count > 0)
				{
					vb.scenePlayDelProperty(plist, 3 - camp, step.AttackType);
				}
			});
		}
		// Both sides' other changes play with the first hit.
		addAction(start, enemyChange);
		addAction(start, myChange);
		endtime = Math.Max(endtime, start + count * 200);
	}

	//敌方：行动条减少、加buff、属性变化
	private void enemyChange()
	{
		changeActionBar(step.RemoveActionBarList, -1);
		for (int i = 0; i < step.EnemyAddBuffList.Count; i++)
		{
			vb.roleAddBuff(step.EnemyAddBuffList[i][0], step.EnemyAddBuffList[i][1]);
		}
		changeAttribute(step.EnemyAttributeChange);
	}

	//我方：加血和防御、行动条增加、去buff、属性变化
	private void myChange()
	{
		List<PropertyValue> plist = getPropertyList(step.AddHP, step.AddArmor, step.AddMR, 0);
		if (plist.Count > 0)
		{
			vb.scenePlayAddProperty(plist, camp);
		}
		changeActionBar(step.AddActionBarList, 1);
		for (int i = 0; i < step.MyRemoveBuffList.Count; i++)
		{
			vb.roleRemoveBuff(step.MyRemoveBuffList[i][0], step.MyRemoveBuffList[i][1]);
		}
		changeAttribute(step.MyAttributeChange);
	}

	//[角色id, 数值]
	private void changeActionBar(List<List<int>> list, int sign)
	{
		for (int i = 0; i < list.Count; i++)
		{
			vb.changeBloodBar(list[i][0], sign * list[i][1], 200);
		}
	}

	//[角色id, 属性类型, 数值]
	private void changeAttribute(List<List<int>> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			vb.changeAttribute(list[i][0], list[i][1], list[i][2]);
		}
	}

	private List<PropertyValue> getPropertyList(int hp, int armor, int mr, int hptype)
	{
		List<PropertyValue> list = new List<PropertyValue>();
		if (hp != 0)
		{
			list.Add(new PropertyValue(1, hp, hptype));
		}
		if (armor != 0)
		{
			list.Add(new PropertyValue(2, armor, hptype));
		}
		if (mr != 0)
		{
			list.Add(new PropertyValue(3, mr, hptype));
		}
		return list;
	}

	protected void addAction(int t, Action action)
	{
		timelist.Add(t);
		actionlist.Add(action);
	}

	//执行到时的动作（动作中可能再加入动作）
	private void runAction()
	{
		for (int i = 0; i < actionlist.Count; i++)
		{
			if (timelist[i] <= time)
			{
				Action action = actionlist[i];
				timelist.RemoveAt(i);
				actionlist.RemoveAt(i);
				action();
				// The scan restarts after each action, because the action may add more actions.
				// Any that are already due run in this same call.
				i = -1;
			}
		}
	}

	public virtual void advanceTime(int time)
	{
		this.time += time;
		runAction();
		if (actionlist.Count > 0 || this.time < endtime || comboindex >= combolist.Count)
		{
			return;
		}
		//本步播完后依次播放连招
		if (comboindex < 0 || combolist[comboindex].isComplete())
		{
			comboindex++;
			if (comboindex < combolist.Count)
			{
				// A combo starts in the frame where the previous one is found complete, and its 0
				// ms actions run at once.
				combolist[comboindex].play();
			}
		}
		else
		{
			// The parameter hides the field, so the combo gets this frame's delta, not this step's
			// total.
			combolist[comboindex].advanceTime(time);
		}
	}

	public virtual bool isComplete()
	{
		return actionlist.Count == 0 && time >= endtime && comboindex >= combolist.Count;
	}

	public virtual void destroy()
	{
		timelist.Clear();
		actionlist.Clear();
		for (int i = 0; i < combolist.Count; i++)
		{
			combolist[i].destroy();
		}
	}
}
