/*
 * Popup for the yizhuan operation on the hero held in ModelData.HeroindexVO. Opening requests
 * "4011" to refresh the stone counts, and the button sends "4010" with the hero id. The 4010 reply
 * copies the new colors into the hero and starts YizhuanEffect. When the effect ends it calls
 * showResult, which fills a result row and scrolls NodeList to it. Once the scroll finishes,
 * backImageShan pulses that row's background. advanceTime drives the effect, the pulse, and a lock
 * that blocks closing and clicking for 3500 time units after each result.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class View_yizhuan : ViewBase
{

    /// <summary>
    /// The background image of the row last filled, which the glow is applied to once the scroll
    /// ends.
    /// </summary>
    Image effectback = null;
    HeroGroup hero;
    HeroVO indexVO;
    Tween tween;
    /// <summary>
    /// True from a click until the 4010 reply, so only one request is in flight at a time.
    /// </summary>
    bool playing = false;

    ViewYizhuanNode node1;
    ViewYizhuanNode node2;

    public Model_YiZhuan model = FrameCore.instance.Model.getModel<Model_YiZhuan>();
    public ModelData _data = FrameCore.instance.Model.getModel<ModelData>();

    /// <summary>
    /// Chooses the row the next result fills. A value of 1 fills node1 and scrolls to y 140. Any
    /// higher value fills node2 and scrolls to y 280.
    /// </summary>
    int yizhuantype = 1;
    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_3;
        _keepOut = false;
        _waitSend = true;
        _EveryTime = true;
        uiPath = "UIRes/Hero/View_yizhuan";
    }

    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();


        Core.addEvent("ServerData_4010", ServerData_4010);
        Core.addEvent("ServerData_4011", ServerData_4011);
        Button_close.onClick.AddListener(closeyizhuan);
        Button_yizhuan.onClick.AddListener(yizhuanClick);
        
        node1 = Canvas_d2.gameObject.AddComponent<ViewYizhuanNode>();
        node2 = Canvas_d3.gameObject.AddComponent<ViewYizhuanNode>();

        // The effect calls showResult when it finishes. It also drives the same HeroGroup that
        // shows the hero.
        effect = Canvas_Effect.gameObject.AddComponent<YizhuanEffect>();
        effect.action = showResult;
        effect.hero = hero;

        faguang = new backImageShan();
    }

    /// <summary>
    /// Resets the state and pauses any leftover scroll tween, so a reopened view starts again at
    /// the first row.
    /// </summary>
    protected override void onOpen()
    {
        playing = false;
        yizhuantype = 1;
        if (tween != null)
        {
            tween.Pause();
        }

        indexVO = FrameCore.instance.Model.getModel<ModelData>().HeroindexVO;
        hero.setData(indexVO, false);
        // The effect keeps a reference to indexVO, so colors written to it later are shown when
        // the effect redraws.
        effect.setHeroColor(indexVO);

        // An Id of -1 shows the second description text instead of the first.
        if (indexVO.Id == -1)
        {
            Text_miaosu1.gameObject.SetActive(false);
            Text_miaosu2.gameObject.SetActive(true);
        }
        else
        {
            Text_miaosu1.gameObject.SetActive(true);
            Text_miaosu2.gameObject.SetActive(false);
        }
        NodeList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        Core.call("4011", null, null, null);
        

    }

    /// <summary>
    /// Counts down by the time passed to advanceTime. It is set to 3500 on each result, and while
    /// it is positive, close and click are ignored.
    /// </summary>
    int locktime;
    public override void advanceTime(int time)
    {
        locktime -= time;
        effect.advanceTime(time);
        faguang.advanceTime(time);
    }

    /// <summary>
    /// Decrements model.time. ServerData_4011 also calls it on each count refresh.
    /// </summary>
    public override void timeRun()
    {
        model.time--;
    }

    public Canvas Canvas_hero { get; set; }
    public Text Text_title { get; set; }
    public Text Text_title1 { get; set; }
    public Canvas NodeList { get; set; }
    public Canvas Canvas_d1 { get; set; }
    public Canvas Canvas_d2 { get; set; }
    public Canvas Canvas_d3 { get; set; }
    public Image Image_daojishi { get; set; }
    public Text Text_daojishi { get; set; }
    public Text Text_jiage { get; set; }
    public Button Button_yizhuan { get; set; }
    public Button Button_close { get; set; }
    public Canvas Canvas_Effect { get; set; }
    public Text Text_miaosu1 { get; set; }
    public Text Text_miaosu2 { get; set; }




    /// <summary>
    /// Refreshes the counts and then writes the new colors into indexVO before the effect starts.
    /// The effect's redraw reads that same object, so the new colors appear after the dots fade.
    /// </summary>
    void ServerData_4010(FrameEvent evt)
    {

        playing = false;
        locktime = 3500;
        ServerData_4011(null);

        indexVO.Color1 = model.a1;
        indexVO.Color2 = model.a2;
        indexVO.Color3 = model.a3;
        indexVO.Color4 = model.a4;

        FrameCore.instance.dispatchEvent("yizhuanComplete", null);

        effect.playYizhuan();


        // New-player step 15004 is advanced by this result.
        if (_data.user.NewValue == 15004)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    }

    YizhuanEffect effect;

    /// <summary>
    /// Runs as the effect's completion callback. The first result fills node1; every later result
    /// fills node2 and scrolls further down.
    /// </summary>
    void showResult()
    {
        Vector2 pos = new Vector2(0, 140);
        if (yizhuantype == 1)
        {
            node1.setChangeData(model);
            effectback = node1.Image_d2back;
        }
        else
        {
            node2.setChangeData(model);
            pos.y = 280;
            effectback = node2.Image_d2back;
        }

        yizhuantype++;
        
        // Scrolls NodeList to the target over one second, then starts the background glow.
        tween = DOTween.To(() => { return NodeList.GetComponent<RectTransform>().anchoredPosition; },
            (Vector2 p) => { NodeList.GetComponent<RectTransform>().anchoredPosition = p; }, pos, 1f);

        tween.onComplete = backImageEffect;
    }

    backImageShan faguang;

    void backImageEffect()
    {
        faguang.showFaguang(effectback);
    }




    void ServerData_4011(FrameEvent evt = null)
    {
        timeRun();
        // Shows "allcount / count", for example "5 / 2" when 5 stones are held and 2 are needed.
        Text_jiage.text = model.allcount.ToString() + " / " + model.count.ToString();
        ShowView();
    }

    void closeyizhuan()
    {
        if (locktime > 0) { return; }
        closeView();
    }

    void yizhuanClick()
    {
        if (locktime > 0) { return; }
        // Blocks the request when the required count is greater than the count held, and shows a
        // message.
        if (model.count > model.allcount)
        {
            Core.Msg.addMsg("异转之石不足");
            return;
        }
        if (playing) { return; }
        playing = true;

        // On a repeat click, snaps back to the first row and shows the previous result in node1.
        // The model still holds that result until the reply arrives, and the new one then goes
        // into node2.
        if (yizhuantype > 1)
        {
            NodeList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 140);
            node1.setChangeData(model);
        }
        Core.call("4010", new Dictionary<string, string> { { "id", indexVO.Id.ToString() } }, null, null);

    }

    protected override void onClose()
    {
        // New-player step 15006 is advanced when the popup closes.
        if (_data.user.NewValue == 15006)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }

    }

}
