/*
 * Renders one hero row in the tutor-selection lists and handles its two interactions. Tapping the
 * row opens a detail view, while the switch button adds or removes the hero as a tutor in
 * Model_Train. setData stores the hero, server id and price data and fills the stat texts, then
 * setHeroprice picks one of three price or cooldown panels and isSelected sets the switch.
 * Subclasses supply resetdate to pull their hero from a list, and timeRun keeps the cooldown text
 * current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using wage;

public class TrainNode : VerticalScrollNode, IPointerClickHandler
{

    public Image Image_Selected { get; set; }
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

    public Canvas Canvas_hero { get; set; }

    public Canvas Canvas_zu1 { get; set; }
    public Canvas Canvas_zu2 { get; set; }
    public Canvas Canvas_zu3 { get; set; }

    public Button Button_qiehuan { get; set; }
    public Image Image_btntiao { get; set; }

    /// <summary>
    /// Id, price type and price of the listing; rows for the player's own heroes get 0 for all
    /// three.
    /// </summary>
    public int serverid;

    /// <summary>
    /// 0 shows the plain panel; 1 and 2 show the priced panel with different currency styling.
    /// </summary>
    public int pricetype = 1;
    public int price = 0;

    protected HeroVO vo;

    protected HeroGroup hero;

    protected ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    protected Model_Train modeltrain = FrameCore.instance.Model.getModel<Model_Train>();

    public TrainNode_zu1 zu1;
    public TrainNode_zu2 zu2;
    public TrainNode_zu3 zu3;

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Button_qiehuan.onClick.AddListener(btnClick);

        zu1 = Canvas_zu1.gameObject.AddComponent<TrainNode_zu1>();

        zu2 = Canvas_zu2.gameObject.AddComponent<TrainNode_zu2>();

        zu3 = Canvas_zu3.gameObject.AddComponent<TrainNode_zu3>();
    }

    /// <summary>
    /// A null hero hides the row and leaves its previous fields unchanged.
    /// </summary>
    public virtual void setData(HeroVO vo, int id, int type, int price)
    {
        if (vo == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        this.serverid = id;
        this.pricetype = type;
        this.price = price;

        this.vo = vo;


        hero.setData(vo, true);


        HeroProfessionAPI api = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", vo.CId) as HeroProfessionAPI;
        Text_v1.text = vo.Capacity.ToString();
        Text_v2.text = vo.BATK.ToString();
        Text_v3.text = vo.BHP.ToString();
        Text_v4.text = vo.BPower.ToString();
        Text_v5.text = vo.BWill.ToString();
        Text_v6.text = vo.BKeen.ToString();


        setHeroprice();

        isSelected();
    }

    //设置租金
    public void setHeroprice()
    {
        // A positive MatingTime means cooldown, so the countdown panel replaces any price; a
        // pricetype outside 0 to 2 leaves the panels as they were.
        if(vo!=null)
        {
            if (vo.MatingTime <= 0)
            {
                switch (pricetype)
                {
                    case 0:
                        Canvas_zu1.gameObject.SetActive(true);
                        Canvas_zu2.gameObject.SetActive(false);
                        Canvas_zu3.gameObject.SetActive(false);
                        break;
                    case 1:
                        Canvas_zu1.gameObject.SetActive(false);
                        Canvas_zu2.gameObject.SetActive(false);
                        Canvas_zu3.gameObject.SetActive(true);
                        // Types 1 and 2 share this panel, and zu3 styles it by the type passed
                        // here.
                        zu3.setData(1, price);
                        break;
                    case 2:
                        Canvas_zu1.gameObject.SetActive(false);
                        Canvas_zu2.gameObject.SetActive(false);
                        Canvas_zu3.gameObject.SetActive(true);
                        zu3.setData(2, price);
                        break;
                }
            }
            else
            {
                Canvas_zu1.gameObject.SetActive(false);
                Canvas_zu2.gameObject.SetActive(true);
                Canvas_zu3.gameObject.SetActive(false);
                zu2.setTime(vo.MatingTime, vo.MatingTimeAll);
            }
        }   
    }


    public virtual void isSelected()
    {
        // The switch knob sits at x 25 for a chosen tutor and at -25 otherwise.
        bool isselected = modeltrain.hasTutor(vo);

        Image_Selected.gameObject.SetActive(isselected);

        if (isselected)
        {
            Image_btntiao.rectTransform.anchoredPosition = new Vector2(25, -1);
        }
        else
        {
            Image_btntiao.rectTransform.anchoredPosition = new Vector2(-25, -1);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (vo == null)
        {
            return;
        }

        // The selection is written to both models before openView is called.
        modeltrain.indexid = serverid;
        modeltrain.indextype = pricetype;
        modeltrain.indexprice = price;

        modeltrain.indexhero = vo;

        model.pubindexHerovo = vo;

        FrameCore.instance.openView<View_TrainHeroInfo>();
    }

    private void btnClick()
    {
        // A chosen hero is removed; otherwise it is added only when fewer than three tutors are
        // chosen and it is off cooldown. Either change dispatches TrainHeroListUpdata, which
        // View_TrainHero uses to refresh its title, slots and fees.
        bool b = modeltrain.hasTutor(vo);

        if (b == true)
        {
            modeltrain.removeTutor(TrainHeroVO.createVO(vo, serverid, pricetype, price));
            FrameCore.instance.dispatchEvent("TrainHeroListUpdata", null);
        }
        else
        {
            if(modeltrain.tutorlist.Count>=3)
            {
                Alert.showTextAlert("提示", "已经选择了三位导师", null, "确定");
                return;
            }


            if (vo.MatingTime > 0)
            {
                // A hero on cooldown opens the cooldown alert with its remaining and total time
                // instead of being added.
                FrameCore.instance.openView<Alert_TrainCD>();
                FrameCore.instance.View.getView<Alert_TrainCD>().setData(vo.MatingTime, vo.MatingTimeAll);
                return;
            }

            modeltrain.addTutor(TrainHeroVO.createVO(vo, serverid, pricetype, price));
            FrameCore.instance.dispatchEvent("TrainHeroListUpdata", null);
        }


      
        
    }

    /// <summary>
    /// Refreshes the countdown on every call, whether or not the cooldown panel is showing.
    /// </summary>
    public override void timeRun()
    {
        if(vo!=null)
        {
            zu2.setTime(vo.MatingTime, vo.MatingTimeAll);
        }
        
    }
}
