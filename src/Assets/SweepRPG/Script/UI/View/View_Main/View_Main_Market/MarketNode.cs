/*
 * Draws one row of the market's scrolling list as either a hero listing or an equipment listing,
 * and opens the matching detail view when the row is clicked. resetdate maps the row's dataIndex
 * to an entry in ModelData. It uses the hero list or the equipment list depending on
 * View_Main_Market.type, then hands that entry to setData. setData hides the row when there is no
 * entry, and otherwise fills either the hero panel or the equipment panel. A click copies the
 * shown entry into ModelData.MarketNodeVO, the shared slot that both detail views read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using wage;

public class MarketNode : VerticalScrollNode, IPointerClickHandler
{
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    public Canvas HeroNode { get; set; }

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

    public Text Text_v7 { get; set; }

    public Image Image_goldback { get; set; }

    public Image Image_diam { get; set; }

    public Text Text_price { get; set; }

    public Canvas Canvas_hero { get; set; }

    public Canvas EquipNode { get; set; }

    public Canvas Canvas_Equip { get; set; }

    public Canvas Canvas_EquipMixture { get; set; }

    public Image Image_goldback2 { get; set; }

    public Image Image_diam2 { get; set; }

    public Text Text_price2 { get; set; }

    public Text Text_equipName { get; set; }

    /// <summary>
    /// Entry currently drawn. It is compared by reference to skip redundant redraws, and
    /// OnPointerClick reads it.
    /// </summary>
    private TrainHeroVO vo;
    private HeroGroup hero;
    private EquipNode EquipIcon;
    private Canvas_EquipMixture Mixture;

    void Awake()
    {
        // Runs first because the next three lines dereference Canvas_hero, Canvas_Equip and
        // Canvas_EquipMixture.
        ViewMapping.mapping(this, this.gameObject);
        this.hero = this.Canvas_hero.gameObject.AddComponent<HeroGroup>();
        this.EquipIcon = this.Canvas_Equip.gameObject.AddComponent<EquipNode>();
        this.Mixture = Canvas_EquipMixture.gameObject.AddComponent<Canvas_EquipMixture>();
    }

    public override void resetdate(bool force = false)
    {
        TrainHeroVO vo;
        // Type 0 reads marketHeroList and any other value reads marketEquipList. An index at or
        // past the end gives null, e.g. dataIndex 5 with 5 entries, so the row hides itself.
        if (View_Main_Market.type == 0)
        {
            if (this.dataIndex < this.model.marketHeroList.Count)
                vo = this.model.marketHeroList[this.dataIndex];
            else
                vo = null;
        }
        else
        {
            if (this.dataIndex < this.model.marketEquipList.Count)
                vo = this.model.marketEquipList[this.dataIndex];
            else
                vo = null;
        }
        // Without force the row is redrawn only when the entry is a different object; force
        // redraws even the same one.
        if (force)
            this.setData(vo, force);
        else if (vo != this.vo)
            this.setData(vo);
    }

    public void setData(TrainHeroVO vo, bool force = false)
    {
        if (vo == null)
        {
            this.vo = null;
            this.gameObject.SetActive(false);
        }
        else
        {
            // Activated before the early return so that a row hidden earlier reappears even when
            // its entry is unchanged.
            this.gameObject.SetActive(true);
            if (!force && this.vo == vo)
                return;
            this.vo = vo;
            // A non-null hero selects the hero panel; otherwise the entry is treated as equipment
            // and vo.equip is read.
            if (vo.hero != null)
            {
                this.HeroNode.gameObject.SetActive(true);
                this.EquipNode.gameObject.SetActive(false);
                this.hero.setData(vo.hero, true);
                HeroProfessionAPI api = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", vo.hero.CId) as HeroProfessionAPI;
                this.Text_v1.text = vo.hero.Capacity.ToString();
                this.Text_v2.text = vo.hero.BATK.ToString();
                this.Text_v3.text = vo.hero.BHP.ToString();
                this.Text_v4.text = vo.hero.BPower.ToString();
                this.Text_v5.text = vo.hero.BWill.ToString();
                this.Text_v6.text = vo.hero.BKeen.ToString();
                this.Text_v7.text = vo.hero.Gene.ToString() + "代";
                // Type 1 shows the diamond icon, Type 2 the gold background, and Type 0 hides the
                // price text.
                this.Image_diam.gameObject.SetActive(vo.Type == 1);
                this.Image_goldback.gameObject.SetActive(vo.Type == 2);
                this.Text_price.gameObject.SetActive(vo.Type != 0);
                this.Text_price.text = vo.Price.ToString();
            }
            else
            {
                this.HeroNode.gameObject.SetActive(false);
                this.EquipNode.gameObject.SetActive(true);
                this.Image_diam2.gameObject.SetActive(vo.Type == 1);
                this.Image_goldback2.gameObject.SetActive(vo.Type == 2);
                this.Text_price2.gameObject.SetActive(vo.Type != 0);
                this.Text_equipName.text = vo.equip.Name;
                this.Text_equipName.color = EquipTools.getEquipColor(vo.equip.Color);
                EquipIcon.SetData(vo.equip, null);
                Mixture.setEquipmentData(vo.equip);
                // Type 1 prices are wrapped in red rich-text tags and every other type in yellow.
                if (vo.Type == 1)
                    this.Text_price2.text = ("<color=#ff0000>" + vo.Price.ToString() + "</color>");
                else
                    this.Text_price2.text = ("<color=#ffff00>" + vo.Price.ToString() + "</color>");
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (vo == null)
            return;
        // Must be set before openView, because both detail views read MarketNodeVO when they fill
        // themselves.
        FrameCore.instance.Model.getModel<ModelData>().MarketNodeVO = this.vo;
        if (vo.hero != null)
            FrameCore.instance.openView<View_MarketInfo>();
        else
            FrameCore.instance.openView<View_MarketInfo_Equip>();
    }
    
}
