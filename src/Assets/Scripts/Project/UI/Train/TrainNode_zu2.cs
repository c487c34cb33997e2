/*
 * Shows a cooldown. The text always gets the remaining time, and while time is positive the bar's
 * width is the elapsed share of 102, e.g. 30 of 120 left gives 76.5.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using wage;
using DG.Tweening;

public class TrainNode_zu2 : MonoBehaviour
{

    public Image Image_bar { get; set; }
    public Text Text_cd { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
    }

    public void setTime(int time,int maxtime)
    {
        Text_cd.text = "任教CD中" + TimeFormat.toHMS(time);

        if (time>0)
        {
            double width = 102 * (1 - Convert.ToDouble(time) / maxtime);
            Image_bar.rectTransform.sizeDelta = new Vector2((float)Math.Min(102, width), 10);
        }
       
    }
}
