/*
 * Fills a trade confirmation with a title and message, stores the OK callback, and shows count on
 * the OK button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_Exchange : AlertBase
{
    public Text titles { get; set; }
    public Text message { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_Exchange";
    }

    public void setData(string title, string msg, int iconType, int count, System.Action callBack = null)
    {
        okCallBack = callBack;

        titles.text = title;
        message.text = msg;

        // The count is written into the first Text under okBut, so the button label shows the
        // amount.
        okBut.GetComponentInChildren<Text>().text = count.ToString();
    }
}
