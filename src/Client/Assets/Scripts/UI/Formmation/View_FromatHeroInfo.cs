/*
 * Shows model.HeroindexVO in detail: the name from its profession config (falling back to the
 * hero's Name), Gene, three equipment slots, two attribute panels and a main toggle. The action
 * button's text and effect depend on model.FromatHeroType. Type 1 dispatches SelectHeroToFromat
 * and also closes View_FromatHeroList, while other values dispatch SelectHeroDelete;
 * View_Formation handles both by reading the same model.HeroindexVO. Attribute2 is filled from the
 * 4005 reply, which is requested on each open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using wage;
using LitJson;

/// <summary>
/// 英雄详细界面
/// </summary>
public class View_FromatHeroInfo : ViewBase
{
    private HeroGroup hero;
    private EquipNode equip0, equip1, equip2;
    private HeroAttribute Attribute;
    private HeroAttribute2 Attribute2;
    public Image Image_back { get; set; }
    public Text Text_name { get; set; }
    public Text Text_sdCount { get; set; }
    public Canvas Canvas_hero { get; set; }
    public Canvas HeroAttribute { get; set; }
    public Canvas HeroAttribute2 { get; set; }
    public Button Button_close { get; set; }
    public Image Images_bt0 { get; set; }
    public Image Images_bt1 { get; set; }
    public Image Images_bt2 { get; set; }
    public Canvas EquipNode0 { get; set; }
    public Canvas EquipNode1 { get; set; }
    public Canvas EquipNode2 { get; set; }

    public Button Button_CZ { get; set; }
    public Text Text_btntext { get; set; }
    public Toggle Toggle_zhuli { get; set; }
    ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_3;
        uiPath = "UIRes/formation/View_FromatHeroInfo";
    }
    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Attribute = HeroAttribute.gameObject.AddComponent<HeroAttribute>();
        Attribute2 = HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();
        equip0 = EquipNode0.gameObject.AddComponent<EquipNode>();
        equip1 = EquipNode1.gameObject.AddComponent<EquipNode>();
        equip2 = EquipNode2.gameObject.AddComponent<EquipNode>();
        Button_close.onClick.AddListener(closeView);
        Button_CZ.onClick.AddListener(CZClick);
        // Registered once at creation rather than on each open.
        Core.addEvent("ServerData_4005", ServerData_4005);
        Toggle_zhuli.onValueChanged.AddListener(zhulichange);
    }
    protected override void onOpen()
    {
        if (model.FromatHeroType == 1)
        {
            Text_btntext.text = "出战";
        }
        else
        {
            Text_btntext.text = "卸下";
        }
        // With no hero set, nothing is refreshed and the previous content stays.
        if (model.HeroindexVO != null)
        {
            HeroProfessionAPI _HProfessionAPI = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", model.HeroindexVO.CId) as HeroProfessionAPI;
            setEquipData();
            Text_name.text = _HProfessionAPI != null ? _HProfessionAPI.Name : model.HeroindexVO.Name;
            Text_sdCount.text = model.HeroindexVO.Gene + "代";
            hero.setData(model.HeroindexVO, true);
            Attribute.setData(_HProfessionAPI, model.HeroindexVO);
            // Setting isOn fires onValueChanged when the value differs, so this can send a 4007
            // call with the hero's current IsMain.
            Toggle_zhuli.isOn = model.HeroindexVO.IsMain > 0;
            Core.call("4005", new Dictionary<string, string> { { "id", model.HeroindexVO.Id.ToString() } });
        }
    }
    /// <summary>
    /// Resets all three slots to their placeholder images, then fills the slots for the equipment
    /// present.
    /// </summary>
    void setEquipData()
    {
        Behaviour[] behaviours = new Behaviour[] { equip0, equip1, equip2 };
        Image[] images = new Image[] { Images_bt0, Images_bt1, Images_bt2 };
        for (int i = 0; i < 3; i++)
        {
            behaviours[i].gameObject.SetActive(false);
            images[i].gameObject.SetActive(true);
        }
        if (model.HeroindexVO.EquipmentList.Count == 0)
            return;
        for (int i = 0; i < model.HeroindexVO.EquipmentList.Count; i++)
        {
            EquipmentVO equipment = EquipmentVO.createVO(model.HeroindexVO.EquipmentList[i]);
            // WarehouseType picks the slot by property name, e.g. 2 selects EquipNode1 and
            // Images_bt1; values outside 1..3 make GetProperty return null and throw. Two items
            // with the same type share a slot, and the later one wins.
            EquipNode equip = ((this.GetType().GetProperty("EquipNode" + (equipment.WarehouseType - 1)).GetValue(this, null) as Canvas)).GetComponent<EquipNode>();
            Image image = this.GetType().GetProperty("Images_bt" + (equipment.WarehouseType - 1)).GetValue(this, null) as Image;
            equip.gameObject.SetActive(true);
            image.gameObject.SetActive(false);
            equip.SetData(equipment);
        }
    }

    public void setFrameData(bool value)
    {
        // true hides the action button.
        Button_CZ.gameObject.SetActive(!value);
    }

    //英雄属性
    void ServerData_4005(FrameEvent evt)
    {
        Attribute2.setData(model.HeroindexVO, model.heroMentorList, model.heroDiscipleList);
    }
    void CZClick()
    {
        // Type 1 dispatches ClickTarget for NewValue 20005 before the events and for 5005 after
        // them.
        if (model.FromatHeroType == 1)
        {
            if (model.user.NewValue == 20005)
            {
                FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
            }
            Button_CZ.gameObject.SetActive(false);
            Core.dispatchEvent("SelectHeroToFromat");
            Core.View.closeView<View_FromatHeroList>();
            closeView();
            if (model.user.NewValue == 5005)
            {
                FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
            }
        }
        else
        {
            Button_CZ.gameObject.SetActive(false);
            Core.dispatchEvent("SelectHeroDelete");
            closeView();
        }
    }
    /// <summary>
    /// Sends 4007 with value 1 or 0 and updates IsMain locally without waiting for a reply.
    /// </summary>
    void zhulichange(bool b)
    {
        if (b)
        {
            Core.call("4007", new Dictionary<string, string>
             {
              {"id",model.HeroindexVO.Id.ToString()},
              {"value","1"}
             });
            model.HeroindexVO.IsMain = 1;
        }
        else
        {
            Core.call("4007", new Dictionary<string, string>
             {
              {"id",model.HeroindexVO.Id.ToString()},
              {"value","0"}
             });
            model.HeroindexVO.IsMain = 0;
        }
    }
}
