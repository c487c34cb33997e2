/*
 * Shows a stranger met during a dungeon adventure and lets the player greet them, give a gift or
 * send a friend request. On open the main view registers for the 9006 and 9004 server replies and
 * requests 9006, whose reply fills the hero, texts and button states before the view is shown.
 * Each action sends 9004 and records its code in the static operation field, so the one 9004
 * handler knows which action the reply belongs to: 1 is greeting, 4 is friend request, and 2 or 3
 * come from the gift popup. A non-zero operation makes the action buttons ignore clicks until a
 * reply resets it to 0.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using UnityEngine.UI;
using wage;

public class DungeonEvent_MoShengRen : ViewBase
{
    //是否正在操作
    public static int operation;
    
    protected override void initialize()
    {
        // ServerData_9006 calls ShowView only after it has filled the view from the server data.
        _waitSend = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/Dungeon/DungeonEvent_MoShengRen";
    }
    /// <summary>
    /// 模型定义
    /// </summary>
    #region 模型定义

    [UIBinder("Title")]
    public Text titles { get; set; }
	[UIBinder("Hero")]
	public Canvas Canvas_hero { get; set; }
	[UIBinder]
    public Button DaZhaoHU { get; set; }
    [UIBinder]
    public Button ZengYU { get; set; }
    [UIBinder]
    public Button ShenQIng { get; set; }
    [UIBinder]
    public Button LiKai { get; set; }
    [UIBinder]
    public Button close { get; set; }

    [UIBinder("v1")]
    public Text Text_v1 { get; set; }
    [UIBinder("v2")]
    public Text Text_v2 { get; set; }

    [UIBinder]
    public Canvas TextBar { get; set; }
    private TextBar textBar { get; set; }


    /// <summary>
    /// Attaches the HeroGroup and TextBar components to their bound canvases and wires the five
    /// buttons; LiKai asks the server with 9005 before closing, while close shuts the view at once.
    /// </summary>
    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        textBar = this.TextBar.gameObject.AddComponent<TextBar>();
        DaZhaoHU.onClick.AddListener(DaZhaoHUClick);
        ZengYU.onClick.AddListener(ZengYuClick);
        ShenQIng.onClick.AddListener(ShenQingClick);
        LiKai.onClick.AddListener(LiKaiView);
        close.onClick.AddListener(closeView);
    }

    #endregion
    JsonData msr;
    HeroGroup hero;
    AdvenEventAPI api;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    protected override void onOpen()
    {
        // The handlers are registered before the 9006 request goes out, so its reply reaches
        // ServerData_9006; onClose removes both again.
        Core.addEvent("ServerData_9004", ServerData_9004);
        Core.addEvent("ServerData_9006", ServerData_9006);
        
        api = Config.instance.getApiNode("cd5a6c3f0b924ce663e8d48e44eecf2c", model.advenVO.CId) as AdvenEventAPI;
        // Reset on every open, so a value left over from an earlier stranger cannot block the
        // buttons.
        operation = 0;

        Core.call("9006", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } });
    }
    protected override void onClose()
    {
        Core.removeEvent("ServerData_9004", ServerData_9004);
        Core.removeEvent("ServerData_9006", ServerData_9006);
    }
    #region 点击函数
    /// <summary>
    /// Sets code 1 before sending, so the 9004 reply takes the greeting branch.
    /// </summary>
    void DaZhaoHUClick()
    {
        if (operation != 0) return;
        operation = 1;
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "operation", "1" } });
       
    }
    /// <summary>
    /// Does not set operation itself; the popup gets the stranger JSON and sets 2 or 3 when the
    /// player confirms or declines.
    /// </summary>
    void ZengYuClick()
    {
        if (operation != 0) return;
        Core.openView<DungeonEvent_MoShengRen_ZengYu>();
        Core.View.getView<DungeonEvent_MoShengRen_ZengYu>().setData(msr);
    }
    void ShenQingClick()
    {
        if (operation != 0) return;
        // Code 4 routes the reply to the friend request branch.
        operation = 4;
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "operation", "4" } });
    }

    /// <summary>
    /// Ignores the operation flag and passes closeView to the 9005 call, so the view closes through
    /// that call rather than right away.
    /// </summary>
    void LiKaiView()
    {
        Core.call("9005", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } }, closeView);
    }
    #endregion

    #region 服务器
    /// <summary>
    /// 返回陌生人信息
    /// </summary>
    void ServerData_9006(FrameEvent evt)
    {
        // Kept in msr because the 9004 handler and the gift popup read Name, Amity and the gift
        // fields from it later.
        msr = evt.data as JsonData;

        // Skin holds a numeric skin ID; otherwise Skin2 is applied as a skin value with the ID set
        // to 0. With neither key the hero is left as it was.
        if (Unit.hasKey(msr, "Skin"))
        {
            hero.setSkinID(int.Parse(msr["Skin"].ToString()));
        }
        else if (Unit.hasKey(msr, "Skin2"))
        {
            hero.setSkinID(0);
            hero.setSkin(msr["Skin2"].ToString());
        }
        titles.text = "你遇到了<color=#0066CF>" + msr["Name"].ToString() + "</color>";
        Text_v1.text = msr["Capacity"].ToString();
        Text_v2.text = msr["Amity"].ToString();
        // A StatusN of 0 enables its button and any other value disables it; a Status3 of 3 also
        // relabels the friend button as already friends.
        Unit.ButtonEnabled(DaZhaoHU,int.Parse(msr["Status1"].ToString()) == 0);
        Unit.ButtonEnabled(ZengYU,int.Parse(msr["Status2"].ToString()) == 0);
        Unit.ButtonEnabled(ShenQIng,int.Parse(msr["Status3"].ToString()) == 0);
        if (int.Parse(msr["Status3"].ToString()) == 3)
        {
            ShenQIng.GetComponentInChildren<Text>().text = "已是好友";
        }
        else
        {
            ShenQIng.GetComponentInChildren<Text>().text = "好友申请";
        }
        textBar.setText(msr["Thing"].ToString());
        ShowView();
    }
    /// <summary>
    /// The branch comes from the operation value set before the request, not from the reply, so it
    /// relies on that field still holding the action that was sent.
    /// </summary>
    void ServerData_9004(FrameEvent evt)
    {
        JsonData jd = evt.data as JsonData;
        switch (operation)
        {
            case 1:
                Unit.ButtonEnabled(DaZhaoHU, false);
                if (Unit.hasKey(jd, "Gold"))
                {
                    // For example, Name "Ann" and Gold 50 give "Ann送给你50个金币|0,3,0066CF", where 3
                    // is the length of the name.
                    string giftText = msr["Name"].ToString() + "送给你" + jd["Gold"].ToString() + "个金币|0," + msr["Name"].ToString().Length + ",0066CF";
                    textBar.setText(giftText);
                }
                else
                {
                    // Without a Gold key the server's own Msg is shown instead.
                    textBar.setText(jd["Msg"].ToString());
                }
                break;
            case 4:
                Unit.ButtonEnabled(ShenQIng, false);
                textBar.setText("好友申请已发送");

                break;
            // Covers codes 2 and 3 from the gift popup, and any other value. In every case the
            // gift button is disabled and the popup closed.
            default:
                Unit.ButtonEnabled(ZengYU, false);
                Core.closeView<DungeonEvent_MoShengRen_ZengYu>();
                //判断成功更改
                if (operation == 2)
                {
                    // Shows the stored amity plus the gain from the reply, e.g. 20 and 5 show 25.
                    // msr itself keeps the old value.
                    Text_v2.text = (int.Parse(msr["Amity"].ToString()) + int.Parse(jd["Amity"].ToString())).ToString();
                    Core.openView<DungeonEvent_MoShengRen_ZengYuComplete>();
                    Core.View.getView<DungeonEvent_MoShengRen_ZengYuComplete>().setData(msr, jd);
                }
                break;
        }
        // Any 9004 reply, whatever its branch, frees the buttons again.
        operation = 0;
    }
    #endregion
}


/// <summary>
/// Gift confirmation popup, opened by ZengYuClick and filled through setData with the stranger
/// JSON.
/// </summary>
public class DungeonEvent_MoShengRen_ZengYu : ViewBase
{

    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/Dungeon/DungeonEvent_MoShengRen_ZengYu";
    }
    /// <summary>
    /// 模型定义
    /// </summary>
    #region 模型定义
    [UIBinder("Title")]
    public Text titles { get; set; }
    [UIBinder("Icon")]
    public Image Image_Icon { get; set; }
    [UIBinder("v2")]
    public Text Text_v2 { get; set; }
    [UIBinder("v1")]
    public Text Text_v1 { get; set; }
	[UIBinder("Hero")]
	public Canvas Canvas_hero { get; set; }
	[UIBinder]
	public Button HaoA { get; set; }
	[UIBinder]
	public Button LiKai { get; set; }

    protected override void onCreate()
    {
        HaoA.onClick.AddListener(HaoAClick);
        LiKai.onClick.AddListener(LiKaiView);
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
    }
    #endregion
    HeroGroup hero;
    AdvenEventAPI api;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    /// <summary>
    /// Reads Name, MyCount, GiveCount and GiveId from the stranger JSON the main view received with
    /// 9006.
    /// </summary>
    public void setData(JsonData value)
    {
        JsonData jd = value;
        if (Unit.hasKey(jd, "Skin"))
        {
            hero.setSkinID(int.Parse(jd["Skin"].ToString()));
        }
        else if (Unit.hasKey(jd, "Skin2"))
        {
            hero.setSkin(jd["Skin2"].ToString());
        }
        titles.text = "你遇到了<color=#0066CF>" + jd["Name"].ToString() + "</color>";
        api = Config.instance.getApiNode("cd5a6c3f0b924ce663e8d48e44eecf2c", model.advenVO.CId) as AdvenEventAPI;
        Text_v1.text = "你拥有" + jd["MyCount"].ToString() + "个";
        Text_v2.text = "x" + jd["GiveCount"].ToString();
        int goods = int.Parse(jd["GiveId"].ToString());
        // GiveId 0 means gold and uses the currency sprite; any other id is loaded as a material
        // sprite.
        if (goods == 0)
        {
            Image_Icon.sprite = Assets.getSprite("Assets/Resources/Public/Currency/1000001.png");
        }
        else
        {
            Image_Icon.sprite = Assets.getMateriaSprite(goods);
        }
        //是否大于等于
        bool enough = int.Parse(jd["MyCount"].ToString()) >= int.Parse(jd["GiveCount"].ToString());
        HaoA.GetComponentInChildren<Text>().text = enough ? "好啊!" : "数量不足";
        Unit.ButtonEnabled(HaoA, enough);
    }
    
    /// <summary>
    /// Code 2 makes the main view's 9004 handler add the amity gain and open the completion popup;
    /// zengYuComplete, passed as the call's last argument, sets the flag back to 0.
    /// </summary>
    void HaoAClick()
    {
        DungeonEvent_MoShengRen.operation = 2;
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "operation", "2" } }, null, zengYuComplete);
    }

    /// <summary>
    /// Declining still sends 9004, with code 3; the main handler's default branch then disables the
    /// gift button and closes this popup without the completion view.
    /// </summary>
    void LiKaiView()
    {
        DungeonEvent_MoShengRen.operation = 3;
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "operation", "3" } }, null, zengYuComplete);
    }
    void zengYuComplete()
    {
        DungeonEvent_MoShengRen.operation = 0;
    }
}

/// <summary>
/// Result popup showing the player, the stranger, the gift and the amity gained, filled by the main
/// view with the stranger JSON and the 9004 reply.
/// </summary>
public class DungeonEvent_MoShengRen_ZengYuComplete : ViewBase
{
    
    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/Dungeon/DungeonEvent_MoShengRen_ZengYuComplete";
    }
    /// <summary>
    /// 模型定义
    /// </summary>
    #region 模型定义
    [UIBinder("Title")]
    public Text titles { get; set; }
    [UIBinder("Left")]
    public Text Text_name1 { get; set; } 
    [UIBinder("Left_Hero1")]
    public Canvas Canvas_hero1 { get; set; }
    [UIBinder("Right")]
    public Text Text_name2 { get; set; }
    [UIBinder("Right_Hero2")]
    public Canvas  Canvas_hero2 { get; set; }
    [UIBinder("Love")]
    public Text Text_v1 { get; set; }
    

    protected override void onCreate()
    {
        hero1 = Canvas_hero1.gameObject.AddComponent<HeroGroup>();
        hero2 = Canvas_hero2.gameObject.AddComponent<HeroGroup>();
    }
    #endregion
    HeroGroup hero1 ,hero2;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    /// <summary>
    /// Both skin IDs are set to 0 so the heroes show skin values: the player's from model.user.Skin
    /// and the stranger's from Skin, or else Skin2. The material found by GiveId is only read when
    /// GiveId is non-zero; 0 names gold in the title.
    /// </summary>
    public void setData(JsonData value, JsonData value2)
    {
        hero1.setSkinID(0);
        hero2.setSkinID(0);
        hero1.setSkin(model.user.Skin);
        if (Unit.hasKey(value, "Skin"))
        {
            hero2.setSkin(value["Skin"].ToString());
        }
        else
        {
            hero2.setSkin(value["Skin2"].ToString());
        }

        MaterialAPI mapi = Config.instance.getApiNode("11b1cc6ad60c6f3662aee3ab5f942d1a", int.Parse(value["GiveId"].ToString())) as MaterialAPI;
        Text_name1.text = model.user.UserName;
        Text_name2.text = value["Name"].ToString();
        Text_v1.text = "好感度提高" + value2["Amity"].ToString();
        if (int.Parse(value["GiveId"].ToString()) == 0)
        {
            titles.text = "你向对方赠送了金币x" + value["GiveCount"].ToString();
        }
        else
        {
            titles.text = "你向对方赠送了" + mapi.Name + "x" + value["GiveCount"].ToString();
        }

    }
     
    void HaoAClick()
    {
        DungeonEvent_MoShengRen.operation = 2;
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "operation", "2" } });
    }

    void LiKaiView()
    {
        DungeonEvent_MoShengRen.operation = 3;
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() }, { "operation", "3" } });
    }
}
