/*
 * General message popup. setData sets the title, text and OK label, and stores the callback as
 * okCallBack, which the inherited okClick runs before closing. Without a callback, OK only closes
 * the popup.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_showTxt : AlertBase
{
    public Text titles { get; set; }

    public Text message { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_showTxt";
    }

    public void setData(string title, string msg, Action callBack = null, string okLabel = "确定")
    {
        okCallBack = callBack;
        titles.text = title;
        message.text = msg;
        okBut.GetComponentInChildren<Text>().text = okLabel;
    }
}
