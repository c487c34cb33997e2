/*
 * Drives a two-state formation screen for an encounter. State 1 shows the monsters returned by
 * call 9006, and state 2 lets the player place heroes on the grid, starting from the layout
 * returned by call 9009. onOpen resets all lists, registers the Core events and requests 9006, and
 * ServerData_9006 then fills MonsList and enters state 1. Every state change or hero move ends in
 * setFormatData, which picks the list and point map for the current state and pushes them to the
 * grid, background, line, bonus and header components. Battle sends the hero point map with call
 * 9008, and its callback moves on to View_Battle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using wage;
using LitJson;

/// <summary>
/// 布阵页面
/// </summary>
public class View_Formmation : ViewBase
{
    /// <summary>
    /// Helper components added onto the serialized canvases in onCreate; every method that uses
    /// them needs onCreate to have run first.
    /// </summary>
    private AreaInfo areaInfo;
    private Fromation_Fromat fromat;
    private Fromation_Heroback heroBack;
    private Fromation_HeroLine heroLine;
    private Fromation_AddProperty addProperty;

    public Image Image_back { get; set; }
    public Button Button_di { get; set; }
    public Image Image_delete { get; set; }
    public Canvas Canvas_head { get; set; }
    public Canvas Canvas_Nodeback { get; set; }
    public Canvas Canvas_NodeList { get; set; }
    public Canvas Canvas_NodeLine { get; set; }
    public Canvas Canvas_jiacheng { get; set; }
    public Image Image_Time { get; set; }
    public Text Text_Time { get; set; }
    public Button Button_zhunbei { get; set; }
    public Button Button_buzhi { get; set; }
    public Button Button_zhandou { get; set; }
    public Button Button_close { get; set; }
    public Button Button_skill { get; set; }
    public Canvas TextBar { get; set; }
    TextBar textBar { get; set; }

    //states
    int state = 1;
    /// <summary>
    /// HeroList/HeroPoint and MonsList/MonsPoint each pair a unit list with a map from unit Id to
    /// grid point, numbered from 1 as PointLine expects; indexList and indexPoint refer to
    /// whichever pair the current state selects (1 monsters, 2 heroes).
    /// </summary>
    List<VO> HeroList;
    Dictionary<int, int> HeroPoint;
    List<VO> MonsList;
    Dictionary<int, int> MonsPoint;
    List<VO> indexList;
    Dictionary<int, int> indexPoint;
    /// <summary>
    /// Number of matching lines found by the last setFromatLine, handed to addProperty.
    /// </summary>
    int LineCount;
    /// <summary>
    /// Open grid counts from the server; setFormatData shows three background cells per open grid.
    /// </summary>
    int HeroOpenGrid;
    int MonsOpenGrid;
    /// <summary>
    /// Hero layout from the last 9009 reply; stays null until that reply, and showHero and
    /// LastFromat use null to decide whether to request it.
    /// </summary>
    Dictionary<int, int> LastPoint;
    List<VO> LastList;
    MazeAPI api;
    /// <summary>
    /// Point clicked in AddHeroFromat, read later by SelectHeroToFromat when a hero is chosen.
    /// </summary>
    int point;
    ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    /// <summary>
    /// One entry per line ID 1..17 at index ID-1, holding the shared color value of a matched line
    /// or 0; FormatData must fill it with 17 zeros before PointLine indexes into it.
    /// </summary>
    List<int> linedatalist = new List<int>();

    protected override void initialize()
    {
        _EveryTime = true;
        _waitSend = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/formation/View_Formation";
    }
    protected override void onCreate()
    {
        areaInfo = Canvas_head.gameObject.AddComponent<AreaInfo>();
        fromat = Canvas_NodeList.gameObject.AddComponent<Fromation_Fromat>();
        heroBack = Canvas_Nodeback.gameObject.AddComponent<Fromation_Heroback>();
        heroLine = Canvas_NodeLine.gameObject.AddComponent<Fromation_HeroLine>();
        addProperty = Canvas_jiacheng.gameObject.AddComponent<Fromation_AddProperty>();
        textBar = TextBar.gameObject.AddComponent<TextBar>();

        Button_skill.onClick.AddListener(SelectSkill);
        Button_close.onClick.AddListener(closeView);
        Button_zhunbei.onClick.AddListener(showHero);
        Button_buzhi.onClick.AddListener(resetHeroList);
        Button_di.onClick.AddListener(showMonster);
        Button_zhandou.onClick.AddListener(Battle);

        Button_skill.gameObject.SetActive(false);
    }
    protected override void onOpen()
    {
        // Shows an empty grid with a count of 3 before any server data has arrived.
        fromat.setData(state, 3, new List<VO>(), new Dictionary<int, int>());
        FormatData();
        addEvent();
        // setHeadData later reads api.Name, and both areaInfo and the back image depend on this
        // config node.
        api = Config.instance.getApiNode("98200bbfeb44363c495e9d46c70648c2", model.advenVO.AdvenId) as MazeAPI;
        Core.call("9006", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } });
        Image_back.sprite = Assets.getMazeIcon(api.NodeIcon, 2);
        heroBack.setNodeBack(api.NodeIcon);
    }
    protected override void onClose()
    {
        removeEvent();
    }
    void addEvent()
    {
        Core.addEvent("ServerData_9006", ServerData_9006);
        Core.addEvent("ServerData_9009", ServerData_9009);
        Core.addEvent("AddHeroFromat", AddHeroFromat);
        Core.addEvent("SelectHeroToFromat", SelectHeroToFromat);
        Core.addEvent("SelectHeroDelete", SelectHeroDelete);
        Core.addEvent("DeleteHero", DeleteHero);
        Core.addEvent("Changepoint", Changepoint);
        Core.addEvent("SwapHeroPoint", SwapHeroPoint);
        Core.addEvent("OnBeginDragHero", OnBeginDragHero);
        Core.addEvent("OnEndDragHero", OnEndDragHero);
    }
    void removeEvent()
    {
        Core.removeEvent("ServerData_9006", ServerData_9006);
        Core.removeEvent("ServerData_9009", ServerData_9009);
        Core.removeEvent("AddHeroFromat", AddHeroFromat);
        Core.removeEvent("SelectHeroToFromat", SelectHeroToFromat);
        Core.removeEvent("SelectHeroDelete", SelectHeroDelete);
        Core.removeEvent("DeleteHero", DeleteHero);
        Core.removeEvent("Changepoint", Changepoint);
        Core.removeEvent("SwapHeroPoint", SwapHeroPoint);
        Core.removeEvent("OnBeginDragHero", OnBeginDragHero);
        Core.removeEvent("OnEndDragHero", OnEndDragHero);
    }
    void ServerData_9006(FrameEvent evt)
    {
        JsonData data = evt.data as JsonData;
        // The reply carries both grid counts, BattleTime (kept in the model for timeRun) and a
        // Monster map from point key to monster config ID, e.g. {"5": 1001} becomes a MonsterVO at
        // point 5.
        MonsOpenGrid = int.Parse(data["MonsterGrid"].ToString());
        HeroOpenGrid = int.Parse(data["RoleGrid"].ToString());
        model.advenVO.BattleTime = int.Parse(data["BattleTime"].ToString());
        IDictionary tempData = data["Monster"];
        foreach (string i in tempData.Keys)
        {
            MonsterVO mvo = new MonsterVO();
            // The skin comes from a second config lookup keyed by the monster entry's Skin field.
            MonsterAPI tempAPI = Config.instance.getApiNode("654ef68db181f24cc103a3b6ce0c6364", int.Parse(tempData[i].ToString())) as MonsterAPI;
            SkinAPI skinAPI = Config.instance.getApiNode("38d278fdf2c2b4d66e3400fd2a28cf8b", tempAPI.Skin) as SkinAPI;
            mvo.CId = tempAPI.ID;
            mvo.point = int.Parse(i);
            mvo.size = tempAPI.Figure;
            mvo.Skin = skinAPI.Skin;
            mvo.BHP = tempAPI.BHP;
            mvo.BArmor = tempAPI.BArmor;
            mvo.BMR = tempAPI.BMR;
            MonsList.Add(mvo);
        }
        ShowView();
        stateChange(1);
        timeRun();
    }
    void ChangeState()
    {
        // Flips between the two states.
        stateChange(state == 1 ? 2 : 1);
    }
    /// <summary>
    /// State 2 shows the enemy button, delete area, lines, bonus panel, reset and battle buttons;
    /// state 1 shows only Button_zhunbei and textBar. The display is then rebuilt and running
    /// effects are cleared.
    /// </summary>
    void stateChange(int value)
    {
        state = value;
        Button_di.gameObject.SetActive(state == 2);
        Image_delete.gameObject.SetActive(state == 2);
        Canvas_NodeLine.gameObject.SetActive(state == 2);
        Canvas_jiacheng.gameObject.SetActive(state == 2);
        Button_buzhi.gameObject.SetActive(state == 2);
        Button_zhandou.gameObject.SetActive(state == 2);
        Button_zhunbei.gameObject.SetActive(state == 1);
        textBar.gameObject.SetActive(state == 1);
        setFormatData();
        removeEffect();
    }

    void setFormatData(bool tween = false)
    {
        // For example, MonsOpenGrid = 2 in state 1 gives heroBack.setCount(6).
        int _count = state == 1 ? MonsOpenGrid : HeroOpenGrid;
        indexList = getIndexList();
        indexPoint = getIndexPoint();
        heroBack.setCount(_count * 3);
        heroBack.setYinzi(state, indexPoint);
        fromat.setData(state, _count, indexList, indexPoint, tween);
        // setFromatLine must come before setAddProperty, which reads LineCount, and before
        // setHeadData, which reads addProperty.getValues in state 2.
        setFromatLine(tween);
        setAddProperty(tween);
        setHeadData();
        
    }
    void setFromatLine(bool tween)
    {
        // In state 1 LineCount and linedatalist keep their previous values.
        if (state == 1) return;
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
    }

    List<int> tiaolist = new List<int>();

    /// <summary>
    /// 定义连线
    /// </summary>
    /// <param name="line">连线ID</param>
    /// <param name="p1">0-11</param>
    /// <param name="arrow1">需要箭头1的属性</param>
    /// <param name="p2">0-11</param>
    /// <param name="arrow2">需要箭头2的属性</param>
    int PointLine(int line, int p1, int arrow1, int p2, int arrow2)
    {
        // Shifts the 0-11 slot to the point numbering stored in indexPoint.
        p1 = p1 + 1;
        p2 = p2 + 1;
        // A line with either end empty is cleared and not counted.
        if (!indexPoint.ContainsValue(p1) || !indexPoint.ContainsValue(p2))
        {
            linedatalist[line - 1] = 0;
            return 0;
        }
        // First() takes one hero if several share a point.
        int id1 = indexPoint.Where(i => i.Value == p1).First().Key;
        int id2 = indexPoint.Where(i => i.Value == p2).First().Key;
        HeroVO heroVO1 = indexList.Find(i => { return i.getIntV("Id") == id1; }) as HeroVO;
        HeroVO heroVO2 = indexList.Find(i => { return i.getIntV("Id") == id2; }) as HeroVO;
        int prop1 = (int)heroVO1.GetType().GetProperty("Color" + arrow1).GetValue(heroVO1, null);
        int prop2 = (int)heroVO2.GetType().GetProperty("Color" + arrow2).GetValue(heroVO2, null);
        if (prop1 == prop2)
        {
            // Both heroes are queued for the play effect only when the stored value changes, so a
            // line that was already matched does not replay it.
            if (linedatalist[line - 1] != prop1)
            {
                addTiaoHero(id1);
                addTiaoHero(id2);
            }
            linedatalist[line - 1] = prop1;
        }
        else
        {
            linedatalist[line - 1] = 0;
        }
        return prop1 == prop2 ? 1 : 0;
    }
    void setAddProperty(bool tween = false)
    {
        if (state == 1) return;
        addProperty.setLineCount(LineCount, tween);
    }

    /// <summary>
    /// State 1 gives areaInfo three empty strings and shows the area name in textBar; state 2
    /// passes the bonus values.
    /// </summary>
    void setHeadData()
    {
        if (state == 1)
        {
            //显示怪物区域,并设置为默认情况
            areaInfo.setData(api, state, indexList, new List<string>() { string.Empty, string.Empty, string.Empty });
            textBar.setText("你在" + api.Name + "遭遇了怪物的袭击");
        }
        else
        {
            areaInfo.setData(api, state, indexList, addProperty.getValues());
        }
    }
    List<VO> getIndexList()
    {
        return state == 1 ? MonsList : HeroList;
    }

    Dictionary<int, int> getIndexPoint()
    {
        return state == 1 ? MonsPoint : HeroPoint;
    }
    /// <summary>
    /// Called from onOpen, so reopening discards all earlier lists and any cached layout.
    /// </summary>
    void FormatData()
    {
        linedatalist.Clear();
        //用于存储连线数据
        for (int i = 0; i < 17; i++)
            linedatalist.Add(0);
        //laste:用于存储侦错布阵信息
        LastList = null;
        LastPoint = null;
        //英雄列表
        HeroList = new List<VO>();
        //英雄位置
        HeroPoint = new Dictionary<int, int>();
        //怪物列表
        MonsList = new List<VO>();
        //怪物位置
        MonsPoint = new Dictionary<int, int>();
    }
    /// <summary>
    /// 进入冒险
    /// </summary>
    void Battle()
    {
        // Button_zhandou is only visible in state 2, so indexList here is the hero list.
        if (indexList.Count == 0)
        {
            Core.Msg.addMsg("选择好勇者再来吧");
            return;
        }
        // The payload is the hero Id to point map.
        string data = MiniJSON.Json.Serialize(indexPoint);
        Core.call("9008", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "data", data } }, callback);
    }
    /// <summary>
    /// Closes this view, calls 9002 and opens View_Battle; for the listed NewValue values it also
    /// dispatches View_NewPlayer.ClickTarget.
    /// </summary>
    void callback()
    {
        closeView();
        Core.call("9002");
        Core.openView<View_Battle>();
        if (model.user.NewValue == 2005)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 6003)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 10003)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 14003)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 16003)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
    }
    void SelectSkill()
    {
        Core.openView<TestSkill>();
    }

    void removeEffect()
    {
        heroLine.ResetEffect();
        fromat.ResetEffect();
    }
    /// <summary>
    /// Only acts in state 2. It stores the clicked point and opens the hero list, passing it the
    /// heroes already placed.
    /// </summary>
    void AddHeroFromat(FrameEvent evt)
    {
        if (state == 2)
        {
            point = int.Parse(evt.data.ToString());
            Core.openView<View_FromatHeroList>();
            Core.View.getView<View_FromatHeroList>().setFromatList(getIndexList());
        }
    }
    /// <summary>
    /// Places model.HeroindexVO at the stored point. Dictionary.Add throws on a duplicate key, so
    /// the hero must not already be placed. The effect plays for the new hero plus any heroes whose
    /// lines changed during setFormatData.
    /// </summary>
    void SelectHeroToFromat(FrameEvent evt)
    {
        tiaolist.Clear();
        HeroList.Add(model.HeroindexVO);
        HeroPoint.Add(model.HeroindexVO.Id, point);
        addTiaoHero(model.HeroindexVO.Id);
        setFormatData(true);
        playTiao();
    }
    void SelectHeroDelete(FrameEvent evt)
    {
        // If the hero is absent, Find yields null and both removes just return false.
        HeroList.Remove(HeroList.Find(i => { return i.getIntV("Id") == model.HeroindexVO.Id; }));
        HeroPoint.Remove(model.HeroindexVO.Id);
        setFormatData(true);
    }
    void DeleteHero(FrameEvent evt)
    {
        int _id = int.Parse(evt.data.ToString());
        HeroList.Remove(HeroList.Find(i => { return i.getIntV("Id") == _id; }));
        HeroPoint.Remove(_id);
        setFormatData(true);
    }
    /// <summary>
    /// The event data maps hero Id to new point, and unknown Ids are ignored. Only the last
    /// matching Id is queued here, and _id stays 0 when none match.
    /// </summary>
    void Changepoint(FrameEvent evt)
    {
        tiaolist.Clear();
        int _id = 0;
        Dictionary<int, int> temp = evt.data as Dictionary<int, int>;
        foreach (var item in temp)
        {
            if (HeroPoint.ContainsKey(item.Key))
            {
                _id = item.Key;
                HeroPoint[item.Key] = item.Value;
            }
        }
        if (HeroPoint.ContainsKey(_id))
            addTiaoHero(_id);
        setFormatData(true);
        playTiao();
    }
    /// <summary>
    /// The data holds two hero Ids; both must be in HeroPoint, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    void SwapHeroPoint(FrameEvent evt)
    {
        tiaolist.Clear();
        List<int> temp = evt.data as List<int>;
        int point1 = HeroPoint[temp[0]];
        int point2 = HeroPoint[temp[1]];
        HeroPoint[temp[0]] = point2;
        HeroPoint[temp[1]] = point1;
        addTiaoHero(temp[0]);
        addTiaoHero(temp[1]);
        setFormatData(true);
        playTiao();
    }

    void OnBeginDragHero(FrameEvent evt = null)
    {
        // The delete area shows a different sprite while a hero is being dragged, and
        // OnEndDragHero restores it.
        Image_delete.sprite = Assets.getSprite("Assets/Resources/UIRes/formation/bg_button4.png");
    }

    void OnEndDragHero(FrameEvent evt = null)
    {
        Image_delete.sprite = Assets.getSprite("Assets/Resources/UIRes/formation/bg_button2.png");
    }
    /// <summary>
    /// The first call requests 9009, and later calls restore LastList/LastPoint. The assignment
    /// shares those objects, so placements made after an earlier restore are part of what gets
    /// restored.
    /// </summary>
    void showHero()
    {
        if (LastList == null)
            Core.call("9009");
        else
        {
            HeroList = LastList;
            HeroPoint = LastPoint;
            stateChange(2);
        }
        if (model.user.NewValue == 2004)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 6002)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 10002)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 14002)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        if (model.user.NewValue == 16002)
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);

    }
    void showMonster()
    {
        stateChange(1);
    }
    /// <summary>
    /// Starts a new empty layout; LastList is untouched because new objects are created.
    /// </summary>
    void resetHeroList()
    {
        HeroList = new List<VO>();
        HeroPoint = new Dictionary<int, int>();
        stateChange(2);
    }
    void LastFromat()//侦错定阵使用
    {
        if (LastList == null)
            Core.call("9009");
        else
        {
            HeroList = LastList;
            HeroPoint = LastPoint;
            stateChange(2);
        }
    }
    void ServerData_9009(FrameEvent evt)
    {
        // Fresh lists are built on each reply. Keys of "List" are points, e.g. key "4" gives
        // LastPoint[heroVo.Id] = 4. HeroOpenGrid is overwritten from this reply.
        LastList = new List<VO>();
        LastPoint = new Dictionary<int, int>();
        JsonData data = evt.data as JsonData;
        HeroOpenGrid = int.Parse(data["RoleGrid"].ToString());
        IDictionary tempData = data["List"];
        foreach (var key in tempData.Keys)
        {
            //英雄数据
            HeroVO heroVo = HeroVO.createVO(tempData[key] as JsonData);
            LastList.Add(heroVo);
            int ket_pos = int.Parse(key.ToString());
            LastPoint.Add(heroVo.Id, ket_pos);
        }
        HeroList = LastList;
        HeroPoint = LastPoint;
        stateChange(2);
    }

    public override void timeRun()
    {
        // While BattleTime is above 0, the countdown is shown and Button_zhunbei is disabled.
        Image_Time.gameObject.SetActive(model.advenVO.BattleTime > 0);
        Unit.ButtonEnabled(Button_zhunbei, model.advenVO.BattleTime <= 0);
        Text_Time.text = "你刚刚被这些怪物击败，<color=#ff0000>" + TimeFormat.toHMS(model.advenVO.BattleTime) + "</color>后可挑战";
    }

    /// <summary>
    /// Keeps each Id once per round; handlers start a round with tiaolist.Clear().
    /// </summary>
    void addTiaoHero(int id)
    {
        for (int i = 0; i < tiaolist.Count; i++)
        {
            if (id == tiaolist[i])
                return;
        }
        tiaolist.Add(id);
    }
    /// <summary>
    /// Runs after setFormatData, so heroes queued by PointLine during the rebuild are included.
    /// </summary>
    void playTiao()
    {
        for (int i = 0; i < tiaolist.Count; i++)
        {
            fromat.playHeroTiao(tiaolist[i]);
        }
    }
}
