/*
 * Counts down a training time. timeRun draws the state and then decrements _time, and setData
 * draws the first frame at once.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TrainCD : AlertBase
{
    private int _time;
    private int _total;

    public Image Image_timebar { get; set; }

    public Text Text_time { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TrainCD";
    }

    public void setData(int time, int total)
    {
        _time = time;
        _total = total;
        timeRun();
    }

    public override void timeRun()
    {
        Text_time.text = TimeFormat.toHMS(_time);
        // The bar width is 216 times the elapsed share: 30 left of 120 gives 162. A negative _time
        // clamps the share to 0, so the bar stays full.
        Image_timebar.GetComponent<RectTransform>().sizeDelta =
            new Vector2(216f * (1f - Math.Max((float)_time / _total, 0)), 8f);
        _time--;
    }
}
