/*
 * Popup that shows the item in ModelData.EquipVO (icon, coloured name, durability bar, base and
 * enchantment properties). It lets the player put that item on, or take it off, the hero in
 * ModelData.HeroindexVO. onCreate attaches the child components once, and onOpen refreshes them
 * from both model fields each time the view opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_EesolveEquipInfo: ViewBase {
    ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    EquipNode equip;
    Canvas_EquipProperty property1;
    Canvas_EquipEnchantment property2;
    /// <summary>
    /// 装备名称
    /// </summary>
    public Text Text_EquipName {
        get;
        set;
    }

    /// <summary>
    /// 装备
    /// </summary>
    public Canvas EquipNode {
        get;
        set;
    }

    /// <summary>
    /// 耐久度进度条
    /// </summary>
    public Image Image_Bar {
        get;
        set;
    }

    /// <summary>
    /// 耐久度说明
    /// </summary>
    public Text Text_BarValue {
        get;
        set;
    }

    /// <summary>
    /// 基础属性页签
    /// </summary>
    public Canvas Canvas_EquipProperty {
        get;
        set;
    }

    /// <summary>
    /// 附魔属性页签
    /// </summary>
    public Canvas Canvas_EquipEnchantment {
        get;
        set;
    }

    /// <summary>
    /// 装备按钮
    /// </summary>
    public Button Button_ZB {
        get;
        set;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public Button close {
        get;
        set;
    }
    protected override void initialize() {
        _LayerID = PanelLayer.POPUP_3;
        uiPath = "UIRes/Hero/View_EesolveEquipInfo";
    }
    protected override void onCreate() {
        equip = this.EquipNode.gameObject.AddComponent<EquipNode>();
        property1 = Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty>();
        property2 = Canvas_EquipEnchantment.gameObject.AddComponent<Canvas_EquipEnchantment>();
        close.onClick.AddListener(closeView);
        Button_ZB.onClick.AddListener(ZBClick);
    }

    #region 界面处理
    protected override void onOpen() {
        Text_BarValue.text = "耐久度 " + model.EquipVO.Durable.ToString() + "/50";
        var size = Image_Bar.GetComponent<RectTransform>().sizeDelta;
        // Durability is out of 50 and the bar is 246 wide: Durable 25 gives 123, and anything at
        // or above 50 is capped at 246. Dividing by 50.0 keeps the fraction.
        size.x = (float)Math.Min(1, (model.EquipVO.Durable / 50.0)) * 246;
        Image_Bar.GetComponent<RectTransform>().sizeDelta = size;
        equip.SetData(model.EquipVO,null);
        Text_EquipName.text = model.EquipVO.Name;
        Text_EquipName.color = EquipTools.getEquipColor(model.EquipVO.Color);
        property1.setEquipmentData(model.EquipVO);
        property2.setEquipmentData(model.EquipVO);
        //写死的，装备分解界面不应该有装备按钮
        Button_ZB.GetComponentInChildren<Text>().text = model.EquipVO.HeroId == model.HeroindexVO.Id ? "卸下" : "装备";
    }
    #endregion

    #region 动作方法
    void ZBClick() {
        // An item worn by a different hero (HeroId not 0) needs confirmation first; an unworn
        // item, or one on the current hero, goes straight to the request.
        if (model.EquipVO.HeroId != 0 && model.EquipVO.HeroId != model.HeroindexVO.Id) {
            var msg = "这个装备已经在<color=#ff0000>" + model.EquipVO.HeroName + "</color>身上装备,是否换到新的冒险者身上？";
            Alert.showTextAlert("提示", msg, ZBEquipHandel, "好的");
        } else {
            ZBEquipHandel();
        }
    }
    private void ZBEquipHandel() {
        // Sends request 8002 with the hero id and the equipment id; the same request is used
        // whether the button reads equip or take off. View_HeroInfo has a ServerData_8002 handler
        // that redraws its slots.
        Core.call("8002", new Dictionary<string, string> { { "hid", model.HeroindexVO.Id.ToString() }, { "eid", model.EquipVO.Id.ToString() } });
    }
    #endregion
}
