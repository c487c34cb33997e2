/*
 * Renders one row of a scrolling hero list. The base class supplies dataIndex, and resetdate turns
 * it into a HeroVO from ModelData.heroList. setData then fills the stats, status tags, name and
 * equipment icons, and finally calls TimeRun for the deployed mark and the teaching cooldown bar.
 * The row keeps the last HeroVO it drew and skips redrawing the same object unless forced.
 * Clicking the row hands that HeroVO to ModelData.HeroindexVO and opens View_HeroInfo.
 */
using wage;
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeroNodes : VerticalScrollNode, UnityEngine.EventSystems.IPointerClickHandler {
    /// <summary>
    /// Last hero drawn, compared by reference to skip redundant redraws; null means the row is
    /// hidden or was never filled.
    /// </summary>
    HeroVO vo;
    HeroGroup hero;
    ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    Model_Hero modelHero = FrameCore.instance.Model.getModel<Model_Hero>();

    public Image Image_back {
        get;
        set;
    }
    public Text Text_bt1 {
        get;
        set;
    }
    public Text Text_bt2 {
        get;
        set;
    }
    public Text Text_bt3 {
        get;
        set;
    }
    public Text Text_bt4 {
        get;
        set;
    }
    public Text Text_bt5 {
        get;
        set;
    }
    public Text Text_bt6 {
        get;
        set;
    }
    public Text Text_v1 {
        get;
        set;
    }
    public Text Text_v2 {
        get;
        set;
    }
    public Text Text_v3 {
        get;
        set;
    }
    public Text Text_v4 {
        get;
        set;
    }
    public Text Text_v5 {
        get;
        set;
    }
    public Text Text_v6 {
        get;
        set;
    }
    public Text Text_name {
        get;
        set;
    }
    public Canvas Canvas_hero {
        get;
        set;
    }
    public Canvas Canvas_tiao {
        get;
        set;
    }
    public Image Image_ZHTag {
        get;
        set;
    }
    public Image Image_RJTag {
        get;
        set;
    }
    public Image Image_zhuli {
        get;
        set;
    }
    public Image Image_chuzhan {
        get;
        set;
    }
    public Image Image_zhuangbei1 {
        get;
        set;
    }
    public Image Image_zhuangbei2 {
        get;
        set;
    }
    public Image Image_zhuangbei3 {
        get;
        set;
    }
    public Text Text_KDR {
        get;
        set;
    }
    public Text Text_BKDR {
        get;
        set;
    }
    public Image Image_JDTBack {
        get;
        set;
    }
    public Image Image_JDTBar {
        get;
        set;
    }
    public Text Text_Time {
        get;
        set;
    }

    void Awake () {
        //ini
        ViewMapping.mapping (this, gameObject);
        // The lines below read Canvas_hero and the other view properties, so they depend on the
        // mapping call above having run first; the progress bar and timer start hidden until
        // TimeRun finds a running cooldown.
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Image_JDTBack.gameObject.SetActive(false);
        Image_JDTBar.gameObject.SetActive(false);
        Text_Time.gameObject.SetActive(false);
    }
    /// <summary>
    /// 父类调用的刷数据
    /// </summary>
    public override void resetdate (bool force = false) {
        // Rows past the end of heroList get null, which setData turns into a hidden row; with 5
        // heroes, dataIndex 7 hides the node.
        HeroVO vo = null;
        if (dataIndex < model.heroList.Count) {
            vo = model.heroList [dataIndex];
        } else {
            vo = null;   
        }
        if (force) {
            setData(vo,force);
        } else {
            // Without force the row only redraws when its list slot now holds a different object.
            if (vo != this.vo) {
                setData(vo, false);
            }
        }
    }
    public void setData (HeroVO vo,bool force = false) {
        // A null hero hides the whole row and leaves the stored vo untouched.
        if (vo == null) {
            gameObject.SetActive (false);
            return;
        } else {
            gameObject.SetActive (true);
        }
        // Reached only for a visible row; the same object is skipped so scrolling does not rebuild
        // unchanged rows.
        if (!force && this.vo == vo) {
            return;
        }
        this.vo = vo;
        
        
        hero.setData (vo, true);
        // HeroApi may be null; it is only used for the name below, which then falls back to an
        // empty string.
        var HeroApi = Config.instance.getApiNode ("1a303c53321fa6c0c2481f125f9e3ea5", vo.CId) as HeroProfessionAPI;
        Text_v1.text = vo.Capacity.ToString ();
        Text_v2.text = vo.BATK.ToString ();
        Text_v3.text = vo.BHP.ToString ();
        Text_v4.text = vo.BPower.ToString ();
        Text_v5.text = vo.BWill.ToString ();
        Text_v6.text = vo.BKeen.ToString ();
        // Status 2 swaps the KDR text for BKDR and shows ZHTag, Status 1 shows RJTag, and Status 0
        // shows KDR with no tag.
        Text_KDR.gameObject.SetActive (!(vo.Status == 2));
        Text_BKDR.gameObject.SetActive (vo.Status == 2);
        Image_ZHTag.gameObject.SetActive (vo.Status == 2);
        Image_RJTag.gameObject.SetActive (vo.Status == 1);
        Text_name.text = vo.Name;
        // Id -1 uses the first background, hides Canvas_tiao and shows the plain name at x 196;
        // any other hero shows the profession name plus its generation, so Gene 3 gives "<name> -
        // 3代", placed at x 143.
        if (vo.Id == -1) {
            Image_back.sprite = Assets.getSprite ("assets/resources/uires/hero/bj_heroinf.png");
            Canvas_tiao.gameObject.SetActive(false);
            Text_name.text = vo.Name;
            Text_name.rectTransform.anchoredPosition = new Vector2(196, -16);
        } else {
            Image_back.sprite = Assets.getSprite ("assets/resources/uires/hero/bj_heroinf2.png");
            Canvas_tiao.gameObject.SetActive(true);
            string text = HeroApi!=null? HeroApi.Name : string.Empty;
            Text_name.text = "<color=#400017>" + text + " - </color>" +
            "<color=#1A68FF>" + vo.Gene.ToString() + "代</color>";
            Text_name.rectTransform.anchoredPosition = new Vector2(143, -16);
        }
        //设置主力
        if (vo.IsMain > 0) {
            Image_zhuli.gameObject.SetActive (true);
        } else {
            Image_zhuli.gameObject.SetActive (false);
        }
        // Shown here, but TimeRun, called at the end of setData, sets the final visibility.
        Image_chuzhan.gameObject.SetActive (true);
        //显示装备类型
        Image_zhuangbei1.gameObject.SetActive (false);
        Image_zhuangbei2.gameObject.SetActive (false);
        Image_zhuangbei3.gameObject.SetActive (false);
        // All three icons are hidden first and each equipped item turns its slot back on, so
        // duplicates of one type are harmless, and types other than SWORD, ARMOR and SHOES leave
        // no icon.
        for (int i = 0;i < vo.EquipmentList.Count;i++) {
            var equipment = EquipmentVO.createVO (vo.EquipmentList [i]);
            switch (equipment.WarehouseType) {
                case WarehouseType.SWORD:
                    Image_zhuangbei1.gameObject.SetActive (true);
                    break;
                case WarehouseType.ARMOR:
                    Image_zhuangbei2.gameObject.SetActive (true);
                    break;
                case WarehouseType.SHOES:
                    Image_zhuangbei3.gameObject.SetActive (true);
                    break;
            }
        }
        TimeRun();
    }
    #region 各个按钮相关代code
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) {
        if (vo == null) {
            return;
        }
        // HeroindexVO is set before openView because View_HeroInfo reads it when it opens.
        FrameCore.instance.Model.getModel<ModelData>().HeroindexVO = vo;
        FrameCore.instance.openView<View_HeroInfo>();
        // Steps 9002 and 15002 of the new-player guide advance on this click.
        if (model.user.NewValue == 9002) {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 15002) {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
    }
#endregion
    
    #region 状态处理
    public void TimeRun() {
        
        if (vo != null)
        {
            // List.Find returns 0 when nothing matches, so the deployed mark shows only when vo.Id
            // is in FormatHero and is not 0.
            if (modelHero.FormatHero.Find(delegate (int i) {
                return i == vo.Id;
            }) != 0)
            {
                Image_chuzhan.gameObject.SetActive(true);
            }
            else
            {
                Image_chuzhan.gameObject.SetActive(false);
            }
            //进度条的显示
            Image_JDTBack.gameObject.SetActive(vo.MatingTime > 0);
            Image_JDTBar.gameObject.SetActive(vo.MatingTime > 0);
            Text_Time.gameObject.SetActive(vo.MatingTime > 0);
            Text_Time.text = "任教CD中" + TimeFormat.toHMS(vo.MatingTime);
            if (vo.MatingTime > 0)
            {
                // The bar fills as the cooldown runs out: MatingTime 30 of MatingTimeAll 120 gives
                // 0.25 remaining and a width of 102 × 0.75 = 76.5, Min keeps it within 102 pixels,
                // and the height stays 12.
                double cooldown = Convert.ToDouble(vo.MatingTime)/ vo.MatingTimeAll;
                double width = 102 * (1-cooldown);
                Image_JDTBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Math.Min(102, (float)width), 12);
            }
            
        }
        else
        {
            Image_chuzhan.gameObject.SetActive(false);
        }
    }
    #endregion
}
