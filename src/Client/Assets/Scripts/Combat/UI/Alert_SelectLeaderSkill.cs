/*
 * Shows a leader skill's details for a ScienceSkillVO and offers an action that depends on the
 * VO's type. setData fills the text, icon and buttons from the SkillAPI config entry for vo.id.
 * okClick broadcasts ChangeLeaderSkill with the stored VO, so setData must run before OK is
 * pressed. GoLevel closes the popup and switches to tech page 1.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_SelectLeaderSkill : AlertBase
{
    private ScienceSkillVO _vo;

    public Text titles { get; set; }

    public Text Text_txt1 { get; set; }

    public Text Text_txt2 { get; set; }

    public Image Image_Icon { get; set; }

    public Button GoLevel { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_SelectLeaderSkill";
    }

    protected override void onOpen()
    {
        GoLevel.onClick.AddListener(GoLevelPage);
    }


    public void setData(ScienceSkillVO vo)
    {
        _vo = vo;
        SkillAPI skill = Config.instance.getApiNode<SkillAPI>(vo.id);
        string desc = skill.Effect;
        // Placeholders (v_0) through (v_5) in the effect text are replaced in turn by PR and
        // Param1 through Param5.
        desc = desc.Replace("(v_0)", skill.PR.ToString());
        desc = desc.Replace("(v_1)", skill.Param1.ToString());
        desc = desc.Replace("(v_2)", skill.Param2.ToString());
        desc = desc.Replace("(v_3)", skill.Param3.ToString());
        desc = desc.Replace("(v_4)", skill.Param4.ToString());
        desc = desc.Replace("(v_5)", skill.Param5.ToString());
        titles.text = skill.LeadSkillName;
        Text_txt1.text = desc;
        Image_Icon.sprite = Assets.getSkillSprite(skill.ID);
        // Type 1 is the unlearned state: OK is disabled and GoLevel is shown. Type 2 offers
        // setting the skill, and any other type offers cancelling it.
        GoLevel.gameObject.SetActive(vo.type == 1);
        if (vo.type == 1)
        {
            okBut.GetComponentInChildren<Text>().text = "未习得";
            Unit.ButtonEnabled(okBut, false);
            // Only non-zero stat levels are listed. For example, PowerLV 2, WillLV 0 and KeenLV 3
            // give 需要 力量Lv2 敏锐Lv3 可习得.
            if (skill.PowerLV + skill.WillLV + skill.KeenLV != 0)
            {
                string desc2 = "需要";
                if (skill.PowerLV > 0)
                {
                    desc2 = desc2 + " 力量Lv" + skill.PowerLV;
                }

                if (skill.WillLV > 0)
                {
                    desc2 = desc2 + " 意志Lv" + skill.WillLV;
                }

                if (skill.KeenLV > 0)
                {
                    desc2 = desc2 + " 敏锐Lv" + skill.KeenLV;
                }

                Text_txt2.text = desc2 + " 可习得";
            }
            else
            {
                Text_txt2.text = string.Empty;
            }
        }
        else if (vo.type == 2)
        {
            okBut.GetComponentInChildren<Text>().text = "设置主角技";
            Unit.ButtonEnabled(okBut, true);
            Text_txt2.text = string.Empty;
        }
        else
        {
            okBut.GetComponentInChildren<Text>().text = "取消设置";
            Unit.ButtonEnabled(okBut, true);
            Text_txt2.text = string.Empty;
        }
    }

    protected override void okClick()
    {
        Core.dispatchEvent("ChangeLeaderSkill", _vo);
        closeView();
    }

    private void GoLevelPage()
    {
        closeView();
        Core.dispatchEvent("ChangeTechPage", 1);
    }
}
