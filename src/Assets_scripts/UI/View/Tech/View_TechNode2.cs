/*
 * Shows one skill-tree node for View_TechPage1: type 1 and type 2 get different back and line
 * images, a type 2 node has its icon grayed, and the label shows the config NeedPoint. Clicking
 * opens the TechLevel2 dialog, and confirming it calls "1102" with the node id, the same call the
 * research nodes make.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using wage;

/// <summary>
/// 科技技能节点
/// </summary>
public class View_TechNode2 : MonoBehaviour, IPointerClickHandler
{
    private ScienceNodeVO _vo;

    public Image Image_back1 { get; set; }
    public Image Image_back2 { get; set; }
    public Image Image_Line1 { get; set; }
    public Image Image_Line2 { get; set; }
    public Image Image_Skill { get; set; }
    public Image Image_skillTanHao { get; set; }
    public Text Text_need { get; set; }

    private void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void setData(ScienceNodeVO vo, ScienceAPI nodeapi)
    {
        _vo = vo;
        // Only types 1 and 2 get a back and line image; any other type hides all four.
        Image_skillTanHao.gameObject.SetActive(vo.type == 1);
        Image_back1.gameObject.SetActive(vo.type == 2);
        Image_back2.gameObject.SetActive(vo.type == 1);
        Image_Line1.gameObject.SetActive(vo.type == 2);
        Image_Line2.gameObject.SetActive(vo.type == 1);

        Text_need.text = nodeapi.NeedPoint.ToString();
        Image_Skill.sprite = Assets.getSprite("assets/resources/public/techicon/icon_jn" + nodeapi.Type + ".png");
        Unit.ImageGray(Image_Skill, vo.type == 2);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Alert.TechLevel2(_vo, LevelHandle);
    }

    private void LevelHandle()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("type", _vo.id.ToString());
        FrameCore.instance.call("1102", data, null, null);
    }
}
