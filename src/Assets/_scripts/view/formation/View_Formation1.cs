/*
 * Edits and saves the player's hero formation. On open it requests the saved layout with call
 * "9009", and ServerData_9009 fills HeroList and HeroPoint (hero Id to slot) from the reply. Each
 * edit handler changes those two collections and then calls setFormatData, which redraws the
 * slots, links, bonus panel and head info in a fixed order. Handlers that move heroes collect the
 * affected Ids in tiaolist and play the animation afterwards with playTiao. Closing sends
 * HeroPoint with call "9010"; that call's callback sets isSave and closes again, so the second
 * closeView does not save a second time.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using wage;
///布阵
public class View_Formation1 : ViewBase
{
    private AreaInfo areaInfo;
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Fromation_Fromat fromat;
    private Fromation_Heroback heroBack;
    private Fromation_HeroLine heroLine;
    private Fromation_AddProperty addProperty;
    private List<VO> HeroList;
    /// <summary>
    /// Maps hero Id to a 1-based slot number; PointLine adds one to its 0-based slot indices before
    /// looking them up here.
    /// </summary>
    private Dictionary<int, int> HeroPoint;
    /// <summary>
    /// One entry for each of the 17 links PointLine checks: the shared colour value when a link is
    /// formed, or 0 when it is not.
    /// </summary>
    private List<int> linedatalist = new List<int>();
    /// <summary>
    /// Number of formed links, rebuilt by setFromatLine and read by setAddProperty.
    /// </summary>
    private int LineCount;
    /// <summary>
    /// Read from "RoleGrid" in the reply; heroBack receives this value times three as its slot
    /// count.
    /// </summary>
    private int HeroOpenGrid;

    private Dictionary<int, int> LastPoint;
    private List<VO> LastList;
    private bool isSave;
    /// <summary>
    /// Slot picked by AddHeroFromat and used later when SelectHeroToFromat places the chosen hero.
    /// </summary>
    private int point;
    /// <summary>
    /// Hero Ids queued for playHeroTiao, kept free of duplicates by addTiaoHero.
    /// </summary>
    private List<int> tiaolist = new List<int>();

    public Image Image_back { get; set; }

    public Image Image_delete { get; set; }

    public Canvas Canvas_head { get; set; }

    public Canvas Canvas_Nodeback { get; set; }

    public Canvas Canvas_NodeList { get; set; }

    public Canvas Canvas_NodeLine { get; set; }

    public Canvas Canvas_jiacheng { get; set; }

    public Button Button_buzhi { get; set; }

    public Button Button_zhandou { get; set; }

    public Button Button_close { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/formation/View_Formation1";
    }

    protected override void onCreate()
    {
        areaInfo = Canvas_head.gameObject.AddComponent<AreaInfo>();
        fromat = Canvas_NodeList.gameObject.AddComponent<Fromation_Fromat>();
        heroBack = Canvas_Nodeback.gameObject.AddComponent<Fromation_Heroback>();
        heroLine = Canvas_NodeLine.gameObject.AddComponent<Fromation_HeroLine>();
        addProperty = Canvas_jiacheng.gameObject.AddComponent<Fromation_AddProperty>();

        Button_close.onClick.AddListener(closeView);
        Button_buzhi.onClick.AddListener(resetHeroList);
        Button_zhandou.onClick.AddListener(() => saveClick(true));

        // Starts the background in mode 1 with no placed heroes, before any server data has
        // arrived.
        heroBack.setYinzi(1, new Dictionary<int, int>());
    }

    protected override void onOpen()
    {
        // Reset on every open so that closing saves the layout again.
        isSave = false;
        FormatData();
        addEvent();
        // The handlers are registered just above, so the reply to this request reaches
        // ServerData_9009.
        Core.call("9009", null, null, null);
    }

    protected override void onClose()
    {
        removeEvent();
    }

    private void FormatData()
    {
        linedatalist.Clear();
        // Seventeen zeros, one for each PointLine call in setFromatLine.
        for (var i = 0; i < 17; i++)
        {
            linedatalist.Add(0);
        }

        LastList = null;
        LastPoint = null;
        HeroList = new List<VO>();
        HeroPoint = new Dictionary<int, int>();
    }

    private void addEvent()
    {
        Core.addEvent("ServerData_9009", ServerData_9009);
        Core.addEvent("AddHeroFromat", AddHeroFromat);
        Core.addEvent("SelectHeroToFromat", SelectHeroToFromat);
        Core.addEvent("SelectHeroDelete", SelectHeroDelete);
        Core.addEvent("DeleteHero", DeleteHero);
        Core.addEvent("Changepoint", Changepoint);
        Core.addEvent("SwapHeroPoint", SwapHeroPoint);
        Core.addEvent("gotoOldPoint", gotoOldPoint);
        Core.addEvent("OnBeginDragHero", OnBeginDragHero);
        Core.addEvent("OnEndDragHero", OnEndDragHero);
    }

    private void removeEvent()
    {
        Core.removeEvent("ServerData_9009", ServerData_9009);
        Core.removeEvent("AddHeroFromat", AddHeroFromat);
        Core.removeEvent("SelectHeroToFromat", SelectHeroToFromat);
        Core.removeEvent("SelectHeroDelete", SelectHeroDelete);
        Core.removeEvent("DeleteHero", DeleteHero);
        Core.removeEvent("Changepoint", Changepoint);
        Core.removeEvent("SwapHeroPoint", SwapHeroPoint);
        Core.removeEvent("gotoOldPoint", gotoOldPoint);
        Core.removeEvent("OnBeginDragHero", OnBeginDragHero);
        Core.removeEvent("OnEndDragHero", OnEndDragHero);
    }

    private void ServerData_9009(FrameEvent evt)
    {
        LastList = new List<VO>();
        LastPoint = new Dictionary<int, int>();
        var data = evt.data as JsonData;
        HeroOpenGrid = int.Parse(data["RoleGrid"].ToString());
        System.Collections.IDictionary list = data["List"];
        // Each key is a slot number in string form. A hero Id that appears twice would make
        // Dictionary.Add throw.
        foreach (var key in list.Keys)
        {
            var herovo = HeroVO.createVO(list[key] as JsonData, null);
            LastList.Add(herovo);
            var point = int.Parse(key.ToString());
            LastPoint.Add(herovo.Id, point);
        }

        // HeroList and HeroPoint become the same instances as LastList and LastPoint, so later
        // edits change both pairs until resetHeroList replaces them.
        HeroList = LastList;
        HeroPoint = LastPoint;
        setFormatData();
    }

    private void setFormatData(bool tween = false)
    {
        // The order matters: setFromatLine sets LineCount before setAddProperty reads it, and
        // setHeadData reads addProperty.getValues only after that update.
        heroBack.setCount(HeroOpenGrid * 3);
        heroBack.setYinzi(2, HeroPoint);
        fromat.setData(2, HeroOpenGrid, HeroList, HeroPoint, tween);
        setFromatLine(tween);
        setAddProperty(tween);
        setHeadData();
    }

    private void setFromatLine(bool tween)
    {
        // Links 1 to 8 join neighbouring slots within groups of three (0 and 1, 1 and 2, 3 and 4,
        // and so on), comparing Color2 with Color4. Links 9 to 17 join a slot to the slot three
        // further on, comparing Color3 with Color1. For example, link 9 joins slots 1 and 4 in
        // 1-based terms.
        LineCount = 0;
        LineCount += PointLine(1, 0, 2, 1, 4);
        LineCount += PointLine(2, 3, 2, 4, 4);
        LineCount += PointLine(3, 6, 2, 7, 4);
        LineCount += PointLine(4, 9, 2, 10, 4);
        LineCount += PointLine(5, 1, 2, 2, 4);
        LineCount += PointLine(6, 4, 2, 5, 4);
        LineCount += PointLine(7, 7, 2, 8, 4);
        LineCount += PointLine(8, 10, 2, 11, 4);
        LineCount += PointLine(9, 0, 3, 3, 1);
        LineCount += PointLine(10, 1, 3, 4, 1);
        LineCount += PointLine(11, 2, 3, 5, 1);
        LineCount += PointLine(12, 3, 3, 6, 1);
        LineCount += PointLine(13, 4, 3, 7, 1);
        LineCount += PointLine(14, 5, 3, 8, 1);
        LineCount += PointLine(15, 6, 3, 9, 1);
        LineCount += PointLine(16, 7, 3, 10, 1);
        LineCount += PointLine(17, 8, 3, 11, 1);
        heroLine.setLineData(linedatalist, tween);
        // Tutorial steps move on once enough links are formed: one link at step 15009, two at step
        // 20006.
        if (model.user.NewValue == 15009 && LineCount > 0)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);

        if (model.user.NewValue == 20006 && LineCount > 1)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
    }

    private int PointLine(int line, int p1, int arrow1, int p2, int arrow2)
    {
        // Turns 0-based indices into the 1-based slots stored in HeroPoint.
        p1++;
        p2++;
        // A link with an empty end is cleared and does not count.
        if (!HeroPoint.ContainsValue(p1) || !HeroPoint.ContainsValue(p2))
        {
            linedatalist[line - 1] = 0;
            return 0;
        }


        // If two heroes share a slot, the first match wins.
        var id1 = HeroPoint.Where(i => i.Value == p1).First().Key;
        var id2 = HeroPoint.Where(i => i.Value == p2).First().Key;

        var hero1 = HeroList.Find(delegate (VO i)
        {
            return i.getIntV("Id") == id1;
        }) as HeroVO;
        var hero2 = HeroList.Find(delegate (VO i)
        {
            return i.getIntV("Id") == id2;
        }) as HeroVO;

        // Uses reflection to read the property named "Color" plus the arrow number; arrow 2 reads
        // Color2. The value must be castable to int.
        var color1 = (int) hero1.GetType().GetProperty("Color" + arrow1).GetValue(hero1, null);
        var color2 = (int) hero2.GetType().GetProperty("Color" + arrow2).GetValue(hero2, null);
        if (color1 == color2)
        {
            // Only a link that is new, or whose colour changed, queues both heroes for animation;
            // a link that was already formed in the same colour does not.
            if (linedatalist[line - 1] != color1)
            {
                addTiaoHero(id1);
                addTiaoHero(id2);
            }

            linedatalist[line - 1] = color1;
        }
        else
        {
            linedatalist[line - 1] = 0;
        }

        // Each formed link adds 1 to LineCount.
        return color1 == color2 ? 1 : 0;
    }

    private void setAddProperty(bool tween = false)
    {
        addProperty.setLineCount(LineCount, tween);
    }

    private void setHeadData()
    {
        areaInfo.setData(null, 2, HeroList, addProperty.getValues());
    }

    private void saveClick(bool isClick)
    {
        // With an empty formation nothing is sent. The message appears only on a button press; a
        // save triggered by closing stays silent.
        if (HeroList.Count == 0)
        {
            if (isClick) Core.Msg.addMsg("选择好勇者再来吧");
            return;
        }

        // Sends the Id-to-slot map as JSON.
        var data = Json.Serialize(HeroPoint);
        Core.call("9010", new Dictionary<string, string>()
        {
            {"data", data}
        }, callback, null);
    }

    private void callback()
    {
        if (model.user.NewValue == 5007) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        if (model.user.NewValue == 15010) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        if (model.user.NewValue == 20008) FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        FrameCore.instance.Msg.addMsg("保存完成!");
        isSave = true;
        closeView();
    }

    public override void closeView()
    {
        // If the formation is empty, saveClick returns without sending, and the view closes
        // unsaved. Otherwise the save callback calls closeView again with isSave true.
        if (!isSave) saveClick(false);
        heroLine.ResetEffect();
        fromat.ResetEffect();
        base.closeView();
    }

    private void AddHeroFromat(FrameEvent evt)
    {
        // Adding a hero is blocked during tutorial step 15009.
        if (model.user.NewValue == 15009) return;
        point = int.Parse(evt.data.ToString());
        Core.openView<View_FromatHeroList>();
        Core.View.getView<View_FromatHeroList>().setFromatList(HeroList);
    }

    private void SelectHeroToFromat(FrameEvent evt)
    {
        tiaolist.Clear();
        HeroList.Add(model.HeroindexVO);
        // Add throws if this hero Id is already in the formation.
        HeroPoint.Add(model.HeroindexVO.Id, point);
        addTiaoHero(model.HeroindexVO.Id);
        setFormatData(true);
        playTiao();
    }

    private void SelectHeroDelete(FrameEvent evt)
    {
        HeroList.Remove(HeroList.Find(delegate (VO i)
        {
            return i.getIntV("Id") == model.HeroindexVO.Id;
        }));
        HeroPoint.Remove(model.HeroindexVO.Id);
        setFormatData(true);
    }

    private void DeleteHero(FrameEvent evt)
    {
        var _id = int.Parse(evt.data.ToString());
        HeroList.Remove(HeroList.Find(delegate (VO i)
        {
            return i.getIntV("Id") == _id;
        }));
        HeroPoint.Remove(_id);
        setFormatData(true);
    }

    private void Changepoint(FrameEvent evt)
    {
        tiaolist.Clear();
        var data = evt.data as Dictionary<int, int>;
        var heroid = 0;
        // Ids not in the formation are skipped. When several keys match, heroid keeps the last
        // one, and only that hero is animated.
        foreach (var item in data)
        {
            if (HeroPoint.ContainsKey(item.Key))
            {
                heroid = item.Key;
                HeroPoint[item.Key] = item.Value;
            }
        }

        // heroid stays 0 when nothing matched, so this check prevents queuing an Id that is not
        // placed.
        if (HeroPoint.ContainsKey(heroid)) addTiaoHero(heroid);
        setFormatData(true);
        playTiao();
    }

    private void SwapHeroPoint(FrameEvent evt)
    {
        tiaolist.Clear();
        var heroIds = evt.data as List<int>;
        // Expects exactly two placed hero Ids; an Id that is not placed throws
        // KeyNotFoundException.
        var point1 = HeroPoint[heroIds[0]];
        var point2 = HeroPoint[heroIds[1]];
        HeroPoint[heroIds[0]] = point2;
        HeroPoint[heroIds[1]] = point1;
        addTiaoHero(heroIds[0]);
        addTiaoHero(heroIds[1]);
        setFormatData(true);
        playTiao();
    }

    private void gotoOldPoint(FrameEvent evt)
    {
        // Only replays the animation for the hero; HeroPoint is left unchanged.
        tiaolist.Clear();
        var hid = int.Parse(evt.data.ToString());
        addTiaoHero(hid);
        playTiao();
    }

    private void OnBeginDragHero(FrameEvent evt = null)
    {
        Image_delete.sprite = Assets.getSprite("Assets/Resources/UIRes/formation/bg_button4.png");
    }

    private void OnEndDragHero(FrameEvent evt = null)
    {
        Image_delete.sprite = Assets.getSprite("Assets/Resources/UIRes/formation/bg_button2.png");
    }

    private void resetHeroList()
    {
        // Clears the formation and redraws without tween. Nothing is saved until the view closes
        // or the battle button is pressed.
        HeroList = new List<VO>();
        HeroPoint = new Dictionary<int, int>();
        setFormatData();
    }

    private void addTiaoHero(int id)
    {
        // Linear scan so each Id is queued once, even when it is added by both a move and a new
        // link.
        for (var i = 0; i < tiaolist.Count; i++)
            if (id == tiaolist[i])
                return;

        tiaolist.Add(id);
    }

    private void playTiao()
    {
        // Runs after setFormatData so the animation plays on the redrawn slots.
        for (var i = 0; i < tiaolist.Count; i++) fromat.playHeroTiao(tiaolist[i]);
    }
}
