/*
 * Shows the detail popup for the pub hero stored in ModelData.pubindexHerovo, with its name,
 * portrait, attributes and a buy button priced in diamonds or gold. Holding the look button swaps
 * the display to a second hero that is fetched once by call 4008 and cached in addVO until the
 * view closes; releasing the button returns to the pub hero. timeRun refreshes the price on every
 * 30th tick and the drop countdown on every tick. Buying sends call 3002 with the id of the hero
 * currently shown.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;
using Mountain;

public class View_PubHeroInfo : ViewBase
{
    public Image Image_back { get; set; }

    public Text Text_name { get; set; }

    public Canvas Canvas_hero { get; set; }

    public Canvas Canvas_price { get; set; }

    public Canvas HeroAttribute { get; set; }

    public Canvas HeroAttribute2 { get; set; }

    public Button Button_close { get; set; }

    public Button Button_buy { get; set; }

    public Button Button_look { get; set; }

    public Image Image_btngold { get; set; }

    public Image Image_btndiam { get; set; }

    public Text Text_btnt1 { get; set; }

    public Text Text_btnprice { get; set; }

    private HeroGroup hero;
    private HeroPriceGroup heroprice;
    private HeroAttribute Attribute;
    private HeroAttribute2 Attribute2;
    private HeroVO addVO;
    private HeroVO indexVO;
    /// <summary>
    /// Tick counter for timeRun; because it starts at 1, the first price refresh comes on the 29th
    /// call and later ones every 30 calls.
    /// </summary>
    private int updatepricetime = 1;
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    protected override void initialize()
    {
        _waitSend = true;
        _LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/Pub/View_PubHeroInfo";
    }

    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Attribute = HeroAttribute.gameObject.AddComponent<HeroAttribute>();
        Attribute2 = HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();
        heroprice = Canvas_price.gameObject.AddComponent<HeroPriceGroup>();
        Button_look.gameObject.AddComponent<MouseEvent>();
        Button_close.onClick.AddListener(closeView);
        Button_buy.onClick.AddListener(buyClick);
        Button_look.GetComponent<MouseEvent>().DownAction = LookDown;
        Button_look.GetComponent<MouseEvent>().UpAction = LookUp;
    }

    protected override void onOpen()
    {
        LookUp();
        // The listener is added on every open and removed in closeView, so it is live only while
        // the view is open.
        Core.addEvent("ServerData_4008", ServerData_4008);
    }

    public override void closeView()
    {
        // Clearing addVO makes the first look press after the next open request the second hero
        // again.
        addVO = null;
        Core.removeEvent("ServerData_4008", ServerData_4008);
        base.closeView();
    }

    private void setData()
    {
        if (indexVO != null)
        {
            HeroProfessionAPI pr = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", indexVO.CId) as HeroProfessionAPI;
            Text_name.text = pr.Name;
            hero.setData(indexVO, true);
            Attribute.setData(pr, indexVO);
            setHeroprice();
            Attribute2.setData(indexVO,new System.Collections.Generic.List<HeroVO>(),new System.Collections.Generic.List<HeroVO>());
        }
    }

    private void setHeroprice()
    {
        if (indexVO != null)
        {
            System.Collections.Generic.Dictionary<int, int> dic = Formula.GetPrice(indexVO);
            if (dic.ContainsKey(1))
            {
                Image_btndiam.gameObject.SetActive(true);
                Image_btngold.gameObject.SetActive(false);
                Text_btnprice.text = dic[1].ToString();
            }
            else
            {
                Image_btndiam.gameObject.SetActive(false);
                Image_btngold.gameObject.SetActive(true);
                Text_btnprice.text = dic[2].ToString();
            }
            heroprice.setData(indexVO, dic);
        }
    }

    public override void timeRun()
    {
        updatepricetime++;
        if (updatepricetime % 30 == 0)
        {
            setHeroprice();
        }
        heroprice.timeRun();
    }

    private void buyClick()
    {
        if (indexVO != null)
        {
            Core.call("3002", new System.Collections.Generic.Dictionary<string, string>() { { "id", indexVO.Id + "" } });
        }
    }

    /// <summary>
    /// The first press only sends the request and changes nothing on screen; ServerData_4008 shows
    /// the result when it arrives, and later presses reuse addVO.
    /// </summary>
    private void LookDown()
    {
        if (addVO == null)
        {
            Core.call("4008", new System.Collections.Generic.Dictionary<string, string>() { { "t1", "1" }, { "t2", "1" }, { "id", indexVO.Id + "" } });
        }
        else
        {
            indexVO = addVO;
            setData();
            Attribute.setOtherState(true);
        }
    }

    /// <summary>
    /// Restores the pub hero from the model; onOpen also calls this, which then shows the view.
    /// </summary>
    private void LookUp()
    {
        indexVO = model.pubindexHerovo;
        setData();
        Attribute.setOtherState(false);
        ShowView();
    }

    /// <summary>
    /// Builds the hero from the reply's JSON, caches it in addVO and displays it with the
    /// other-hero state set.
    /// </summary>
    void ServerData_4008(FrameEvent evt)
    {
        indexVO = addVO = HeroVO.createVO(evt.data as LitJson.JsonData);
        setData();
        Attribute.setOtherState(true);
    }
}
