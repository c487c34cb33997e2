/*
 * Shows an adventurer met in a dungeon who can be recruited for gold or diamonds. On open the view
 * registers for 9004 and 9006 and requests 9006. A reply with Hero fills stats, profession and
 * price icon; one without it shows Msg and switches to state 1, which also drops the event from
 * the model. Tapping the hero opens DungeonEvent_MaoXianZhe_Info with the same JSON, which checks
 * the player's currency before sending 9004. A 9004 reply carrying Msg shows it and ends the
 * event; any other reply closes the view.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using wage;
using Newtonsoft.Json;

public class DungeonEvent_MaoXianZhe : ViewBase
{
    protected override void initialize()
    {
        _EveryTime = true;
        _waitSend = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/Dungeon/DungeonEvent_MaoXianZhe";
    }
    
    #region 模型定义
    [UIBinder("Title")]
    public Text titles { get; set; }
	[UIBinder("Hero")]
	public Canvas Canvas_hero { get; set; }
	[UIBinder("close")]
	public Button close { get; set; }
    [UIBinder("Info")]
    public Canvas Info { get; set; }
    [UIBinder("Info/v1")]
    public Text Text_v1 { get; set; }

    [UIBinder("Info/v2")]
    public Text Text_v2 { get; set; }
    [UIBinder("Info/v3")]
    public Text Text_v3 { get; set; }
    [UIBinder("Info/v4")]
    public Text Text_v4 { get; set; }
    [UIBinder("Info/v5")]
    public Text Text_v5 { get; set; }
    [UIBinder("Info/v6")]
    public Text Text_v6 { get; set; }
    [UIBinder("Info/7")]
    public Text Text_7 { get; set; }
    [UIBinder("Info/7/v7")]
    public Text Text_v7 { get; set; }
    [UIBinder("Info/Image_1/goldback")]
    public Image Image_goldback { get; set; }
    [UIBinder("Info/Image_1/diam")]
    public Image Image_diam { get; set; }
    [UIBinder("Info/Image_1/Text_price")]
    public Text Text_price { get; set; }

    [UIBinder("Info/Buttons/TongYi/ZhanMu")]
    public Button ZhanMu { get; set; }
    [UIBinder("Info/Buttons/TongYi/LiKai")]
    public Button LiKai1 { get; set; }
    [UIBinder("Info/Buttons/FangQi")]
    public Button FangQi { get; set; }
    [UIBinder("Info/Buttons/LiKai")]
    public Button LiKai2 { get; set; }
    [UIBinder("TextBar")]
    public Canvas TextBar { get; set; }
    private TextBar textBar { get; set; }

   
    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        textBar = this.TextBar.gameObject.AddComponent<TextBar>();
        // The hero model itself is clickable and leads to the detail popup through heroClick.
        EventTriggerListener.Get(hero.gameObject).onClick = heroClick;
        ZhanMu.onClick.AddListener(ZhaoMuClick);
        // LiKai1 and close only close the view, so the event stays in the model; LiKai2 and FangQi
        // also send 9005.
        LiKai1.onClick.AddListener(LiKai2View);
        close.onClick.AddListener(LiKai2View);
        LiKai2.onClick.AddListener(LiKai1View);
        FangQi.onClick.AddListener(LiKai1View);
    }

    #endregion

    JsonData adventurerData;
    HeroGroup hero;

    AdvenEventAPI api;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    protected override void onOpen()
    {
        Core.addEvent("ServerData_9004", ServerData_9004);
        Core.addEvent("ServerData_9006", ServerData_9006);

        api = Config.instance.getApiNode("cd5a6c3f0b924ce663e8d48e44eecf2c", model.advenVO.CId) as AdvenEventAPI;
        // Resets the panel and clears the text bar, so nothing from a previous adventurer shows
        // before the 9006 reply arrives.
        state(0);
        titles.text = api.Name;
        textBar.Text_txt.text = string.Empty;
        Core.call("9006", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } });
    }
    protected override void onClose()
    {
        Core.removeEvent("ServerData_9004", ServerData_9004);
        Core.removeEvent("ServerData_9006", ServerData_9006);
    }

    void ZhaoMuClick()
    {
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } });
    }

    void LiKai1View()
    {
        //直接退出
        closeView();
        //请求退出
        Core.call("9005", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } }, closeView);
    }

    void LiKai2View()
    {
        closeView();
    }

    void ServerData_9006(FrameEvent evt)
    {
        adventurerData = evt.data as JsonData;

        if (Unit.hasKey(adventurerData, "Hero"))
        {
            // PriceType 2 shows the gold background and 1 the diamond icon; any other value shows
            // neither.
            Image_goldback.gameObject.SetActive(int.Parse(adventurerData["PriceType"].ToString()) == 2);
            Image_diam.gameObject.SetActive(int.Parse(adventurerData["PriceType"].ToString()) == 1);
            Text_price.text = adventurerData["PriceValue"].ToString();
            // The hero node becomes a HeroVO, and its CId selects the profession entry whose Name
            // fills Text_7.
            HeroVO heroVO = HeroVO.createVO(adventurerData["Hero"]);
            hero.setData(heroVO, true);
            HeroProfessionAPI hpa = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", heroVO.CId) as HeroProfessionAPI;
            Text_v1.text = heroVO.Capacity.ToString();
            Text_v2.text = heroVO.BATK.ToString();
            Text_v3.text = heroVO.BHP.ToString();
            Text_v4.text = heroVO.BPower.ToString();
            Text_v5.text = heroVO.BWill.ToString();
            Text_v6.text = heroVO.BKeen.ToString();
            Text_7.text = hpa.Name;
            // For example, Gene 3 shows "3代".
            Text_v7.text = heroVO.Gene + "代";
            state(0);
        }
        else
        {
            state(1);
        }
        // ShowView runs in both branches, so the view appears even when the adventurer is gone;
        // the text bar then shows Msg instead of the config description.
        ShowView();
        textBar.setText(Unit.hasKey(adventurerData, "Hero")? api.Desc: adventurerData["Msg"].ToString());
    }
    void ServerData_9004(FrameEvent evt)
    {
        JsonData jd = evt.data as JsonData;
        // A Msg key carries an outcome to show and ends the event through state(1); without one
        // the view just closes.
        if (Unit.hasKey(jd, "Msg"))
        {
            state(1);
            textBar.setText(jd["Msg"].ToString());
        }
        else
        {
            closeView();
        }

        if (model.user.NewValue == 17003)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
    }

    /// <summary>
    /// Type 0 shows the info panel and type 1 the leave button. Type 1 also removes the current
    /// event from model.advenEventList, clears model.advenVO and dispatches ServerData_9002, so
    /// listeners can refresh the event list.
    /// </summary>
    void state(int type)
    {
        Info.gameObject.SetActive(type == 0);
        LiKai2.gameObject.SetActive(type == 1);
        if (type == 1)
        {
            model.advenEventList.Remove(model.advenVO);
            model.advenVO = null;
            Core.dispatchEvent("ServerData_9002");
        }
    }

    void heroClick(GameObject go)
    {
        //冒险者已离开，没有英雄数据
        if (!Unit.hasKey(adventurerData, "Hero"))
            return;
        Core.openView<DungeonEvent_MaoXianZhe_Info>();
        Core.View.getView<DungeonEvent_MaoXianZhe_Info>().setData(adventurerData);
    }
}


/// <summary>
/// Detail popup for the adventurer; setData expects the 9006 JSON with PriceType, PriceValue and
/// Hero.
/// </summary>
public class DungeonEvent_MaoXianZhe_Info : ViewBase
{
    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_3;
        uiPath = "UIRes/Dungeon/DungeonEvent_MaoXianZhe_Info";
    }
    #region 模型定义
    [UIBinder("Image_back")]
    public Image Image_back { get; set; }
    [UIBinder("Text_name")]
    public Text Text_name { get; set; }
    [UIBinder("Text_sdCount")]
    public Text Text_sdCount { get; set; }
    [UIBinder("Hero")]
    public Canvas Canvas_hero { get; set; }
    [UIBinder("HeroAttribute")]
    public Canvas HeroAttribute { get; set; }
    [UIBinder("HeroAttribute2")]
    public Canvas HeroAttribute2 { get; set; }
    [UIBinder("Button_close")]
    public Button Button_close { get; set; }
    [UIBinder("Button_buy")]
    public Button Button_buy { get; set; }
    [UIBinder("Image_btngold")]
    public Image Image_btngold { get; set; }
    [UIBinder("Image_btndiam")]
    public Image Image_btndiam { get; set; }
    [UIBinder("Text_ljzm")]
    public Text Text_ljzm { get; set; }
    [UIBinder("Text_xzbz")]
    public Text Text_xzbz { get; set; }
    [UIBinder("Text_btnprice")]
    public Text Text_btnprice { get; set; }

    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Attribute = HeroAttribute.gameObject.AddComponent<HeroAttribute>();
        Attribute2 = HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();
        Button_buy.onClick.AddListener(BuyHero);
        Button_close.onClick.AddListener(closeView);
    }

    #endregion

    HeroGroup hero;
    HeroAttribute Attribute;
    HeroAttribute2 Attribute2;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    HeroVO vo;
    int type;
    int price;
    /// <summary>
    /// type and price are kept in fields because BuyHero checks them again on click.
    /// </summary>
    public void setData(JsonData value)
    {

        type = int.Parse(value["PriceType"].ToString());
        price = int.Parse(value["PriceValue"].ToString());
        vo = HeroVO.createVO(value["Hero"]);
        HeroProfessionAPI hpa = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", vo.CId) as HeroProfessionAPI;
        hero.setData(vo, true);
        // Falls back to the hero's own name when no profession entry is found.
        Text_name.text = hpa != null ? hpa.Name : vo.Name;
        Text_sdCount.text = vo.Gene + "代";
        hero.setData(vo, true);

        Attribute.setData(hpa, vo, false);
        
        // Type 1 is paid in Diam and type 2 in Gold. Too few diamonds shows Text_xzbz, too little
        // gold hides both texts, and otherwise Text_ljzm is shown; e.g. type 1, price 100, Diam 80
        // shows Text_xzbz.
        if (type == 1 && model.user.Diam < price)
        {
            Text_ljzm.gameObject.SetActive(false);
            Text_xzbz.gameObject.SetActive(true);
        }
        else if (type == 2 && model.user.Gold < price)
        {
            Text_ljzm.gameObject.SetActive(false);
            Text_xzbz.gameObject.SetActive(false);
        }
        else
        {
            Text_ljzm.gameObject.SetActive(true);
            Text_xzbz.gameObject.SetActive(false);
        }

        Image_btndiam.gameObject.SetActive(type == 1);
        Image_btngold.gameObject.SetActive(type == 2);
        Text_btnprice.text = price.ToString();

        Attribute2.setData(vo, new List<HeroVO>(), new List<HeroVO>());
    }

    /// <summary>
    /// Checks the user's balance again at click time; e.g. type 2, price 500, Gold 300 shows the
    /// gold alert and sends nothing. Otherwise it sends 9004 and closes the popup at once, and the
    /// main view's ServerData_9004 handles the reply.
    /// </summary>
    void BuyHero()
    {
        if(type == 1 && model.user.Diam < price)
        {
            Alert.showTextAlert("提示", "你的血钻不足", null, "确定");
            return;
        }
        else if(type == 2 && model.user.Gold < price)
        {
            Alert.showTextAlert("提示", "你的金币不足", null, "确定");
            return;
        }
        Core.call("9004", new Dictionary<string, string>() { { "id", model.advenVO.Id.ToString() } });
        closeView();
    }
}
