/*
 * Shows a skill tooltip with the skill's name and icon. Its description is the effect text with
 * numeric placeholders filled in from the skill config.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class Tip_Skill : ViewBase
{
    public Tip_Skill():base()
    {
    }

    #region 自动生成
    public Canvas TipNode { get; set; }
    public Image Image_Icon { get; set; }
    public Text titles { get; set; }
    public Text Text_desc { get; set; }
	#endregion

    protected override void initialize()
    {
        _LayerID = PanelLayer.Tip;//面板基本层级
        uiPath = "Public/Tips/Tip_Skill";
    }

	public void setData(int id)
	{
		var vo = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", id) as SkillAPI;
		titles.text = vo.Name;
		// Each token from (v_0) to (v_5) becomes a blue rich-text value: (v_0) takes PR and (v_n)
		// takes Paramn. For example, Param1 = 30 turns "(v_1) dmg" into
		// "<color=#0080FFFF>30</color> dmg". Tokens that are absent leave the text unchanged.
		var str = vo.Effect;
		str = str.Replace("(v_0)", "<color=#0080FFFF>"+vo.PR.ToString()+"</color>");
		str = str.Replace("(v_1)", "<color=#0080FFFF>"+vo.Param1.ToString()+"</color>");
		str = str.Replace("(v_2)", "<color=#0080FFFF>"+vo.Param2.ToString()+"</color>");
		str = str.Replace("(v_3)", "<color=#0080FFFF>"+vo.Param3.ToString()+"</color>");
		str = str.Replace("(v_4)", "<color=#0080FFFF>"+vo.Param4.ToString()+"</color>");
		str = str.Replace("(v_5)", "<color=#0080FFFF>"+vo.Param5.ToString()+"</color>");
		Text_desc.text = str;

		Image_Icon.sprite = Assets.getSkillSprite(id);
		
		Unit.setPosition(TipNode.transform, transform, 10, 10);
	}
}
