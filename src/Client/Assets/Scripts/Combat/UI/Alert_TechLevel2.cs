/*
 * Shows a tech node's name, effect and icon, and runs the caller's learn action on OK. setData
 * looks up the ScienceAPI rows for the current and next level. It prefers the current row for
 * every field and falls back to the next row, so at least one row must exist. The stored callback
 * is what okClick runs before closing.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TechLevel2 : AlertBase
{
    private ScienceNodeVO _vo;
    private Action _callBack;
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    public Text titles { get; set; }

    public Text Text_value1 { get; set; }

    public Text Text_value2 { get; set; }

    public Text Text_point { get; set; }

    public Image Image_Icon { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TechLevel2";
    }

    protected override void onOpen()
    {
    }

    public void setData(ScienceNodeVO vo, Action callBack)
    {
        _vo = vo;
        _callBack = callBack;
        ScienceAPI api = View_TechPage1.getAPI(vo.id, vo.lv);
        ScienceAPI nextApi = View_TechPage1.getAPI(vo.id, vo.lv + 1);
        titles.text = api != null ? api.Name : nextApi.Name;
        Text_point.text = model.science.Srp + "/1";
        Text_value2.text = api != null ? api.Effect : nextApi.Effect;
        // The icon path is icon_jn followed by the row's Type; for example, Type 3 loads
        // icon_jn3.png.
        Image_Icon.sprite = Assets.getSprite("assets/resources/public/techicon/icon_jn" + (api == null ? nextApi.Type : api.Type) + ".png");
        // The icon is greyed for type 2, the state that also disables the button.
        Unit.ImageGray(Image_Icon, vo.type == 2);
        if (vo.type == 1)
        {
            Text_value1.text = string.Empty;
            Unit.ButtonEnabled(okBut, true);
            okBut.GetComponentInChildren<Text>().text = "学习";
        }
        else if (vo.type == 2)
        {
            Text_value1.text = string.Empty;
            Unit.ButtonEnabled(okBut, false);
            okBut.GetComponentInChildren<Text>().text = "Max";
        }
        else
        {
            // Any type other than 1 or 2 shows the points required and keeps the button disabled.
            Text_value1.text = "次科技需投资至少<color=#009DFF>" + (api != null ? api.NeedPoint : nextApi.NeedPoint) + "</color>点科技点后可升级";
            Unit.ButtonEnabled(okBut, false);
            okBut.GetComponentInChildren<Text>().text = "学习";
        }
    }

    protected override void okClick()
    {
        _callBack();
        closeView();
    }
}
