/*
 * Shows each side's hp bar, hp text and two defence values, and applies property changes to them.
 * formatData must run first: it stores the BattleInfo that scenePlayProperty later reads and
 * mutates, so changes land in the same groups the caller passed in. Camp 1 uses the left widgets
 * and group, any other camp the right ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_BattleInfo : MonoBehaviour
{
	public Canvas Canvas_BloodBar1 { get; set; }

	public Canvas Canvas_BloodBar2 { get; set; }

	public Text Text_value0 { get; set; }

	public Text Text_value1 { get; set; }

	public Text Text_value2 { get; set; }

	public Text Text_value3 { get; set; }

	public Text Text_value4 { get; set; }

	public Text Text_value5 { get; set; }

	private View_BloodBar BloodBar1;

	private View_BloodBar BloodBar2;

	private BattleInfo battleInfo;

	/// <summary>
	/// Canvas_BloodBar1 and Canvas_BloodBar2 are read only after ViewMapping.mapping has run on
	/// this object.
	/// </summary>
	private void Awake()
	{
		ViewMapping.mapping(this, base.gameObject);
		BloodBar1 = Canvas_BloodBar1.gameObject.AddComponent<View_BloodBar>();
		BloodBar2 = Canvas_BloodBar2.gameObject.AddComponent<View_BloodBar>();
	}

	public void formatData(BattleInfo battleInfo)
	{
		this.battleInfo = battleInfo;
		BloodBar1.formatData(battleInfo.left.hp, battleInfo.left.maxhp);
		BloodBar2.formatData(battleInfo.right.hp, battleInfo.right.maxhp);
		Text_value0.text = battleInfo.left.hp + "/" + battleInfo.left.maxhp;
		Text_value1.text = battleInfo.left.wf.ToString();
		Text_value2.text = battleInfo.left.mf.ToString();
		// Negative defence values are drawn in red, zero and above in white.
		Text_value1.color = ((battleInfo.left.wf < 0) ? Color.red : Color.white);
		Text_value2.color = ((battleInfo.left.mf < 0) ? Color.red : Color.white);
		Text_value3.text = battleInfo.right.hp + "/" + battleInfo.right.maxhp;
		Text_value4.text = battleInfo.right.wf.ToString();
		Text_value5.text = battleInfo.right.mf.ToString();
		Text_value4.color = ((battleInfo.right.wf < 0) ? Color.red : Color.white);
		Text_value5.color = ((battleInfo.right.mf < 0) ? Color.red : Color.white);
	}

	/// <summary>
	/// Applies each entry in order: type 1 adds to hp, clamped at 0 but not at maxhp (hp 30 with
	/// -50 gives 0); types 2 and 3 add to the two defence values and recolour them; other types are
	/// ignored. Only type 3 also adds floating text here.
	/// </summary>
	public void scenePlayProperty(List<PropertyValue> plist, int camp)
	{
		View_BloodBar bloodBar = (camp == 1) ? BloodBar1 : BloodBar2;
		BattleGroup battleGroup = (camp == 1) ? battleInfo.left : battleInfo.right;
		Vector3 textPosition = (camp == 1) ? new Vector3(49f, -290f, 0f) : new Vector3(232f, -290f, 0f);
		Text hpText = (camp == 1) ? Text_value0 : Text_value3;
		Text wfText = (camp == 1) ? Text_value1 : Text_value4;
		Text mfText = (camp == 1) ? Text_value2 : Text_value5;
		for (int i = 0; i < plist.Count; i++)
		{
			Color color = (plist[i].value > 0) ? BattleNode.addcolor : BattleNode.removecolor;
			string sign = (plist[i].value > 0) ? "+" : string.Empty;
			switch (plist[i].type)
			{
			case 1:
				battleGroup.hp = Mathf.Max(0, battleGroup.hp + plist[i].value);
				bloodBar.UpdataBlood(battleGroup.hp);
				hpText.text = battleGroup.hp + "/" + battleGroup.maxhp;
				break;
			case 2:
				battleGroup.wf += plist[i].value;
				wfText.text = battleGroup.wf.ToString();
				wfText.color = ((battleGroup.wf < 0) ? Color.red : Color.white);
				break;
			case 3:
				battleGroup.mf += plist[i].value;
				mfText.text = battleGroup.mf.ToString();
				mfText.color = ((battleGroup.mf < 0) ? Color.red : Color.white);
				wage.FrameCore.instance.Msg.addBattleText("魔防" + sign + plist[i].value, textPosition, 1, color);
				break;
			}
		}
	}
}
