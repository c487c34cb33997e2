/*
 * Shows one hero row in the pub's scrolling list and opens the hero's detail view when clicked.
 * resetdate picks the hero for the row's dataIndex from daimList when modelpub.indexPage is 1 and
 * from goldList otherwise, and hands it to setData. setData hides the row when there is no hero
 * and otherwise fills in the portrait, stats and price. Clicking stores the hero in
 * ModelData.pubindexHerovo, which View_PubHeroInfo reads when it opens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using wage;
using UnityEngine.EventSystems;
using Mountain;

public class PubNode : VerticalScrollNode, IPointerClickHandler
{
    private HeroVO vo;
    private HeroGroup hero;
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private Model_Pub modelpub = FrameCore.instance.Model.getModel<Model_Pub>();

    public Image Image_back { get; set; }

    public Text Text_bt1 { get; set; }
    public Text Text_bt2 { get; set; }
    public Text Text_bt3 { get; set; }
    public Text Text_bt4 { get; set; }
    public Text Text_bt5 { get; set; }
    public Text Text_bt6 { get; set; }

    public Text Text_v1 { get; set; }
    public Text Text_v2 { get; set; }
    public Text Text_v3 { get; set; }
    public Text Text_v4 { get; set; }
    public Text Text_v5 { get; set; }
    public Text Text_v6 { get; set; }

    public Image Image_goldback { get; set; }

    public Image Image_diam { get; set; }

    public Text Text_price { get; set; }

    public Canvas Canvas_hero { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
    }

    /// <summary>
    /// Rows past the end of the active list get null and are hidden. Without force, setData runs
    /// only when the row now maps to a different hero; force redraws the row even when the hero is
    /// unchanged.
    /// </summary>
    public override void resetdate(bool force = false)
    {
        HeroVO newVO = null;
        if (modelpub.indexPage == 1)
        {
            if (dataIndex < modelpub.daimList.Count)
            {
                newVO = modelpub.daimList[dataIndex];
            }
            else
            {
                newVO = null;
            }
        }
        else
        {
            if (dataIndex < modelpub.goldList.Count)
            {
                newVO = modelpub.goldList[dataIndex];
            }
            else
            {
                newVO = null;
            }
        }

        if (force)
        {
            setData(newVO, force);
        }
        else
        {
            if (newVO != vo)
            {
                setData(newVO);
            }
        }
    }

    public void setData(HeroVO vo, bool force = false)
    {
        if (vo == null)
        {
            this.vo = null;
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }
        // A non-null hero always reactivates the row, but its contents are redrawn only when the
        // hero differs or force is set.
        if (!force && this.vo == vo)
        {
            return;
        }
        this.vo = vo;
        hero.setData(vo, true);
        HeroProfessionAPI pr = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", vo.CId) as HeroProfessionAPI;
        Text_v1.text = vo.Capacity.ToString();
        Text_v2.text = vo.BATK.ToString();
        Text_v3.text = vo.BHP.ToString();
        Text_v4.text = vo.BPower.ToString();
        Text_v5.text = vo.BWill.ToString();
        Text_v6.text = vo.BKeen.ToString();
        setHeroprice();
    }

    /// <summary>
    /// Formula.GetPrice yields key 1 for a diamond price, drawn in yellow, or otherwise key 2 for a
    /// gold price, drawn in green.
    /// </summary>
    public void setHeroprice()
    {
        if (vo != null)
        {
            Dictionary<int, int> dic = Formula.GetPrice(vo);
            if (dic.ContainsKey(1))
            {
                Image_diam.gameObject.SetActive(true);
                Image_goldback.gameObject.SetActive(false);
                Text_price.color = new Color(1, 1, 0);
                Text_price.text = dic[1].ToString();
            }
            else
            {
                Image_diam.gameObject.SetActive(false);
                Image_goldback.gameObject.SetActive(true);
                Text_price.color = new Color(0, 1, 0);
                Text_price.text = dic[2].ToString();
            }
        }
    }

    /// <summary>
    /// Clicks on an empty row are ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (vo == null)
        {
            return;
        }
        FrameCore.instance.Model.getModel<ModelData>().pubindexHerovo = vo;
        FrameCore.instance.openView<View_PubHeroInfo>();
    }
}
