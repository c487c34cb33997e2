/*
 * Fills the formation page header with the area name and the summed HP, armor and magic resist of
 * the given units. The link bonus texts are shown only for heroes (state 2).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布阵页面头部：区域名，阵容的总血量、物防、魔防，以及连线加成
/// </summary>
public class AreaInfo : MonoBehaviour
{
    public Text Text_name { get; set; }
    public Text Text_v1 { get; set; }
    public Text Text_v2 { get; set; }
    public Text Text_v3 { get; set; }
    public Text Text_add1 { get; set; }
    public Text Text_add2 { get; set; }
    public Text Text_add3 { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    /// <param name="state">1怪物 2英雄</param>
    /// <param name="values">连线加成：血量、物防、魔防</param>
    public void setData(MazeAPI api, int state, List<VO> list, List<string> values)
    {
        // A null api leaves the name empty instead of failing.
        Text_name.text = api == null ? string.Empty : api.Name;
        int hp = 0;
        int armor = 0;
        int mr = 0;
        // Totals come from each VO's BHP, BArmor and BMR, e.g. BHP values of 100 and 150 show 250;
        // an empty list shows 0 for all three.
        for (int i = 0; i < list.Count; i++)
        {
            hp += list[i].getIntV("BHP");
            armor += list[i].getIntV("BArmor");
            mr += list[i].getIntV("BMR");
        }
        Text_v1.text = hp.ToString();
        Text_v2.text = armor.ToString();
        Text_v3.text = mr.ToString();
        //怪物没有连线加成
        Text_add1.text = values[0];
        Text_add2.text = values[1];
        Text_add3.text = values[2];
        Text_add1.gameObject.SetActive(state == 2);
        Text_add2.gameObject.SetActive(state == 2);
        Text_add3.gameObject.SetActive(state == 2);
    }
}
