/*
 * Shows a hero's or monster's attributes in fifteen Text_v fields, filled in order from one int
 * array. Entries one to eight are plain numbers; entries nine to fifteen are percentages on the
 * collapsible Canvas_otherInfo. Heroes may open that section with Button_ShowOther; monsters show
 * "-" for power and never show the section.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 基础属性面板：战力、攻击、生命、力量、意志、敏锐、护甲、魔抗，
/// 其他属性（暴击、抗性、伤害加深）在Canvas_otherInfo中，可展开
/// </summary>
public class HeroAttribute : MonoBehaviour
{
	public Text Text_v1{get;set;}
	public Text Text_v2{get;set;}
	public Text Text_v3{get;set;}
	public Text Text_v4{get;set;}
	public Text Text_v5{get;set;}
	public Text Text_v6{get;set;}
	public Text Text_v7{get;set;}
	public Text Text_v8{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v9")]
	public Text Text_v9{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v10")]
	public Text Text_v10{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v11")]
	public Text Text_v11{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v12")]
	public Text Text_v12{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v13")]
	public Text Text_v13{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v14")]
	public Text Text_v14{get;set;}
	[UIBinder("Canvas_otherInfo/Text_v15")]
	public Text Text_v15{get;set;}

	public Canvas Canvas_otherInfo{get;set;}
	public Button Button_ShowOther{get;set;}

	void Awake()
	{
		ViewMapping.mapping(this, gameObject);
		// The button only expands the section; collapsing happens when setOtherState(false) is
		// called from code.
		Button_ShowOther.onClick.AddListener(showOther);
	}

	/// <summary>
	/// 英雄属性，showOther是否展开其他属性
	/// </summary>
	public void setData(HeroProfessionAPI api, HeroVO vo, bool showOther = true)
	{
		// The array order must match Text_v1 to Text_v15, because setValues maps index i to the
		// property Text_v(i+1).
		setValues(new int[] { vo.Capacity, vo.BATK, vo.BHP, vo.BPower, vo.BWill, vo.BKeen, vo.BArmor, vo.BMR,
			vo.Crit, vo.IceResist, vo.BurnResist, vo.ParalyzeResist, vo.AtkDeep, vo.PAtkDeep, vo.MAtkDeep });
		setOtherState(showOther);
	}

	/// <summary>
	/// 怪物属性，怪物没有战力和其他属性
	/// </summary>
	public void setMonsterData(MonsterAPI api)
	{
		setValues(new int[] { 0, api.BATK, api.BHP, api.BPower, api.BWill, api.BKeen, api.BArmor, api.BMR, 0, 0, 0, 0, 0, 0, 0 });
		// Overwrites the 0 that setValues wrote into the power field, so it must come after
		// setValues.
		Text_v1.text = "-";
		setOtherState(false);
		// setOtherState(false) has just shown the button, so it is hidden again here for monsters.
		Button_ShowOther.gameObject.SetActive(false);
	}

	/// <summary>
	/// 展开或收起其他属性
	/// </summary>
	public void setOtherState(bool value)
	{
		Canvas_otherInfo.gameObject.SetActive(value);
		// The button is visible only while the section is collapsed.
		Button_ShowOther.gameObject.SetActive(!value);
	}

	void showOther()
	{
		setOtherState(true);
	}

	//前8项为数值，后7项为百分比
	void setValues(int[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			// The property is found by name through reflection, so an array longer than 15 would
			// find no Text_v16 property.
			Text txt = GetType().GetProperty("Text_v" + (i + 1)).GetValue(this, null) as Text;
			// For example index 8 goes to Text_v9 and a value of 15 shows "15%", while index 7
			// goes to Text_v8 and shows "15".
			txt.text = values[i] + (i >= 8 ? "%" : string.Empty);
		}
	}
}
