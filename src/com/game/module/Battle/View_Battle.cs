/*
 * Runs the battle screen: on open it rebuilds a BattleInfo from the model's raw battle data, lays
 * out a BattleNode per role for both sides, and hands a View_BattlePlayStep the job of replaying
 * the battle's steps. The frame tick advanceTime drives that playback and ends the battle when it
 * completes, opening the win or lose view from the result code. Step objects call back into public
 * methods such as roleAttack, changeBloodBar and the property methods, which find nodes by role id
 * in rolelist and show text and effects. The two switch buttons fade a black cover in, toggle
 * playtype, rebuild the whole scene and fade it back out.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_Battle : ViewBase
{
	/// <summary>
	/// Countdown that blocks JumpBattle and qiehuanBattle1 while positive; qiehuanBattle1 sets it
	/// to 2000 and advanceTime subtracts each tick's time, but only while state is not 2.
	/// </summary>
	private int locktime;

	public Image Image_back { get; set; }

	public Canvas Canvas_BattleInfo { get; set; }

	public Canvas Canvas_Nodeback1 { get; set; }

	public Canvas Canvas_Nodeback2 { get; set; }

	public Canvas Canvas_HeroGroup { get; set; }

	public Canvas Canvas_MonsGroup { get; set; }

	public Canvas Canvas_effect { get; set; }

	public Canvas Canvas_BattleLeftSkill { get; set; }

	public Canvas Canvas_BattleRightSkill { get; set; }

	public Button Button_jump { get; set; }

	public Button Button_qiehuan1
	{
		get;
		set;
	}

	public Button Button_qiehuan2
	{
		get;
		set;
	}

	public Button Button_Tip { get; set; }

	public Image Image_heibu { get; set; }

	/// <summary>
	/// Component added in onCreate onto Canvas_BattleInfo; it holds the side totals that the scene
	/// property methods update.
	/// </summary>
	public View_BattleInfo battleInfo;

	public View_BattleNodeBack nodeBack1;

	public View_BattleNodeBack nodeBack2;

	/// <summary>
	/// Nodes of both camps, rebuilt by formatHero; getRole scans it in order by roledata.id and
	/// returns the first match.
	/// </summary>
	public List<BattleNode> rolelist = new List<BattleNode>();

	public ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

	public View_BattlePlayStep battleplaystep;

	/// <summary>
	/// 0 after onOpen, 1 once playstep has started the steps, 2 while halted by battleEnd or a
	/// switch fade; advanceTime does nothing at 2.
	/// </summary>
	public int state = 1;

	/// <summary>
	/// Either 1 or 2, flipped by each switch; at 2 View_BattlePlayStep merges steps into groups,
	/// and setqiehuanbtn disables the button of the current mode.
	/// </summary>
	public int playtype = 2;

	public Canvas_BattleLeftSkill leftskill;

	public Canvas_BattleRightSkill rightskill;

	protected override void initialize()
	{
		_LayerID = PanelLayer.Battle;
		uiPath = "UIRes/Battle/View_Battle";
	}

	protected override void onCreate()
	{
		Button_jump.onClick.AddListener(JumpBattle);
		// Both switch buttons use the same handler; setqiehuanbtn keeps only one of them enabled
		// at a time.
		Button_qiehuan1.onClick.AddListener(qiehuanBattle1);
		Button_qiehuan2.onClick.AddListener(qiehuanBattle1);
		Button_Tip.onClick.AddListener(PropertyTip);
		// The child views are added as components here, so they exist before onOpen first calls
		// formatBattleScene.
		battleInfo = Canvas_BattleInfo.gameObject.AddComponent<View_BattleInfo>();
		nodeBack1 = Canvas_Nodeback1.gameObject.AddComponent<View_BattleNodeBack>();
		nodeBack2 = Canvas_Nodeback2.gameObject.AddComponent<View_BattleNodeBack>();
		leftskill = Canvas_BattleLeftSkill.gameObject.AddComponent<Canvas_BattleLeftSkill>();
		rightskill = Canvas_BattleRightSkill.gameObject.AddComponent<Canvas_BattleRightSkill>();
		Canvas_BattleLeftSkill.gameObject.SetActive(false);
		Canvas_BattleRightSkill.gameObject.SetActive(false);
	}

	protected override void onOpen()
	{
		// Each opening starts with a transparent cover; formatBattleScene then moves state to 1
		// through playstep.
		state = 0;
		Image_heibu.color = new Color(0f, 0f, 0f, 0f);
		formatBattleScene();
		// The skip button appears only when the user's current adventure is found in advenList
		// with at least 3 wins; a WinCount of 2, or no match, hides it.
		AdvenVO advenVO = model.advenList.Find((AdvenVO i) => i.CId == model.user.AdvenId);
		Button_jump.gameObject.SetActive(advenVO != null && advenVO.WinCount >= 3);
	}

	private void formatBattleScene()
	{
		// Looks up the maze entry for the current adventure; its NodeIcon picks the background
		// sprites below.
		MazeAPI mazeAPI = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.user.AdvenId) as MazeAPI;
		setqiehuanbtn();
		// The BattleInfo is rebuilt from the raw JSON on every call, so a mode switch replays the
		// battle from the start with fresh hp and defence values; it must exist before the info,
		// hero and step setup that read it, and playstep runs last.
		model.battleInfo = BattleInfo.createVO(model.battleJsonData);
		Canvas_BattleLeftSkill.gameObject.SetActive(value: false);
		Canvas_BattleRightSkill.gameObject.SetActive(value: false);
		battleInfo.formatData(model.battleInfo);
		formatHero(model.battleInfo);
		formatStep(model.battleInfo);
		nodeBack1.formatBack(mazeAPI.NodeIcon);
		nodeBack2.formatBack(mazeAPI.NodeIcon);
		Image_back.sprite = Assets.getMazeIcon(mazeAPI.NodeIcon, 2);
		playstep();
	}

	/// <summary>
	/// Destroys any previous nodes, computes a showposition sort key per role, then creates one
	/// node per role under the hero or monster group. On the left, the first and third columns of
	/// each row of three are swapped: 1 becomes 3, 3 becomes 1, 4 becomes 6, while 2, 5 and 8 stay.
	/// On the right, size 2 adds 3 and size 3 adds 6 to the key. The key only orders creation;
	/// screen placement still uses the unmodified position.
	/// </summary>
	private void formatHero(BattleInfo battleInfo)
	{
		if (battleInfo == null)
		{
			return;
		}
		for (int i = 0; i < rolelist.Count; i++)
		{
			rolelist[i].destroy();
		}
		rolelist.Clear();
		for (int j = 0; j < battleInfo.left.rolelist.Count; j++)
		{
			int position = battleInfo.left.rolelist[j].position;
			switch ((position + 2) % 3)
			{
			case 0:
				position += 2;
				break;
			default:
				if (position % 3 == 0)
				{
					position -= 2;
				}
				break;
			}
			battleInfo.left.rolelist[j].showposition = position;
		}
		for (int k = 0; k < battleInfo.right.rolelist.Count; k++)
		{
			int position = battleInfo.right.rolelist[k].position;
			switch (battleInfo.right.rolelist[k].size)
			{
			case 2:
				position += 3;
				break;
			case 3:
				position += 6;
				break;
			}
			battleInfo.right.rolelist[k].showposition = position;
		}
		List<BattleRole> leftRoles = (from i in battleInfo.left.rolelist
			orderby i.showposition
			select i).ToList();
		List<BattleRole> rightRoles = (from i in battleInfo.right.rolelist
			orderby i.showposition
			select i).ToList();
		for (int l = 0; l < leftRoles.Count; l++)
		{
			// The prefab is chosen by size, e.g. size 2 loads BattleNode2. The node's target
			// position is stored, while its start is pushed 200 to 300 units outward, left for
			// heroes and right for monsters, so nodes begin off their slots.
			BattleNode battleNode = Unit.CreatePrefab<BattleNode>("UIRes/Battle/BattleNode" + leftRoles[l].size);
			rolelist.Add(battleNode);
			battleNode.setPlayType(playtype);
			battleNode.transform.SetParent(Canvas_HeroGroup.transform);
			battleNode.GetComponent<RectTransform>().sizeDelta = getSize(leftRoles[l].size);
			battleNode.position = getPosition(leftRoles[l].position, leftRoles[l].size);
			battleNode.transform.localScale = new Vector3(1f, 1f, 1f);
			battleNode.GetComponent<RectTransform>().localPosition = new Vector3(battleNode.position.x - 200f - 100f * UnityEngine.Random.value, battleNode.position.y, 0f);
			battleNode.formatData(leftRoles[l], 1);
		}
		for (int m = 0; m < rightRoles.Count; m++)
		{
			BattleNode battleNode = Unit.CreatePrefab<BattleNode>("UIRes/Battle/BattleNode" + rightRoles[m].size);
			rolelist.Add(battleNode);
			battleNode.setPlayType(playtype);
			battleNode.transform.SetParent(Canvas_MonsGroup.transform);
			battleNode.GetComponent<RectTransform>().sizeDelta = getSize(rightRoles[m].size);
			battleNode.position = getPosition(rightRoles[m].position, rightRoles[m].size);
			battleNode.transform.localScale = new Vector3(1f, 1f, 1f);
			battleNode.GetComponent<RectTransform>().localPosition = new Vector3(battleNode.position.x + 200f + 100f * UnityEngine.Random.value, battleNode.position.y, 0f);
			battleNode.formatData(rightRoles[m], 2);
		}
	}

	/// <summary>
	/// Maps a 1-based slot to a grid of three columns 56 apart and rows 86 apart going down; every
	/// size uses the same formula. E.g. p 5 gives (56, -86) and p 7 gives (0, -172). Sizes other
	/// than 1 to 3 return (0, 0).
	/// </summary>
	private Vector2 getPosition(int p, int size)
	{
		float x = 0f;
		float y = 0f;
		switch (size)
		{
		case 1:
			x = (p - 1) % 3 * 56;
			y = (p - 1) / 3 * -86;
			break;
		case 2:
			x = (p - 1) % 3 * 56;
			y = (p - 1) / 3 * -86;
			break;
		case 3:
			x = (p - 1) % 3 * 56;
			y = (p - 1) / 3 * -86;
			break;
		}
		return new Vector2(x, y);
	}

	/// <summary>
	/// Node rectangle per size: 1 is 54x56, 2 is 110x142, and any other value 166x228.
	/// </summary>
	private Vector2 getSize(int size)
	{
		return new Vector2
		{
			x = ((size != 1) ? ((size == 2) ? 110 : 166) : 54),
			y = ((size != 1) ? ((size == 2) ? 142 : 228) : 56)
		};
	}

	/// <summary>
	/// Destroys the previous step player before building a new one from this BattleInfo; the new
	/// one reads playtype, so the mode must already be set when this runs.
	/// </summary>
	private void formatStep(BattleInfo battleInfo)
	{
		if (battleplaystep != null)
		{
			battleplaystep.destroy();
		}
		battleplaystep = new View_BattlePlayStep(this, battleInfo);
	}

	/// <summary>
	/// Starts the step sequence and marks the view as running; with no step player, state stays
	/// unchanged.
	/// </summary>
	public void playstep()
	{
		if (battleplaystep != null)
		{
			battleplaystep.play();
			state = 1;
		}
	}

	/// <summary>
	/// Per-frame driver. At state 2 it returns before touching the steps, the skill panels or
	/// locktime. When the step player reports completion, battleEnd sets state to 2, so later ticks
	/// stop.
	/// </summary>
	public override void advanceTime(int time)
	{
		if (state == 2)
		{
			return;
		}
		if (battleplaystep != null)
		{
			battleplaystep.advanceTime(time);
			if (battleplaystep.isComplete)
			{
				battleEnd();
			}
		}
		leftskill.advanceTime(time);
		rightskill.advanceTime(time);
		locktime -= time;
	}

	/// <summary>
	/// Skipping is refused while a switch lock is still counting down.
	/// </summary>
	private void JumpBattle()
	{
		if (locktime <= 0)
		{
			battleEnd();
		}
	}

	/// <summary>
	/// Sets state 2 first so advanceTime stops driving steps, closes this view and any property
	/// tip, then opens the result view: win code 101 opens the win view, 102 the lose view, and any
	/// other code opens neither.
	/// </summary>
	private void battleEnd()
	{
		state = 2;
		closeView();
		Core.closeView<Alert_PropertyTip>();
		if (model.battleInfo.battleEnd.win == 101)
		{
			Core.openView<VIew_BattleWin>();
		}
		else if (model.battleInfo.battleEnd.win == 102)
		{
			Core.openView<View_BattleLose>();
		}
	}

	/// <summary>
	/// Halts playback and locks both buttons for 2000 units of advanceTime time; the cover fades to
	/// opaque over one second and only then does qiehuanBattleComplete swap the mode and rebuild.
	/// The lock counts down only after the rebuild restarts play, since advanceTime skips it at
	/// state 2.
	/// </summary>
	private void qiehuanBattle1()
	{
		if (locktime <= 0)
		{
			state = 2;
			locktime = 2000;
			DOTween.ToAlpha(() => Image_heibu.color, delegate(Color c)
			{
				Image_heibu.color = c;
			}, 1f, 1f).onComplete = delegate
			{
				qiehuanBattleComplete();
			};
		}
	}

	/// <summary>
	/// Runs with the screen covered: toggles playtype between 1 and 2, rebuilds the scene, which
	/// resets state to 1 through playstep, then fades the cover out over half a second.
	/// </summary>
	private void qiehuanBattleComplete()
	{
		if (playtype == 1)
		{
			playtype = 2;
		}
		else
		{
			playtype = 1;
		}
		formatBattleScene();
		DOTween.ToAlpha(() => Image_heibu.color, delegate(Color c)
		{
			Image_heibu.color = c;
		}, 0f, 0.5f);
	}

	/// <summary>
	/// The button for the current mode is disabled and dimmed to 0.3 alpha, the other enabled at
	/// full alpha; each button needs a CanvasGroup component.
	/// </summary>
	private void setqiehuanbtn()
	{
		if (playtype == 1)
		{
			Unit.ButtonEnabled(Button_qiehuan1, false);
			Unit.ButtonEnabled(Button_qiehuan2, true);
			Button_qiehuan1.GetComponent<CanvasGroup>().alpha = 0.3f;
			Button_qiehuan2.GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			Unit.ButtonEnabled(Button_qiehuan1, true);
			Unit.ButtonEnabled(Button_qiehuan2, false);
			Button_qiehuan1.GetComponent<CanvasGroup>().alpha = 1f;
			Button_qiehuan2.GetComponent<CanvasGroup>().alpha = 0.3f;
		}
	}

	private void PropertyTip()
	{
		Core.openView<Alert_PropertyTip>();
	}

	/// <summary>
	/// Returns null when no node has that id; every caller below treats null as a no-op, and
	/// roleAttack returns null then.
	/// </summary>
	public BattleNode getRole(int roleid)
	{
		for (int i = 0; i < rolelist.Count; i++)
		{
			if (rolelist[i].roledata != null && rolelist[i].roledata.id == roleid)
			{
				return rolelist[i];
			}
		}
		return null;
	}

	public void changeBloodBar(int roleid, int value, int mtime = 0)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			role.changeBloodBar(value, mtime);
		}
	}

	public void changeAttribute(int roleid, int type, int value)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			role.AttributeChange(type, value);
		}
	}

	/// <summary>
	/// Reorders the two group canvases so the attacker's side gets the higher sibling index and
	/// draws on top of the other side; the two indices are exchanged, so other siblings keep their
	/// places. Returns the node's action timing from playAction.
	/// </summary>
	public ActionTimeAPI roleAttack(int roleid, int type, int atid, List<int> skilllist)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			int heroIndex = Canvas_HeroGroup.transform.GetSiblingIndex();
			int monsIndex = Canvas_MonsGroup.transform.GetSiblingIndex();
			if (role.camp == 1)
			{
				Canvas_HeroGroup.transform.SetSiblingIndex(Math.Max(heroIndex, monsIndex));
				Canvas_MonsGroup.transform.SetSiblingIndex(Math.Min(heroIndex, monsIndex));
			}
			else
			{
				Canvas_HeroGroup.transform.SetSiblingIndex(Math.Min(heroIndex, monsIndex));
				Canvas_MonsGroup.transform.SetSiblingIndex(Math.Max(heroIndex, monsIndex));
			}
			ActionTimeAPI result = role.playAction(type, atid);
			role.playSkillList(skilllist);
			return result;
		}
		return null;
	}

	public void roleuseskill(int roleid, int skillid)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			role.playSkill(skillid);
		}
	}

	public void playSuperSkillEffect(int roleid, int skillid)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			// Fallback label used when the skill lookup gives no entry; otherwise the skill's Name
			// is shown on the acting side's panel.
			string text = "测试技能";
			SkillAPI skillAPI = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", skillid) as SkillAPI;
			if (skillAPI != null)
			{
				text = skillAPI.Name;
			}
			if (role.camp == 1)
			{
				leftskill.useSuperSkill(role.roledata, text, role.position);
			}
			else
			{
				rightskill.useSuperSkill(role.roledata, text, role.position);
			}
		}
	}

	/// <summary>
	/// Applies a camp-wide property change: updates the totals through battleInfo, plays hit on
	/// every node of that camp, spawns a hit effect over that camp's side, shakes its background
	/// and lists the changes as floating text. Text rows start at y -290 and each later entry goes
	/// 30 lower, e.g. three entries land at -290, -320 and -350.
	/// </summary>
	public void scenePlayDelProperty(List<PropertyValue> plist, int camp, int btype)
	{
		battleInfo.scenePlayProperty(plist, camp);
		for (int i = 0; i < rolelist.Count; i++)
		{
			if (rolelist[i].camp == camp)
			{
				rolelist[i].hit();
			}
		}
		Vector2 position = default(Vector2);
		position.y = 336f;
		position.x = 90f;
		if (camp == 2)
		{
			position.x = 270f;
		}
		// btype 1 picks WLshouji; any other value keeps FSshouji.
		string effectName = "FSshouji";
		if (btype == 1)
		{
			effectName = "WLshouji";
		}
		playBattleEffect(effectName, position);
		Vector3 v;
		if (camp == 1)
		{
			nodeBack1.shake();
			v = new Vector3(49f, -290f, 0f);
		}
		else
		{
			nodeBack2.shake();
			v = new Vector3(232f, -290f, 0f);
		}
		for (int j = 0; j < plist.Count; j++)
		{
			Color color = (plist[j].value > 0) ? BattleNode.addcolor : BattleNode.removecolor;
			string sign = (plist[j].value > 0) ? "+" : string.Empty;
			v.y -= j == 0 ? 0 : 30;
			switch (plist[j].type)
			{
			case 1:
				// Type 1 is hp, shown with its hptype appended; positive values get a plus sign,
				// negative ones keep their own minus.
				Core.Msg.addBattleText(sign + plist[j].value + "_" + plist[j].hptype, v, 4, color);
				break;
			case 2:
				Core.Msg.addBattleText("物防" + sign + plist[j].value, v, 3, color);
				break;
			case 3:
				Core.Msg.addBattleText("魔防" + sign + plist[j].value, v, 3, color);
				break;
			}
		}
	}

	/// <summary>
	/// Shows a property change on one node: text starts 35 right and 101 to 120 below the node,
	/// plus 180 right for camp 2 and 35 or 70 right for sizes 2 and 3. Unlike the scene version, hp
	/// text uses the absolute value, so it carries no sign. The text offset follows the node's own
	/// camp, the effect offset follows the camp argument.
	/// </summary>
	public void rolePlayDelProperty(int roleid, List<PropertyValue> plist, int camp, int btype)
	{
		BattleNode role = getRole(roleid);
		if (role == null)
		{
			return;
		}
		role.hit();
		Vector2 anchoredPosition = role.gameObject.GetComponent<RectTransform>().anchoredPosition;
		anchoredPosition.x += 35f;
		anchoredPosition.y += -120 + UnityEngine.Random.Range(0, 20);
		if (role.camp == 2)
		{
			anchoredPosition.x += 180f;
		}
		Vector3 v = new Vector3(anchoredPosition.x, anchoredPosition.y, 0f);
		switch (role.roledata.size)
		{
		case 2:
			v.x += 35f;
			break;
		case 3:
			v.x += 70f;
			break;
		}
		for (int i = 0; i < plist.Count; i++)
		{
			Color color = (plist[i].value > 0) ? BattleNode.addcolor : BattleNode.removecolor;
			string sign = (plist[i].value > 0) ? "+" : string.Empty;
			v.y -= i == 0 ? 0 : 30;
			switch (plist[i].type)
			{
			case 1:
				Core.Msg.addBattleText(Math.Abs(plist[i].value) + "_" + plist[i].hptype, v, 4, color);
				break;
			case 2:
				Core.Msg.addBattleText("物防" + sign + plist[i].value, v, 3, color);
				break;
			case 3:
				Core.Msg.addBattleText("魔防" + sign + plist[i].value, v, 3, color);
				break;
			}
		}
		anchoredPosition = role.gameObject.GetComponent<RectTransform>().anchoredPosition;
		anchoredPosition.x += 35f;
		anchoredPosition.y += 465f;
		if (camp == 2)
		{
			anchoredPosition.x += 180f;
		}
		if (role.roledata.size == 2)
		{
			anchoredPosition.x += 35f;
			anchoredPosition.y -= 35f;
		}
		else if (role.roledata.size == 3)
		{
			anchoredPosition.x += 70f;
			anchoredPosition.y -= 70f;
		}
		// btype 1 to 4 choose the effect; any other value falls back to BE_wuli.
		string effectName = "BE_wuli";
		switch (btype)
		{
		case 1:
			effectName = "BE_wuli";
			break;
		case 2:
			effectName = "BE_mofa";
			break;
		case 3:
			effectName = "BE_wulibj";
			break;
		case 4:
			effectName = "BE_mofabj";
			break;
		}
		playBattleEffect(effectName, anchoredPosition);
	}

	/// <summary>
	/// Gains only update the totals panel; no hit, effect or text is shown here.
	/// </summary>
	public void scenePlayAddProperty(List<PropertyValue> plist, int camp)
	{
		battleInfo.scenePlayProperty(plist, camp);
	}

	public void roleAddBuff(int roleid, int buff)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			role.addBuff(buff);
		}
	}

	public void roleRemoveBuff(int roleid, int buff)
	{
		BattleNode role = getRole(roleid);
		if (role != null)
		{
			role.removeBuff(buff);
		}
	}

	/// <summary>
	/// Loads the effect prefab by name under Public/effect; if loading yields null nothing is
	/// shown. Otherwise it is parented to Canvas_effect at unit scale and placed at the given
	/// anchored position.
	/// </summary>
	public void playBattleEffect(string name, Vector2 vector)
	{
		BattleEffect battleEffect = Unit.CreateSimplePrefab<BattleEffect>("Public/effect/" + name);
		if (!(battleEffect == null))
		{
			battleEffect.transform.SetParent(Canvas_effect.transform);
			battleEffect.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1f, 1f);
			battleEffect.gameObject.GetComponent<RectTransform>().anchoredPosition = vector;
			battleEffect.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
