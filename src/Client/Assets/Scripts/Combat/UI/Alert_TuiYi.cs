/*
 * Confirmation popup whose Button_tuiyi runs the setData callback and then closes. The inherited
 * OK and close buttons keep AlertBase behaviour, so the callback runs only from Button_tuiyi.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TuiYi : AlertBase
{
    private Action callBack;

    public Button Button_tuiyi { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TuiYi";
    }

    protected override void onCreate()
    {
        base.onCreate();
        Button_tuiyi.onClick.AddListener(TuiYiClick);
    }

    public void setData(Action callBack)
    {
        this.callBack = callBack;
    }

    private void TuiYiClick()
    {
        callBack();
        closeView();
    }
}
