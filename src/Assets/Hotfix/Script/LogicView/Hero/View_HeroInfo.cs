/*
 * Detail popup for the hero in ModelData.HeroindexVO. It draws the name, generation, model,
 * equipment slots and two attribute panels. It also offers sell, mentor, retire, cancel, transfer
 * and main-hero actions; each sends a numbered request through Core and updates the buttons when
 * the reply event arrives. Opening waits for two replies, the 4011 callback and ServerData_4005,
 * which are counted in sendState before ShowView runs. Holding one of the two attribute buttons
 * swaps in a hero variant fetched with request 4009 and cached per button, and releasing the
 * button restores the model hero.
 */
using wage;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class View_HeroInfo : ViewBase {
    ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    public Model_YiZhuan modelyz = FrameCore.instance.Model.getModel<Model_YiZhuan>();
    #region
    private HeroGroup hero;
    private EquipNode equip0;
    private EquipNode equip1;
    private EquipNode equip2;
    private HeroAttribute Attribute;
    private HeroAttribute2 Attribute2;
    /// <summary>
    /// Counts the replies needed before ShowView; it is reset in onOpen and raised by callback4011
    /// and ServerData_4005.
    /// </summary>
    private int sendState = 0;
    /// <summary>
    /// Hero being drawn: usually model.HeroindexVO, but one of the 4009 variants while an attribute
    /// button is held.
    /// </summary>
    private HeroVO indexVO;
    private HeroProfessionAPI api;
    /// <summary>
    /// Records which attribute button sent the pending 4009 request (1 basic, 2 full), so
    /// ServerData_4009 can pick the cache.
    /// </summary>
    private int sxType;
    #endregion
    /// <summary>
    /// 背景图片
    /// </summary>
    public Image Image_back {
        get;
        set;
    }

    /// <summary>
    /// 名称
    /// </summary>
    public Text Text_name {
        get;
        set;
    }

    /// <summary>
    /// 第几代
    /// </summary>
    public Text Text_sdCount {
        get;
        set;
    }

    /// <summary>
    /// 英雄
    /// </summary>
    public Canvas Canvas_hero {
        get;
        set;
    }

    /// <summary>
    /// 基础属性
    /// </summary>
    public Canvas HeroAttribute {
        get;
        set;
    }

    /// <summary>
    /// 带领属性
    /// </summary>
    public Canvas HeroAttribute2 {
        get;
        set;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public Button Button_close {
        get;
        set;
    }

    /// <summary>
    /// 选择武器
    /// </summary>
    public Image Images_bt0 {
        get;
        set;
    }

    /// <summary>
    /// 选择防具
    /// </summary>
    public Image Images_bt1 {
        get;
        set;
    }

    /// <summary>
    /// 选择头盔
    /// </summary>
    public Image Images_bt2 {
        get;
        set;
    }

    /// <summary>
    /// 武器
    /// </summary>
    public Canvas EquipNode0 {
        get;
        set;
    }

    /// <summary>
    /// 防具
    /// </summary>
    public Canvas EquipNode1 {
        get;
        set;
    }

    /// <summary>
    /// 头盔
    /// </summary>
    public Canvas EquipNode2 {
        get;
        set;
    }

    //酒馆
    /// <summary>
    /// 出售
    /// </summary>
    public Button Button_CS {
        get;
        set;
    }

    /// <summary>
    /// 导师
    /// </summary>
    public Button Button_DRDS {
        get;
        set;
    }

    /// <summary>
    /// 退役
    /// </summary>
    public Button Button_TY {
        get;
        set;
    }

    /// <summary>
    /// 取消出售
    /// </summary>
    public Button Button_QXCS {
        get;
        set;
    }

    /// <summary>
    /// 取消导师
    /// </summary>
    public Button Button_QXDS {
        get;
        set;
    }

    /// <summary>
    /// 转会
    /// </summary>
    public Button Button_yizhuan {
        get;
        set;
    }

    /// <summary>
    /// 转会箭头
    /// </summary>
    public Image Image_canyizhuan {
        get;
        set;
    }

    /// <summary>
    /// 价格
    /// </summary>
    public Text Text_jiage {
        get;
        set;
    }

    /// <summary>
    /// 底部基础属性按钮
    /// </summary>
    public Button Button_JCSX {
        get;
        set;
    }

    /// <summary>
    /// 底部完整版属性按钮
    /// </summary>
    public Button Button_WZBSX {
        get;
        set;
    }

    /// <summary>
    /// 主力复选框
    /// </summary>
    public Toggle Toggle_zhuli {
        get;
        set;
    }
    protected override void initialize() {
        _waitSend = true;
        _EveryTime = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/Hero/View_HeroInfo";
    }
    protected override void onCreate() {     
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Attribute = HeroAttribute.gameObject.AddComponent<HeroAttribute>();
        Attribute2 = HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();
        equip0 = EquipNode0.gameObject.AddComponent<EquipNode>();
        equip1 = EquipNode1.gameObject.AddComponent<EquipNode>();
        equip2 = EquipNode2.gameObject.AddComponent<EquipNode>();
        // Slot canvases and the empty-slot images share one handler, which reads the slot from the
        // object's name.
        EventTriggerListener.Get(EquipNode0.gameObject).onClick = equipNodeClick;
        EventTriggerListener.Get(EquipNode1.gameObject).onClick = equipNodeClick;
        EventTriggerListener.Get(EquipNode2.gameObject).onClick = equipNodeClick;
        EventTriggerListener.Get(Images_bt0.gameObject).onClick = equipNodeClick;
        EventTriggerListener.Get(Images_bt1.gameObject).onClick = equipNodeClick;
        EventTriggerListener.Get(Images_bt2.gameObject).onClick = equipNodeClick;

        Button_CS.onClick.AddListener(Chushou);//出售
        Button_DRDS.onClick.AddListener(Daoshi);//导师            
        Button_TY.onClick.AddListener(Tuiyi);//退役
        Button_close.onClick.AddListener(closeView);//关闭
        Button_QXCS.onClick.AddListener(cancelSellHero);//取消出售
        Button_QXDS.onClick.AddListener(QXDSClick);//取消导师
        Button_yizhuan.onClick.AddListener(yizhuanClick);//转会点击

        // MouseEvent gives separate press and release callbacks, so the alternate attribute view
        // lasts only while a button is held.
        Button_JCSX.gameObject.AddComponent<MouseEvent>();
        Button_WZBSX.gameObject.AddComponent<MouseEvent>();
        Button_JCSX.GetComponent<MouseEvent>().DownAction = JCSXDown;
        Button_JCSX.GetComponent<MouseEvent>().UpAction = ButtonUp;
        Button_WZBSX.GetComponent<MouseEvent>().DownAction = WZBSXDown;
        Button_WZBSX.GetComponent<MouseEvent>().UpAction = ButtonUp;

        //监听
        Core.addEvent("ServerData_4003", ServerData_4003);
        // These reply listeners are added in onCreate and are not removed by closeView, unlike
        // 4009, 5001, 5002 and 8002; both the 4102 reply here and the 5002 reply added in setData
        // go to ServerData_Reset.
        Core.addEvent("ServerData_4005", ServerData_4005);
        Core.addEvent("ServerData_4101", ServerData_4101);
        Core.addEvent("ServerData_4102", ServerData_Reset);
        FrameCore.instance.addEvent("yizhuanComplete", yizhuanComplete);
        //主力复选框事件
        Toggle_zhuli.onValueChanged.AddListener(zhulichange);
    }
    protected override void onOpen() {
        // ButtonUp loads model.HeroindexVO and runs setData, which sends 4005; sendState is reset
        // after that, and then 4011 is sent with its callback.
        ButtonUp();
        sendState = 0;
        Core.addEvent("ServerData_4009", ServerData_4009);
        Core.call("4011", null, callback4011);
    }
    public override void closeView() {
        // Clearing the caches makes the next open fetch fresh 4009 data.
        WZBSXVO = JCSXVO = null;
        Core.removeEvent("ServerData_4009", ServerData_4009);
        Core.removeEvent("ServerData_5001", ServerData_5001);
        Core.removeEvent("ServerData_5002", ServerData_Reset);
        Core.removeEvent("ServerData_8002", ServerData_8002);
        base.closeView();
        // Steps 9006 and 15007 of the new-player guide advance when the view closes.
        if (model.user.NewValue == 9006) {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 15007) {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
    }

    #region 界面处理

    void callback4011() {
        // Shows allcount / count, for example "3 / 5", and shows the arrow only once allcount
        // reaches count.
        Text_jiage.text = modelyz.allcount.ToString() + " / " + modelyz.count.ToString();
        Image_canyizhuan.gameObject.SetActive(modelyz.allcount >= modelyz.count);
        sendState++;
        // ShowView runs once both opening replies have arrived; later 4005 replies or callbacks
        // run it again, because the count stays at 2 or more.
        if (sendState >= 2) {
            ShowView();
        }
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    void setData() {
        Core.addEvent("ServerData_5001", ServerData_5001);
        Core.addEvent("ServerData_5002", ServerData_Reset);
        Core.addEvent("ServerData_8002", ServerData_8002);
        if (indexVO != null) {
            // api may be null, in which case the name falls back to indexVO.Name.
            api = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", indexVO.CId) as HeroProfessionAPI;
            ChangeState();
            setEquipData();
            Text_name.text = (api != null ? api.Name : indexVO.Name) ;
            Text_sdCount.text = indexVO.Gene.ToString() + "代";
            hero.setData(indexVO, true);
            Attribute.setData(api, indexVO, false);
            // Assigning isOn raises onValueChanged when the value changes, which runs zhulichange
            // and sends 4007.
            Toggle_zhuli.isOn = indexVO.IsMain > 0;
            // The 4005 reply fills the mentor panel in ServerData_4005 and also counts toward
            // sendState.
            Core.call("4005", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() } });
        }
    }
    /// <summary>
    /// 设置装备显示数据
    /// </summary>
    void setEquipData() {

        // Every slot is reset to its empty image first, so an item that was taken off leaves no
        // stale node.
        equip0.gameObject.SetActive(false);
        equip1.gameObject.SetActive(false);
        equip2.gameObject.SetActive(false);
        Images_bt0.gameObject.SetActive(true);
        Images_bt1.gameObject.SetActive(true);
        Images_bt2.gameObject.SetActive(true);
        hero.setData(indexVO, true);
        if (indexVO.EquipmentList.Count == 0) {
            return;
        }

        for (int i = 0; i < indexVO.EquipmentList.Count; i++) {
            EquipmentVO equipment = EquipmentVO.createVO(indexVO.EquipmentList[i]);
            // The property names are built from WarehouseType minus one, so each type must match
            // one of the 0 to 2 suffixes of EquipNode and Images_bt; the matching node is then
            // shown and its empty image hidden.
            var node = ((Canvas)this.GetType().GetProperty("EquipNode" + (equipment.WarehouseType - 1)).GetValue(this, null)).GetComponent<EquipNode>();
            var button = (Image)this.GetType().GetProperty("Images_bt" + (equipment.WarehouseType - 1)).GetValue(this, null);
            node.gameObject.SetActive(true);
            button.gameObject.SetActive(false);
            node.SetData(equipment,null);
        }
    }

    /// <summary>
    /// 根据Model中的数据改变按钮状态
    /// </summary>
    void ChangeState() {
        // UpHeroList is dispatched before the buttons change, so the list redraws too.
        Core.dispatchEvent("UpHeroList");
        Button_CS.gameObject.SetActive(indexVO.Status == 0 && indexVO.Id != -1);
        Button_DRDS.gameObject.SetActive(indexVO.Status == 0 && indexVO.Id != -1);            //在正常状态下，隐藏“取消导师按钮”，显示“导师按钮”
        Button_TY.gameObject.SetActive(indexVO.Status == 0 && indexVO.Id != -1);              //在正常状态下，隐藏“取消出售按钮”，显示“退役按钮”
        Button_QXCS.gameObject.SetActive(indexVO.Status == 2 && indexVO.Id != -1);            //转会中状态下，隐藏“导师按钮”
        Button_QXDS.gameObject.SetActive(indexVO.Status == 1 && indexVO.Id != -1);            //担任导师中状态下，隐藏“出售按钮”
        // Id -1 hides every action button and keeps transfer enabled; a real hero in any non-zero
        // status has transfer disabled, so at Status 1 only cancel-mentor shows and transfer is
        // greyed.
        if (indexVO.Id != -1 && indexVO.Status > 0) {
            Unit.ButtonEnabled(Button_yizhuan, false);
        } else {
            Unit.ButtonEnabled(Button_yizhuan, true);
        }
    }

    void ServerData_4005(FrameEvent evt) {        
        Attribute2.setData(this.indexVO, model.heroMentorList, model.heroDiscipleList);
        sendState++;
        if (sendState >= 2) {
            ShowView();
        }
    }
    #endregion

    #region 控制方法
    //装备
    void equipNodeClick(GameObject go) {
        // Heroes with Status 2 cannot have their equipment changed.
        if (indexVO.Status == 2) {
            Core.Msg.addMsg("转会中的英雄不能分发装备");
            return;
        }
        // Reads the digit at index 9 of the clicked object's name, so "EquipNode0" or "Images_bt0"
        // gives type 1 and slot 2 gives type 3.
        View_EquipList.type = int.Parse(go.name.Substring(9, 1)) + 1;
        Core.openView<View_EquipList>();
        //引导
        if (model.user.NewValue == 9003) {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
    }
    /// <summary>
    /// 出售分发
    /// </summary>
    void Chushou() {
        // Alert.SellItem collects a type and a price and passes them to SellHeroHandel.
        Alert.SellItem(SellHeroHandel, "出售英雄", 1);
    }
    private void SellHeroHandel(int type, int price) {
        // ptype is sent as "0" here and in cancelSellHero.
        Core.call("5001", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() }, { "type", type.ToString() }, { "ptype", "0" }, { "price", price.ToString() } });
    }
    void ServerData_5001(FrameEvent evt) {
        // Redraws the buttons and equipment after the sell reply without changing indexVO.Status
        // locally.
        ChangeState();
        setEquipData();
    }

    /// <summary>
    /// 导师分发
    /// </summary>
    void Daoshi() {
        Alert.SellItem(DaoShiHandel, "担任导师", 2);
    }
    private void DaoShiHandel(int type, int price) {
        Core.call("4101", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() }, { "type", type.ToString() }, { "price", price.ToString() } });
    }
    void ServerData_4101(FrameEvent evt) {
        // The mentor reply sets Status 1 locally, which ChangeState turns into the cancel-mentor
        // button.
        indexVO.Status = 1;
        ChangeState();
    }
    /// <summary>
    /// 取消出售
    /// </summary>
    void cancelSellHero() {
        // Its reply, like the 4102 reply to QXDSClick, goes to ServerData_Reset.
        Core.call("5002", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() }, { "ptype", "0" } });
    }

    /// <summary>
    /// 取消导师
    /// </summary>
    void QXDSClick() {
        Core.call("4102", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() } });
    }
    /// <summary>
    /// 转会
    /// </summary>
    void yizhuanClick() {
        if (model.user.NewValue == 15003) {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        FrameCore.instance.openView<View_yizhuan>();
    }
    /// <summary>
    /// 改变主力
    /// </summary>
    /// <param name="b"></param>
    void zhulichange(bool b) {
        if (b) {
            // IsMain is set locally right after the request, without waiting for a reply.
            Core.call("4007", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() }, { "value", "1" } });
            indexVO.IsMain = 1;
        } else {
            Core.call("4007", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() }, { "value", "0" } });
            indexVO.IsMain = 0;
        }
    }
    void ServerData_Reset(FrameEvent evt) {
        // Both cancel replies return the hero to Status 0, which shows sell, mentor and retire
        // again.
        indexVO.Status = 0;
        ChangeState();
    }
    /// <summary>
    /// 完成转会时刷新数据
    /// </summary>
    /// <param name="evt"></param>
    private  void yizhuanComplete(FrameEvent evt) {
        // Redraws the hero and the transfer count; callback4011 also raises sendState and so runs
        // ShowView again.
        setData();
        callback4011();
    }
    /// <summary>
    /// 退役处理
    /// </summary>
    void Tuiyi() {
        Alert.TuiYi(TuiYiHandle);
    }
    void TuiYiHandle() {
        Core.call("4003", new Dictionary<string, string>() { { "id", indexVO.Id.ToString() } });
    }
    /// <summary>
    /// 退役回调
    /// </summary>       
    void ServerData_4003(FrameEvent evt) {
        // The view closes first, then request 1001 and UpHeroList refresh the data and the list.
        closeView();
        Core.call("1001");
        Core.dispatchEvent("UpHeroList");
    }
    void ServerData_8002(FrameEvent evt) {
        // Redraws the slots and base attributes after an equip reply and refreshes the list.
        setEquipData();
        Attribute.setData(api, indexVO, false);
        Core.dispatchEvent("UpHeroList");
    }
    #endregion

    #region 属性操作
    //基础属性
    HeroVO JCSXVO=null;
    //完整版属性
    HeroVO WZBSXVO=null;
    /// <summary>
    /// 基础属性按钮按下
    /// </summary>
    void JCSXDown() {
        // The first press fetches the basic variant with 4009 type 1; later presses reuse the
        // cached JCSXVO until closeView clears it.
        if (JCSXVO == null) {
            sxType = 1;
            Core.call("4009", new Dictionary<string, string>() { { "type",  "1"},{ "id", indexVO.Id.ToString() } });
        } else {
            indexVO = JCSXVO;
            setData();
            Attribute.setOtherState(true);
        }
    }
    /// <summary>
    /// 完整版属性按钮按下
    /// </summary>
    void WZBSXDown() {
        // Works like JCSXDown, with type 2 and the WZBSXVO cache.
        if (WZBSXVO == null) {
            sxType = 2;
            Core.call("4009", new Dictionary<string, string>() { { "type", "2" }, { "id", indexVO.Id.ToString() } });
        } else {
            indexVO = WZBSXVO;
            setData();
            Attribute.setOtherState(true);
        }
    }
    void ButtonUp() {
        // Release restores the model hero and turns off the alternate attribute state.
        indexVO = model.HeroindexVO;
        setData();
        Attribute.setOtherState(false);
    }
    void ServerData_4009(FrameEvent evt) {
        // The reply JSON becomes a new HeroVO that is drawn at once and stored in the cache chosen
        // by sxType, so any value other than 1 goes to WZBSXVO.
        var vo = HeroVO.createVO(evt.data as LitJson.JsonData);
        indexVO = vo;
        if (sxType == 1) {
            JCSXVO = vo;
        } else {
            WZBSXVO = vo;
        }
        
        setData();
        Attribute.setOtherState(true);
    }
    #endregion
}
