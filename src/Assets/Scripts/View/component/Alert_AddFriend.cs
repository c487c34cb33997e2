/*
 * Asks for a friend's name, rejects an empty entry, and sends request "6001" with that name; when
 * the reply arrives it shows a notice and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Alert_AddFriend : AlertBase
{
    public InputField InputField_Name { get; set; }

    


    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_AddFriend";
    }

    protected override void onOpen()
    {
        InputField_Name.text = string.Empty;
    }

    protected override void okClick()
    {
        // An empty name shows a prompt and sends nothing.
        if (string.IsNullOrEmpty(InputField_Name.text))
        {
            Core.Msg.addMsg("请输入好友名字");
            return;
        }

        // sendHandel is passed as the success handler, so the alert stays open until the server
        // replies.
        Core.call("6001",new System.Collections.Generic.Dictionary<string,string> { { "name", InputField_Name.text } },sendHandel, null);
    }

    void sendHandel()
    {
        Core.Msg.addMsg("请求已发出");
        closeView();
    }

}
