/*
 * Shows a tech node's current and next-level effects with level pips, and runs the caller's
 * upgrade action on OK. setData reads the ScienceAPI rows for vo.lv and vo.lv + 1 through
 * View_TechPage1.getAPI and stores the callback that okClick invokes. isLevel is reset on each
 * open and set only by okClick. This lets onClose tell a plain dismissal from an upgrade: on
 * dismissal while user.NewValue is 13006, it dispatches View_NewPlayer.SetIndexStep with 13005.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TechLevel : AlertBase
{
    private bool isLevel;
    private ScienceNodeVO _vo;
    private Action _callBack;
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    public Text titles { get; set; }

    public Text Text_value1 { get; set; }

    public Text Text_value2 { get; set; }

    public Text Text_point { get; set; }

    public Image Image_icon { get; set; }

    public Text Text_title { get; set; }

    public Image Image_lv1 { get; set; }

    public Image Image_lv2 { get; set; }

    public Image Image_lv3 { get; set; }

    public Image Image_lv4 { get; set; }

    public Image Image_lv5 { get; set; }

    public Image Image_lv6 { get; set; }

    public Image Image_lv7 { get; set; }

    public Image Image_lv8 { get; set; }

    public Image Image_lv9 { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TechLevel";
    }

    protected override void onOpen()
    {
        isLevel = false;
    }

    public void setData(ScienceNodeVO vo, Action callBack)
    {
        _vo = vo;
        _callBack = callBack;
        ScienceAPI api = View_TechPage1.getAPI(vo.id, vo.lv);
        ScienceAPI nextApi = View_TechPage1.getAPI(vo.id, vo.lv + 1);
        // At least one of api and nextApi must be non-null. Name and icon come from api when it
        // exists, otherwise from nextApi.
        string techName = api != null ? api.Name : nextApi.Name;
        titles.text = techName + " Lv" + vo.lv;
        Text_title.text = techName + "<color=#009DFF>Lv" + vo.lv + "</color>";
        // Pip n shows when lv is at least n, so lv 3 lights pips 1 to 3.
        Image_lv1.gameObject.SetActive(vo.lv > 0);
        Image_lv2.gameObject.SetActive(vo.lv > 1);
        Image_lv3.gameObject.SetActive(vo.lv > 2);
        Image_lv4.gameObject.SetActive(vo.lv > 3);
        Image_lv5.gameObject.SetActive(vo.lv > 4);
        Image_lv6.gameObject.SetActive(vo.lv > 5);
        Image_lv7.gameObject.SetActive(vo.lv > 6);
        Image_lv8.gameObject.SetActive(vo.lv > 7);
        Image_lv9.gameObject.SetActive(vo.lv > 8);
        Text_point.text = model.science.Srp + "/1";
        Text_value1.text = api != null ? api.Effect : "暂无效果";
        Text_value2.text = nextApi != null ? nextApi.Effect : "已升至满级";
        Image_icon.sprite = Assets.getSprite("assets/resources/public/techicon/icon_jn2_" + (api != null ? api.Type : nextApi.Type) +
                                             ".png");
        // Type 1 enables the upgrade button, and types 2 and 4 disable it with their own labels.
        // Any other type leaves the button as an earlier setData left it.
        if (vo.type == 1)
        {
            Unit.ButtonEnabled(okBut, true);
            okBut.GetComponentInChildren<Text>().text = "升级";
        }
        else if (vo.type == 2)
        {
            Unit.ButtonEnabled(okBut, false);
            okBut.GetComponentInChildren<Text>().text = "Max";
        }
        else if (vo.type == 4)
        {
            Unit.ButtonEnabled(okBut, false);
            okBut.GetComponentInChildren<Text>().text = "点数不足";
        }
    }

    protected override void okClick()
    {
        isLevel = true;
        // Requires setData to have supplied the callback first.
        _callBack();
        closeView();
    }

    protected override void onClose()
    {
        if (!isLevel)
        {
            if(model.user.NewValue==13006)
                FrameCore.instance.dispatchEvent(View_NewPlayer.SetIndexStep,13005);
        }
    }
}
