/*
 * Popup that shows the hero held in Model_Train.indexhero: its name, generation count, hero group,
 * base attributes and three equipment slots. onCreate attaches the HeroGroup, HeroAttribute,
 * HeroAttribute2 and EquipNode components once. Each onOpen resets the slots, fills in what is
 * known locally and sends request 4005 with the hero's Id. The ServerData_4005 listener is added
 * on open and removed on close; it fills the second attribute panel from the ModelData lists and
 * then calls ShowView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using wage;

public class View_TrainHeroInfo : ViewBase
{
    private ModelData model=FrameCore.instance.Model.getModel<ModelData>();
    public View_TrainHeroInfo() { }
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
    HeroGroup hero;
    HeroAttribute Attribute;
    HeroAttribute2 Attribute2;
    EquipNode equip0;
    EquipNode equip1;
    EquipNode equip2;
    protected Model_Train modeltrain = FrameCore.instance.Model.getModel<Model_Train>();
    protected override void initialize()
    {
        _waitSend = true;
        _EveryTime = true;
            _LayerID = PanelLayer.POPUP_2;
            uiPath = "UIRes/Train/View_TrainHeroInfo";
        }
    protected override void onCreate()
    {
        // The components are added once, at creation; onOpen reuses them every time the popup
        // opens.
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Attribute = this.HeroAttribute.gameObject.AddComponent<HeroAttribute>();
        Attribute2 = this.HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();
		Button_close.onClick.AddListener(closeView);

        equip0 = this.EquipNode0.gameObject.AddComponent<EquipNode>();
        equip1 = this.EquipNode1.gameObject.AddComponent<EquipNode>();
        equip2 = this.EquipNode2.gameObject.AddComponent<EquipNode>();

    }
    private void addServerEvent()
    {
        Core.addEvent("ServerData_4005", ServerData_4005);
    }
    private void removeServerEvent()
    {
        Core.removeEvent("ServerData_4005", ServerData_4005);
    }
    protected override void onOpen()
    {
        // The listener is registered before the 4005 call below, so the reply is not missed.
        // onClose removes it.
        addServerEvent();
        // All slots start hidden with their placeholder images shown, so equipment from a hero
        // shown earlier does not stay on screen.
        equip0.gameObject.SetActive(false);
        equip1.gameObject.SetActive(false);
        equip2.gameObject.SetActive(false);
        Images_bt0.gameObject.SetActive(true);
        Images_bt1.gameObject.SetActive(true);
        Images_bt2.gameObject.SetActive(true);
        if (modeltrain.indexhero != null)
        {
            HeroProfessionAPI ap = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", modeltrain.indexhero.CId) as HeroProfessionAPI;
            // Falls back to the hero's own Name when no profession entry is found for its CId.
            Text_name.text = ap != null ? ap.Name : modeltrain.indexhero.Name;
            Text_sdCount.text = modeltrain.indexhero.Gene.ToString() + "代";
            hero.setData(modeltrain.indexhero,true);
            Attribute.setData(ap, modeltrain.indexhero);
            Core.call("4005", new Dictionary<string, string>() { { "id", modeltrain.indexhero.Id.ToString() } }, null, null);
            // With no equipment the method stops here, and all three placeholders stay visible.
            if (modeltrain.indexhero.EquipmentList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < modeltrain.indexhero.EquipmentList.Count; i++)
            {
                EquipmentVO vo = EquipmentVO.createVO(modeltrain.indexhero.EquipmentList[i]);
                // WarehouseType picks the slot by name: type 1 maps to EquipNode0 and Images_bt0,
                // and type 3 maps to EquipNode2. A type outside 1 to 3 finds no property and
                // throws.
                EquipNode equip = (this.GetType().GetProperty("EquipNode" + (vo.WarehouseType - 1)).GetValue(this, null) as Canvas).GetComponent<EquipNode>();
                Image imageBt = this.GetType().GetProperty("Images_bt" + (vo.WarehouseType - 1)).GetValue(this, null) as Image;
                equip.gameObject.SetActive(true);
                imageBt.gameObject.SetActive(false);
                equip.SetData(vo);
            }
        }
    }
    protected override void onClose()
    {
        removeServerEvent();
    }

    //设置属性
    void ServerData_4005(FrameEvent evt)
    {
        // Runs once the server answers 4005. The mentor and disciple lists are read from
        // ModelData, and ShowView follows once they are set.
        Attribute2.setData(modeltrain.indexhero, model.heroMentorList, model.heroDiscipleList);
        ShowView();
    }
    void Sheweidaoshi()
    {
        if (modeltrain.tutorlist.Count >= 3)
        {
            Alert.showTextAlert("提示", "已经选择了三位导师");
            return;
        }
        if (modeltrain.indexhero.MatingTime>0)
        {
            Alert.showTextAlert("提示", "CD中");
            return;
        }
        modeltrain.addTutor(TrainHeroVO.createVO(modeltrain.indexhero, modeltrain.indexid,modeltrain.indextype, modeltrain.indexprice));
        FrameCore.instance.dispatchEvent("TrainHeroListUpdata");
        closeView();
    }
    void Quxiaodaoshi()
    {
        modeltrain.removeTutor(TrainHeroVO.createVO(modeltrain.indexhero, modeltrain.indexid,modeltrain.indextype, modeltrain.indexprice));
        FrameCore.instance.dispatchEvent("TrainHeroListUpdata");
        closeView();
    }
}
