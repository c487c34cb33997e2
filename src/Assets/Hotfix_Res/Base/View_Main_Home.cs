/*
 * Drives the home page: a gold counter that rolls toward the wallet value, a row of six dungeon
 * event slots, an event timer bar, and buttons that open other views. onOpen resets state and
 * requests "9002", "9001" and "1002". Each of the three responses sets one bit of sendState, and
 * the loading canvas is removed once all three have arrived. timeRun requests gold every fifth
 * tick and refreshes the timer bar. Each frame, Update animates the gold number, the timer bar
 * highlight pulse and the gold bar width, and sets the new-mail and new-layer markers.
 */
using System;
using System.Collections.Generic;
using LitJson;
using wage;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//--------------------------
//View_Main_Home
//--------------------------
public class View_Main_Home : MonoBehaviour
{
    public Image Image_back { get; set; }

    public Button Button_gold { get; set; }
    public Button Button_friend { get; set; }
    public Button Button_Warehouse { get; set; }
    public Button Button_smith { get; set; }
    public Image Image_NewMail { get; set; }
    public Button Button_MesCenter { get; set; }
    public Canvas DungeonEventGroup { get; set; }
    public Button Button_MaoXian { get; set; }
    public Text Text_Gold { get; set; }
    public Image Image_GoldBar { get; set; }
    public Image Image_Exchange { get; set; }

    public Text Text_BeginMaoXian { get; set; }
    public Image Image_weimaoxian { get; set; }
    public Canvas Canvas_mxz { get; set; }
    public Text Text_AreaName { get; set; }
    public Button Button_keji { get; set; }

    public Image Image_timebar { get; set; }
    public Image Image_timebarEffect { get; set; }
    public Text Text_time { get; set; }
    public Image Image_NewLayer { get; set; }
    public Canvas Canvas_LastNode { get; set; }
    public Canvas loading { get; set; }

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    /// <summary>
    /// Brightness passed to the timer bar effect material; it swings between about 1 and 3 while
    /// jdtstate is nonzero and is reset to 1 in onOpen.
    /// </summary>
    private float liangdu = 1f;
    /// <summary>
    /// timeRun sends a gold request when timeseconds is a multiple of this value.
    /// </summary>
    private int timegap = 5;
    private int timeseconds = 0;

    /// <summary>
    /// The bits are OR-ed in by each response, so arrival order does not matter; 7 means all three
    /// have arrived.
    /// </summary>
    private int sendState = 0;      //发包状态0.未开始 1.9001 2.9002 4.1002

    private bool isFirst = true;
    private MazeJinDu jindu;
    private bool isShow = false;

    private List<DungeonEventNode> nodeList;
    private List<DungeonEventNode> nodePool;

    /// <summary>
    /// 0 idle, 1 brightening, 2 dimming; each return from 2 to 1 counts one pulse in jdtcount.
    /// </summary>
    private int jdtstate = 0;   //进度条状态
    private int jdtcount = 0;   //进度条特效次数

    private void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
        Button_gold.onClick.AddListener(goldbtnClick);
        Button_friend.onClick.AddListener(friendClick);
        Button_Warehouse.onClick.AddListener(WarehouseClick);
        Button_smith.onClick.AddListener(smithClick);
        Button_MesCenter.onClick.AddListener(MsgClick);
        Button_MaoXian.onClick.AddListener(maoxianClick);
        Button_keji.onClick.AddListener(kejiClick);
        Image_timebarEffect.gameObject.SetActive(false);
        nodeList = new List<DungeonEventNode>();
        nodePool = new List<DungeonEventNode>();

        // Registered once here and not removed in onClose, so gold and event responses are still
        // handled while the page is closed; only the "9001" handler is added and removed with
        // opening and closing.
        FrameCore.instance.addEvent("ServerData_1002", callback1002);
        FrameCore.instance.addEvent("ServerData_1003", callback1003);
        FrameCore.instance.addEvent("ServerData_9002", callback9002);
        FrameCore.instance.addEvent("ServerData_9007", callback9007);

