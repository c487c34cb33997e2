/*
 * Renders one row of the message list, taking the entry at dataIndex from the shared
 * ModelData.MsgCenterList. Awake maps the child views, attaches HeroGroup components to the two
 * hero canvases and wires every button to a server call that carries the shown entry's Id. The
 * list calls resetdate, which looks up the entry and calls setData only when forced or when the
 * entry has changed. setData hides all six message panels and then switches on vo.Type to fill and
 * show one of them. A row with no entry, or an index past the end of the list, is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using wage;

/// <summary>
/// 消息中心节点
/// </summary>
public class MsgCenterNode : VerticalScrollNode
{

    public Canvas Canvas_hero { get; set; }
    public Canvas Msg_FriendYQ { get; set; }
    public Text Text_Name1 { get; set; }
    public Button Button_JuJue1 { get; set; }
    public Button Button_TongYi1 { get; set; }
    public Canvas Msg_TongZhi { get; set; }
    public Text Text_Name2 { get; set; }
    public Text Text_V2 { get; set; }
    public Canvas Msg_TeamYQ { get; set; }
    public Text Text_Name3 { get; set; }
    public Text Text_v3_1 { get; set; }
    public Text Text_v3_2 { get; set; }
    public Button Button_JuJue3 { get; set; }
    public Button Button_TongYi3 { get; set; }
    public Canvas Msg_ShouYi { get; set; }
    public Text Text_Name4 { get; set; }
    public Text Text_v4_1 { get; set; }
    public Button Button_Gold4 { get; set; }
    public Image Image_JinBi4 { get; set; }
    public Image Image_XueZuan4 { get; set; }
    public Text Text_price4 { get; set; }
    public Text Text_GoldTxt4 { get; set; }
    public Canvas Msg_ChuShou { get; set; }
    public Text Text_v5 { get; set; }
    public Canvas Canvas_hero5 { get; set; }
    public Button Button_Gold5 { get; set; }
    public Text Text_GoldTxt5 { get; set; }
    public Image Image_JinBi5 { get; set; }
    public Image Image_XueZuan5 { get; set; }
    public Text Text_price5 { get; set; }
    public Canvas Msg_ShouLi { get; set; }
    public Image Image_Icon6 { get; set; }
    public Text Text_count6 { get; set; }
    public Text Text_Name6 { get; set; }
    public Button Button_Gold6 { get; set; }
    public Text Text_GoldTxt6 { get; set; }

    HeroGroup hero5;
    MsgCenterVO vo;
    HeroGroup hero;
    /// <summary>
    /// The model is fetched when the component is constructed, so FrameCore.instance must already
    /// exist when the row is instantiated.
    /// </summary>
    ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        // Both HeroGroup components start at skin 0; setData later changes the skin per entry.
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        hero.setSkinID(0);
        hero5 = Canvas_hero5.gameObject.AddComponent<HeroGroup>();
        hero5.setSkinID(0);
        // Every handler reads the field vo when clicked, so it acts on whichever entry the row
        // currently shows, not the one it showed when it was wired.
        Button_JuJue1.onClick.AddListener(JuJueFriend);
        Button_TongYi1.onClick.AddListener(TongYiFriend);
        Button_JuJue3.onClick.AddListener(JuJueTeam);
        Button_TongYi3.onClick.AddListener(TongYiTeam);
        Button_Gold4.onClick.AddListener(GetGold);
        // Buttons in three panels share GetGold and send the same request, differing only in the
        // Id of the shown entry.
        Button_Gold5.onClick.AddListener(GetGold);
        Button_Gold6.onClick.AddListener(GetGold);
    }

    public override void resetdate(bool force = false)
    {
        MsgCenterVO vo = null;
        // An index at or past the end of the list yields null, which setData turns into a hidden
        // row.
        if (dataIndex < model.MsgCenterList.Count)
        {
            vo = model.MsgCenterList[dataIndex];
        }
        else
        {
            vo = null;
        }
        if (force)
        {
            setData(vo, force);
        }
        else
        {
            // Without force, a row whose entry is unchanged is left as it is, so scrolling does
            // not rebuild its text and icons.
            if (vo != this.vo)
            {
                setData(vo);
            }
        }
    }

    public void setData(MsgCenterVO vo, bool force = false)
    {
        if (vo == null)
        {
            this.vo = null;
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            // All panels are cleared first, so a reused row never shows a panel left over from its
            // previous entry.
            Msg_FriendYQ.gameObject.SetActive(false);
            Msg_TongZhi.gameObject.SetActive(false);
            Msg_TeamYQ.gameObject.SetActive(false);
            Msg_ShouYi.gameObject.SetActive(false);
            Msg_ChuShou.gameObject.SetActive(false);
            Msg_ShouLi.gameObject.SetActive(false);
            if (!force)
            {
                if (this.vo == vo)
                {
                    return;
                }
            }
            this.vo = vo;

            // The hero skin is set before the switch, for every message type.
            hero.setSkin(vo.Skin);
            // A Type outside 1 to 11 matches no case, so the row stays active with every panel
            // hidden.
            switch (vo.Type)
            {
                case 1://组队邀请
                    TeamYQ();
                    break;
                case 2://2、  接受了你的组队邀请，提示类消息通知，信息收一周后清理    
                    TongZhi("<color=#60AB40>接受了你的组队邀请</color>");
                    break;
                case 3://3、  拒绝了你的组队邀请，提示类消息通知，信息收一周后清理
                    TongZhi("<color=#B70302>拒绝了你的组队邀请</color>");
                    break;
                case 4://4、  队长解散了小队，提示类消息通知，信息收一周后清理
                    TongZhi("<color=#B70302>队长解散了队伍</color>");
                    break;
                case 5://5、  好友邀请，消息内带有冒险名称，消息信息可以同意与拒绝
                    FriendYQ();
                    break;
                case 6://6、  同意了你的好友申请，提示类消息通知，信息收一周后清理
                    TongZhi("<color=#60AB40>同意了你的好友申请</color>");
                    break;
                case 7://7、  拒绝了你的好友申请，提示类消息通知，信息收一周后清理   
                    TongZhi("<color=#B70302>拒绝了你的好友申请</color>");
                    break;
                case 8://8、  任命了老师提示，领取类消息通知，含冒险者名称，转会费，收一周后清理
                    // Data3 is parsed as the currency kind and Data4 as the amount; a value that
                    // is not an integer makes int.Parse throw.
                    ShouYi(vo.Data1 + "邀请你的冒险者" + vo.Data2 + "担任了老师", int.Parse(vo.Data3), int.Parse(vo.Data4));
                    break;
                case 9://9、  出售了冒险者提示，领取类消息通知，含冒险者名称，转会费，收一周后清理
                    // ChuShou also reads Data4 to choose its wording.
                    ChuShou("<color=#047ECE>" + vo.Data1 + "</color>购买了你的冒险者", int.Parse(vo.Data2), int.Parse(vo.Data3));
                    break;
                case 10://10、交易市场冒险者购买成功，领取类消息通知，购买获得的物品显示冒险者名称，收一周后清理
                case 11://11、交易市场冒险者购买成功，领取类消息通知，购买获得的物品显示冒险者名称，收一周后清理
                    // Types 10 and 11 share the overload without parameters, which branches on
                    // vo.Type itself.
                    ShouYi();
                    break;
            }

        }
    }

    void TeamYQ()
    {
        Msg_TeamYQ.gameObject.SetActive(true);
        //冒险队名字
        Text_Name3.text = vo.Data1;
        //难度
        Text_v3_1.text = vo.Data2 + "的冒险";
        //人数
        Text_v3_2.text = vo.Data3 + "人";
    }
    void TongZhi(string msg)
    {
        Msg_TongZhi.gameObject.SetActive(true);
        //冒险队名字
        Text_Name2.text = vo.Data1;
        Text_V2.text = msg;
    }

    void FriendYQ()
    {
        Msg_FriendYQ.gameObject.SetActive(true);
        Text_Name1.text = vo.Data1;
    }
    void ShouYi(string msg, int type, int count)
    {
        Msg_ShouYi.gameObject.SetActive(true);
        Text_Name4.text = msg;
        Text_price4.text = count.ToString();
        // Only kind 2 shows Image_JinBi4 and only kind 1 shows Image_XueZuan4; any other kind
        // hides both. For example, kind 2 and count 500 show "500" beside Image_JinBi4.
        Image_JinBi4.gameObject.SetActive(type == 2);
        Image_XueZuan4.gameObject.SetActive(type == 1);

        // The button state comes from IsGet: 0 means unclaimed, and the label shows "收益"; any
        // other value shows "已领取".
        Unit.ButtonEnabled(Button_Gold4, vo.IsGet == 0);
        Text_GoldTxt4.text = vo.IsGet == 0 ? "收益" : "已领取";
    }
    void ChuShou(string msg, int type, int count)
    {
        //9 出售了冒险者提示，领取类消息通知，含冒险者名称，转会费，收一周后清理
        Msg_ChuShou.gameObject.SetActive(true);
        // This portrait uses the current user's skin, not the entry's skin.
        hero5.setSkin(model.user.Skin);
        Text_price5.text = count.ToString();
        Image_JinBi5.gameObject.SetActive(type == 2);
        Image_XueZuan5.gameObject.SetActive(type == 1);
        Unit.ButtonEnabled(Button_Gold5, vo.IsGet == 0);

        // Data4 equal to 0 selects the "冒险者" wording and the "转会费" label; any other number selects
        // "装备" and "交易费".
        Text_v5.text = "<color=#047ECE>" + vo.Data1 + "</color>购买了你的" + (int.Parse(vo.Data4) == 0 ? "冒险者" : "装备");
        Text_GoldTxt5.text = vo.IsGet == 0 ? int.Parse(vo.Data4) == 0 ? "转会费" : "交易费" : "已领取";
    }
    void ShouYi()
    {
        //10 交易市场冒险者购买成功，领取类消息通知，购买获得的物品显示冒险者名称，收一周后清理
        //11 交易市场冒险者购买成功，领取类消息通知，购买获得的物品显示冒险者名称，收一周后清理
        Msg_ShouLi.gameObject.SetActive(true);
        Text_Name6.text = vo.Data1;

        Unit.ButtonEnabled(Button_Gold6, vo.IsGet == 0);
        Text_GoldTxt6.text = vo.IsGet == 0 ? "收下" : "已领取";

        // For type 10, Data2 holds an item id and Data3 the count. Id 0 shows the fixed currency
        // sprite, and any other id is looked up as a material sprite.
        if (vo.Type == 10)
        {
            Text_count6.text = "x" + vo.Data3;
            if (int.Parse(vo.Data2) == 0)
            {
                Image_Icon6.sprite = Assets.getCurrencySprite(1000001);
            }
            else
            {
                Image_Icon6.sprite = Assets.getMateriaSprite(int.Parse(vo.Data2));
            }
            return;
        }


        // For type 11, Data2 has the form kind|id|count. For example, "2|305|4" shows "x4" with
        // material sprite 305. Fewer than three parts makes the indexing throw.
        string[] item = vo.Data2.Split('|');
        Text_count6.text = "x" + item[2];
        // A kind other than 1 or 2 leaves the sprite from the row's previous entry in place.
        switch (int.Parse(item[0]))
        {
            case 1:
                Image_Icon6.sprite = Assets.getCurrencySprite(int.Parse(item[1]));
                break;
            case 2:
                Image_Icon6.sprite = Assets.getMateriaSprite(int.Parse(item[1]));
                break;
        }

    }

    void JuJueFriend()
    {
        // Each reply arrives as a ServerData_ event with the same code, which View_MsgCenter
        // handles by refreshing the list.
        FrameCore.instance.call("6004", new Dictionary<string, string>() { { "id", vo.Id.ToString() } });
    }

    void TongYiFriend()
    {
        FrameCore.instance.call("6002", new Dictionary<string, string>() { { "id", vo.Id.ToString() } });
    }

    void JuJueTeam()
    {
        FrameCore.instance.call("2006", new Dictionary<string, string>() { { "id", vo.Id.ToString() } });
    }

    void TongYiTeam()
    {
        FrameCore.instance.call("2005", new Dictionary<string, string>() { { "id", vo.Id.ToString() } });
    }

    void GetGold()
    {
        FrameCore.instance.call("1004", new Dictionary<string, string>() { { "id", vo.Id.ToString() } });
    }
}
