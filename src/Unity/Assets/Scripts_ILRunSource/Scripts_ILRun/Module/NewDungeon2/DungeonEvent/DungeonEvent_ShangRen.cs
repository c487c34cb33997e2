/*
 * Shows a merchant event whose title, description, button label and skin all come from config for
 * the current adventure event. Agreeing sends 9004, and the reply's Msg replaces the description
 * while state(1) hides the action buttons. Giving up sends 9005 and passes closeView to that call.
 * The 9004 handler is registered on open and removed on close.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;
using wage;

public class DungeonEvent_ShangRen : ViewBase
{
 
    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/Dungeon/DungeonEvent_ShangRen";
    }
    /// <summary>
    /// 模型定义
    /// </summary>
    #region 模型定义
    [UIBinder("Title")]
    public Text titles { get; set; }
	[UIBinder("Hero")]
	public Canvas Canvas_hero { get; set; }
	[UIBinder("t2")]
    public Text Text_t2 { get; set; }
    [UIBinder]
    public Button TongYi { get; set; }
    [UIBinder]
    public Button LiKai { get; set; }
    [UIBinder]
    public Button FangQi { get; set; }
    [UIBinder]
    public Button close { get; set; }
    [UIBinder]
    public Canvas TextBar { get; set; }
    private TextBar textBar { get; set; }

    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        textBar = this.TextBar.gameObject.AddComponent<TextBar>();
        TongYi.onClick.AddListener(TongYiClick);
        LiKai.onClick.AddListener(closeView);
        FangQi.onClick.AddListener(FangQiClick);
        close.onClick.AddListener(closeView);
    }
    #endregion

    HeroGroup hero;
    AdvenEventAPI api;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    protected override void onOpen()
    {
        Core.addEvent("ServerData_9004", ServerData_9004);

        api = Config.instance.getApiNode("cd5a6c3f0b924ce663e8d48e44eecf2c", model.advenVO.CId) as AdvenEventAPI;
        // The skin entry is looked up through the event's Skin field, then applied to the hero
        // after its ID is set to 0.
        SkinAPI sapi = Config.instance.getApiNode("38d278fdf2c2b4d66e3400fd2a28cf8b", api.Skin) as SkinAPI;
        state(0);
        titles.text = api.Name;
        textBar.setText(api.Desc);
        TongYi.GetComponentInChildren<Text>().text = api.Button;
        hero.setSkinID(0);
        hero.setSkin(sapi.Skin);
    }
    protected override void onClose()
    {
        Core.removeEvent("ServerData_9004", ServerData_9004);
    }
    /// <summary>
    /// 同意
    /// </summary>
    void TongYiClick()
    {
        // No operation code is sent here; the reply arrives through ServerData_9004.
        Core.call("9004", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } });
    }

    void FangQiClick()
    {
        Core.call("9005", new Dictionary<string, string> { { "id", model.advenVO.Id.ToString() } }, closeView);
    }

    void ServerData_9004(FrameEvent evt)
    {
        state(1);
        textBar.setText((evt.data as JsonData)["Msg"].ToString());
    }

    /// <summary>
    /// Type 0 shows agree, leave and give up; any other type hides all three, leaving only close.
    /// t2 stays hidden in both.
    /// </summary>
    void state(int type)
    {
        Text_t2.gameObject.SetActive(false);
        TongYi.gameObject.SetActive(type == 0);
        LiKai.gameObject.SetActive(type == 0);
        FangQi.gameObject.SetActive(type == 0);
    }
}