        setCurrentGold();

        Image_weimaoxian.gameObject.SetActive(false);
        Canvas_mxz.gameObject.SetActive(false);
        Image_Exchange.gameObject.SetActive(false);
        // playEnd hides the exchange banner when the animation event fires.
        Image_Exchange.GetComponent<AnimationEvent>().action = playEnd;
        jindu = Canvas_LastNode.gameObject.AddComponent<MazeJinDu>();
    }


    public void onOpen()
    {
        liangdu = 1;
        isShow = true;
        timeseconds = 0;
        callUpdateGold();
        // Cleared before the requests go out, so bits from an earlier opening do not count toward
        // 7.
        sendState = 0;
        FrameCore.instance.addEvent("ServerData_9001", callback9001);
        FrameCore.instance.call("9002");
        FrameCore.instance.call("9001");
    }

    public void onClose()
    {
        isShow = false;
        isFirst = false;
        FrameCore.instance.removeEvent("ServerData_9001", callback9001);
    }

    void goldbtnClick()
    {
        FrameCore.instance.call("1003");
    }

    public void timeRun()
    {
        timeseconds++;
        // With timegap 5, gold is requested on ticks 5, 10, 15 and so on after each onOpen.
        if (timeseconds % timegap == 0)
        {
            callUpdateGold();
        }
        setNodeTime();
    }

    void callUpdateGold()
    {
        FrameCore.instance.call("1002");
    }

    void callback1002(FrameEvent evt)
    {
        sendState = sendState | 4;
        if (loading != null && sendState == 7)
        {
            Destroy(loading.gameObject);
        }

        // A zero target (as on first load) or a closed page snaps both values to the wallet with
        // no animation; otherwise the wallet minus the number now on screen goes to the effect,
        // whose AddHomeGold callback adds amounts to the target.
        if (targetValue == 0 || !isShow)
        {
            shownValue = targetValue = model.user.Wallet;
        }
        else
        {
            //播放钱袋增加效果
            var addGold = model.user.Wallet - int.Parse(Text_Gold.text);
            EffectManager.getInstance().CreateEffect<MoveType1>(addGold, 10, 3, 172, -58, 130, -172, 500, 500, true, true, AddHomeGold, transform, "UIRes/Effect/HomeGold");
        }
    }
    void AddHomeGold(int value)
    {
        // Clamped at 0, so a negative amount cannot push the target below zero.
        this.targetValue = Math.Max(0, this.targetValue + value);
    }

    void callback1003(FrameEvent evt)
    {
        // A small nonzero target makes Update roll the shown number down toward 0 and keeps the
        // next "1002" response on the animated branch of callback1002, because targetValue is no
        // longer 0.
        this.targetValue = 0.001f;
        if (model.user.NewValue == 12001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }

    void setCurrentGold()
    {
        Text_Gold.text = model.user.Wallet.ToString();
    }

    void friendClick()
    {
        FrameCore.instance.openView<View_Friend>();
    }

    void WarehouseClick()
    {
        FrameCore.instance.openView<View_Warehouse>();
    }

    void smithClick()
    {
        FrameCore.instance.openView<View_SMithHome>();
        if (model.user.NewValue == 8001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }


    void MsgClick()
    {
        FrameCore.instance.openView<View_MsgCenter>();
    }

    void maoxianClick()
    {
        if (model.user.NewValue == 1002) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 11001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        FrameCore.instance.openView<View_Maze>();
    }

    void kejiClick()
    {
        if (model.user.NewValue == 13001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 1300401) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 1300701) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        FrameCore.instance.openView<View_Tech>();
    }


    void callback9001(FrameEvent evt)
    {
        sendState = sendState | 1;
        if (loading != null && sendState == 7)
        {
            Destroy(loading.gameObject);
        }
    }
    void callback9002(FrameEvent evt)
    {
        var evtlist = new List<VO>();
        // There are always six entries, real events first and then nulls for empty slots; with 4
        // events, slots 4 and 5 get null.
        for (int i = 0; i < 6; i++)
        {
            if (model.advenEventList.Count > i)
            {
                evtlist.Add(model.advenEventList[i]);
            }
            else
            {
                evtlist.Add(null);
            }
        }
        Unit.setGridListData<DungeonEventNode>(evtlist, nodeList, nodePool, "UIRes/Dungeon/DungeonEventNode", DungeonEventGroup.transform, 5, 50, eventNodeClick,true);
        for (int i = 0; i < nodeList.Count; i++)
        {
            var _n = nodeList[i];
            // Nodes sit 56 units apart (i*55+i); after an exchange they start 200 lower and tween
            // up over 0.2 s plus a random multiple of 0.04 s, so they arrive staggered.
            var _v = new Vector3(i * 55 + i, _9002.isExchange ? -200 : 0, 0);
            _n.GetComponent<RectTransform>().localPosition = _v;
            if (_9002.isExchange)
            {
                DOTween.To(() => _n.GetComponent<RectTransform>().localPosition, v => _n.GetComponent<RectTransform>().localPosition = v, new Vector3(_v.x, 0, 0), 0.2f + RandomHelper.GetRandomInt(0, 10) * 0.04f);
            }
            if (model.advenEventList.Count > i)
            {
                // Any new event starts the timer bar highlight pulse that Update plays.
                if (model.advenEventList[i].IsNew == 1)
                {
                    jdtstate = 1;
                    Image_timebarEffect.gameObject.SetActive(true);
                }
            }
        }
        // Cleared so that only the first "9002" response after an exchange animates the slots.
        _9002.isExchange = false;
        setAreaName();
        setNodeTime();
        sendState = sendState | 2;
        if (loading != null && sendState == 7)
        {
            Destroy(loading.gameObject);
        }
    }

    void eventNodeClick(VO vo)
    {
        model.advenVO = vo as AdvenEventVO;

        // CId values not listed here open no view; the NewValue checks below run either way.
        switch (model.advenVO.CId)
        {
            case 100001:
            case 100011:
            case 100012:
            case 100013:
                FrameCore.instance.openView<DungeonEvent_ShangRen>();
                break;
            case 100002:
            case 100007:
                FrameCore.instance.openView<View_Formmation>();
                break;
            case 100004:
            case 100014:
            case 100015:
                FrameCore.instance.openView<DungeonEvent_KuangShiDui>();
                break;
            case 100005:
                FrameCore.instance.openView<DungeonEvent_MoShengRen>();
                break;
            case 100006:
                FrameCore.instance.openView<DungeonEvent_MaoXianZhe>();
                break;
            case 100003:
            case 100008:
            case 100009:
            case 100010:
            case 100016:
                FrameCore.instance.openView<DungeonEvent_BaoXiang>();
                break;
        }

        // When model.user.NewValue is one of these values, View_NewPlayer.ClickTarget is
        // dispatched.
        if (model.user.NewValue == 2003) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 3001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 6001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 7001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 10001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 14001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 16001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 17001) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }

    void callback()
    {
        FrameCore.instance.openView<View_Battle>();
    }

    void setAreaName()
    {
        var vo = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.user.AdvenId) as MazeAPI;
        // A missing config entry or an AdvenId of 0 shows Image_weimaoxian and hides the area name
        // group.
        if (vo == null || model.user.AdvenId == 0)
        {
            Image_weimaoxian.gameObject.SetActive(true);
            Canvas_mxz.gameObject.SetActive(false);
        }
        else
        {
            Text_AreaName.text = vo.Name;
            Image_weimaoxian.gameObject.SetActive(false);
            Canvas_mxz.gameObject.SetActive(true);
        }
    }

    void callback9007(FrameEvent evt)
    {
        var vo = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.user.AdvenId) as MazeAPI;
        // Shows Image_Exchange with the area name plus a fixed suffix; playEnd hides it again.
        Text_BeginMaoXian.text = vo.Name + "冒险开始";
        Image_Exchange.gameObject.SetActive(true);
    }

    void playEnd(int t)
    {
        Image_Exchange.gameObject.SetActive(false);
    }

    /// <summary>
    /// shownValue is the number drawn on screen and targetValue the value it moves toward; Update
    /// closes the gap each frame.
    /// </summary>
    private float shownValue;
    private float targetValue;

    void Update()
    {
        //金币动态显示滚动
        if (shownValue != targetValue)
        {
            // Each frame covers a quarter of the remaining gap: going from 0 toward 100 it shows
            // 25, 43.75, 57.8 and so on, until it is within 0.1 and snaps.
            shownValue = Mathf.Lerp(shownValue, targetValue, 0.25f);
        }
        if (Mathf.Abs(shownValue - targetValue) <= 0.1f)
        {
            shownValue = targetValue;
        }
        Text_Gold.text = ((int)shownValue).ToString();

        //检查冒险区名是否初始化失败
        if (Text_AreaName.text == string.Empty)
        {
            setAreaName();
        }

        //设置进度条特效动画
        if (jdtstate == 1)
        {
            // Adding 0.2 per frame from 1, the value climbs past 3 and then falls back below 1;
            // after the third such cycle the effect is hidden and both counters are reset.
            liangdu += 0.2f;
            Image_timebarEffect.material.SetFloat("_Bright", liangdu);
            if (liangdu > 3)
            {
                jdtstate = 2;
            }
        }
        else if (jdtstate == 2)
        {
            liangdu -= 0.2f;
            Image_timebarEffect.material.SetFloat("_Bright", liangdu);
            if (liangdu < 1)
            {
                jdtstate = 1;
                jdtcount++;
            }
            if (jdtcount > 2)
            {
                Image_timebarEffect.gameObject.SetActive(false);
                jdtstate = 0;
                jdtcount = 0;
            }
        }

        Image_NewMail.gameObject.SetActive(model.NewMail);
        // Bar width is 67 times the displayed gold's share of the capacity limit, capped at 67; a
        // Capacity*GoldMax of 2.5 truncates to 2, giving a limit of 2000, so 1000 gold gives a
        // width of 33.5.
        Image_GoldBar.GetComponent<RectTransform>().sizeDelta = new Vector2(67 * Math.Min(1f, (float)int.Parse(Text_Gold.text) / ((int)(model.user.Capacity * Common.GoldMax) * 1000)), 4);
        jindu.advanceTime();

        // The new-layer marker shows while any entry of advenList has IsNew equal to 1.
        Image_NewLayer.gameObject.SetActive(model.advenList.Find(i => i.IsNew == 1) != null);
    }
    void setNodeTime()
    {
        // -1 draws a full bar with a fixed text.
        if (model.eventTime == -1)
        {
            Image_timebar.rectTransform.sizeDelta = new Vector2(123, 8);
            Image_timebar.rectTransform.anchoredPosition = new Vector2(3, -16);
            Text_time.text = "事件已满";
        }
        else
        {
            Text_time.text = TimeFormat.toMS(model.eventTime);
            // The bar shrinks with the remaining time: width 123*(1 - eventTime/maxEventTime).
            Image_timebar.rectTransform.sizeDelta = new Vector2(123 * (1 - model.eventTime / model.maxEventTime), 8);
            Image_timebar.rectTransform.anchoredPosition = new Vector2(3, -16);
            if (model.eventTime == 0)
            {
                // Set to -2 so "9002" is requested once when the timer reaches 0, and not again on
                // later ticks while the value stays -2.
                model.eventTime = -2;
                FrameCore.instance.call("9002");
            }
        }

    }
}
