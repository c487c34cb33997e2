/*
 * Fills the price panel of the pub hero detail view: the current diamond or gold price, a pointer
 * whose position reflects how far the hero is into its price cycle, and a countdown to the next
 * drop. setData takes the price dictionary from the caller and is called again whenever the price
 * is refreshed, while timeRun only rewrites the countdown from the stored hero.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroPriceGroup : MonoBehaviour
{
    private HeroVO _vo;

    public Text Text_ptitle { get; set; }

    public Text Text_ptitle1 { get; set; }

    public Text Text_p1 { get; set; }

    public Text Text_p2 { get; set; }

    public Text Text_p3 { get; set; }

    public Text Text_p4 { get; set; }

    public Image Image_Pgold { get; set; }

    public Image Image_Pdiam { get; set; }

    public Text Text_Pprice { get; set; }

    public Image Image_Ppoint { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void setData(HeroVO vo, Dictionary<int, int> price)
    {
        _vo = vo;
        int hprice = 0;
        // Key 1 means a diamond price; otherwise key 2 is expected to hold a gold price.
        if (price.ContainsKey(1))
        {
            Image_Pdiam.gameObject.SetActive(true);
            Image_Pgold.gameObject.SetActive(false);
            Text_Pprice.text = price[1].ToString();
            hprice = vo.Diam;
        }
        else
        {
            Image_Pdiam.gameObject.SetActive(false);
            Image_Pgold.gameObject.SetActive(true);
            Text_Pprice.text = price[2].ToString();
            hprice = vo.Gold;
        }

        // vo.Time / 3600 is capped at 96 and folded past 48 so that it runs from 0 to 48, then
        // scaled to 0..1. Example: Time 259200 gives 72, which folds to 24, giving ratio 0.5 and
        // the pointer at (3, 0.5).
        float priceTime = (float)vo.Time / 3600;//优化后的降价方式
        if (priceTime > 0)
        {
            if (priceTime > 96)
            {
                priceTime = 96;
            }

            if (priceTime > 48)
            {
                priceTime = priceTime - 48;
            }
        }
        else
        {
            priceTime = 0;
        }
        float ratio = priceTime / 48;

        if (ratio < 0)
        {
            ratio = 0;
        }
        else if (ratio > 1)
        {
            ratio = 1;
        }
        // Heroes with a negative Id always put the pointer at the end of its path, (78, -23).
        if (vo.Id < 0)//是自己的骑士
        {
            ratio = 1;
        }
        Image_Ppoint.rectTransform.anchoredPosition = new Vector2(-72 + 150 * ratio, 24 - 47 * ratio);
    }

    public void timeRun()
    {
        if (_vo != null)
        {
            if (_vo.Id < 0 || _vo.DropTime <= 0)
            {
                Text_ptitle1.text = "不降价";
            }
            else
            {
                Text_ptitle1.text = "<color=#FF8400>" + TimeFormat.toHMS(_vo.DropTime) + "</color><color=#FFFFFF>后降价</color>";
            }
        }

    }
}
