/*
 * Announces unlocked leader skills one at a time from a list. setData shows the first id and
 * removes it from the list, and each OK press calls setData again with the shorter list. The popup
 * closes once the list is empty. Because the list reference is kept, the caller's list is emptied
 * as well.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_unLockSkill : AlertBase
{
    private List<int> SkillList;

    public Text Text_value1 { get; set; }

    public Text Text_value2 { get; set; }

    public Image Image_Icon { get; set; }
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_unLockSkill";
    }

    protected override void onOpen()
    {
    }

    public void setData(List<int> value)
    {
        SkillList = value;
        // An empty list closes the popup at once, which is also how the final OK press ends the
        // sequence.
        if (SkillList.Count <= 0)
        {
            closeView();
        }
        else
        {
            SkillAPI skill = Config.instance.getApiNode<SkillAPI>(SkillList[0]);
            Text_value1.text = "<color=#009DFF>" + skill.LeadSkillName + "</color>解锁了，你可以在主角技能中设置";
            Image_Icon.sprite = Assets.getSkillSprite(skill.ID);
            SkillList.RemoveAt(0);
            // (v_0) is replaced by PR and (v_1) through (v_5) by Param1 through Param5.
            string desc = skill.Effect;
            desc = desc.Replace("(v_0)", skill.PR.ToString());
            desc = desc.Replace("(v_1)", skill.Param1.ToString());
            desc = desc.Replace("(v_2)", skill.Param2.ToString());
            desc = desc.Replace("(v_3)", skill.Param3.ToString());
            desc = desc.Replace("(v_4)", skill.Param4.ToString());
            desc = desc.Replace("(v_5)", skill.Param5.ToString());
            Text_value2.text = desc;
        }
    }

    protected override void okClick()
    {
        setData(SkillList);
    }

    protected override void onClose()
    {
        if (model.user.NewValue == 1300601)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }
}
