/*
 * A popup that lists message entries in a VerticalScrollView of MsgCenterNode rows. Opening it
 * clears the cached list, subscribes to server events and requests the first page. The 2003 reply
 * resizes the list and shows the view. Replies to row actions refresh the rows, and scrolling to
 * the bottom requests further entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using wage;

/// <summary>
/// 消息中心
/// </summary>
public class View_MsgCenter : ViewBase
{
    public VerticalScrollView scroll;

    public Image Image_group { get; set; }
    public Button Button_close { get; set; }

    ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        _waitSend = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = "UIRes/MsgCenter/View_MsgCenter";
    }
    protected override void onCreate()
    {
        var node = ResourceManager.load("Assets/Resources/UIRes/MsgCenter/MsgCenterNode.prefab") as GameObject;
        scroll = Image_group.gameObject.AddComponent<VerticalScrollView>();
        scroll.createNode<MsgCenterNode>(node, 480, scrollbottom);

        Button_close.onClick.AddListener(closeView);
    }

    void addServerEvent()
    {
        Core.addEvent("ServerData_2003", ServerData_2003);
        Core.addEvent("ServerData_6002", UpMsgList);
        Core.addEvent("ServerData_6004", UpMsgList);
        Core.addEvent("ServerData_1004", UpMsgList);
        Core.addEvent("ServerData_2005", UpMsgList);
        Core.addEvent("ServerData_2006", UpMsgList);
    }
    void removeServerEvent()
    {
        Core.removeEvent("ServerData_2003", ServerData_2003);
        Core.removeEvent("ServerData_6002", UpMsgList);
        Core.removeEvent("ServerData_6004", UpMsgList);
        Core.removeEvent("ServerData_1004", UpMsgList);
        Core.removeEvent("ServerData_2005", UpMsgList);
        Core.removeEvent("ServerData_2006", UpMsgList);
    }

    protected override void onOpen()
    {
        // Clearing first makes the initial request start at skip 0 with take 30.
        model.MsgCenterList.Clear();
        addServerEvent();
        getNewData();
        model.NewMail = false;
    }
    protected override void onClose()
    {
        // Handlers are removed on close so that server replies do not update a closed view.
        removeServerEvent();
    }
    void scrollbottom()
    {
        getNewData(true);
    }
    void getNewData(bool newdata = false)
    {
        // newMsg records whether this is a load-more request and is later passed to resetListSize.
        model.newMsg = newdata;
        int skip = 0;
        int take = 5;
        // After 30 loaded entries, the next request is skip 30, take 5.
        skip = model.MsgCenterList.Count;
        if (skip == 0)
        {
            take = 30;
        }
        Core.call("2003", new Dictionary<string, string>() { { "skip", skip.ToString() }, { "take", take.ToString() } });
    }

    void UpMsgList(FrameEvent evt)
    {
        scroll.resetListSize(model.MsgCenterList.Count, model.newMsg);
        // After an action the nodes are refreshed with true, while the page-load path uses the
        // default.
        scroll.setNodeData(true);
    }

    void ServerData_2003(FrameEvent evt)
    {
        scroll.resetListSize(model.MsgCenterList.Count, model.newMsg);
        scroll.setNodeData();
        ShowView();
    }

}
