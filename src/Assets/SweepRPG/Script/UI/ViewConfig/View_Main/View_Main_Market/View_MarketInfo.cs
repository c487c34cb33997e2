/*
 * Detail popup for a hero listing held in ModelData.MarketNodeVO, with a press-and-hold button
 * that swaps the display to a second hero fetched from the server. indexVO is the hero currently
 * drawn: LookUp sets it to the listing's own hero. LookDown either sends call 4008 or reuses the
 * cached addVO, and the ServerData_4008 handler caches and shows the reply. setData redraws from
 * indexVO and the listing, recomputes CanBuy from the player's pay count and balance, and sends
 * call 4005; the ServerData_4005 handler fills the second attribute panel. Both events are
 * subscribed in onOpen and removed in closeView.
 */
using System;
using wage;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class View_MarketInfo : ViewBase
{
    public Image Image_back { get; set; }

    public Text Text_name { get; set; }

    public Text Text_sdCount { get; set; }

    public Canvas Canvas_hero { get; set; }

    public Canvas HeroAttribute { get; set; }

    public Canvas HeroAttribute2 { get; set; }

    public Button Button_close { get; set; }

    public Canvas EquipNode0 { get; set; }

    public Canvas EquipNode1 { get; set; }

    public Canvas EquipNode2 { get; set; }

    public Button Button_buy { get; set; }

    public Image Image_btngold { get; set; }

    public Image Image_btndiam { get; set; }

    public Text Text_btnprice { get; set; }

    public Image Image_Tip { get; set; }

    public Button Button_look { get; set; }

    /// <summary>
    /// Set only by setData; BuyHero sends nothing while it is false.
    /// </summary>
    private bool CanBuy = false;

    private EquipNode equip0;
    private EquipNode equip1;
    private EquipNode equip2;
    private HeroGroup hero;
    private HeroAttribute Attribute;
    private HeroAttribute2 Attribute2;

    /// <summary>
    /// Hero built from the 4008 reply, cached until closeView so that repeated presses skip the
    /// server call.
    /// </summary>
    private HeroVO addVO;
    /// <summary>
    /// Hero used by setData for the portrait, the first attribute panel and the buy-button check.
    /// </summary>
    private HeroVO indexVO;

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_3;
        this.uiPath = "UIRes/market/View_MarketInfo";
    }

    protected override void onCreate()
    {
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        Attribute = HeroAttribute.gameObject.AddComponent<HeroAttribute>();
        Attribute2 = HeroAttribute2.gameObject.AddComponent<HeroAttribute2>();
        equip0 = EquipNode0.gameObject.AddComponent<EquipNode>();
        equip1 = EquipNode1.gameObject.AddComponent<EquipNode>();
        equip2 = EquipNode2.gameObject.AddComponent<EquipNode>();
        // MouseEvent reports press and release separately, so holding the button shows the other
        // hero and releasing it restores the listing's own hero.
        Button_look.gameObject.AddComponent<MouseEvent>();
        Button_look.GetComponent<MouseEvent>().DownAction = LookDown;
        Button_look.GetComponent<MouseEvent>().UpAction = LookUp;
        Button_buy.onClick.AddListener(BuyHero);
        Button_close.onClick.AddListener(closeView);
    }

    protected override void onOpen()
    {
        // Draws the listing's hero before any press and resets any indexVO left over from a
        // previous opening.
        LookUp();
        Core.addEvent("ServerData_4008", ServerData_4008);
        Core.addEvent("ServerData_4005", ServerData_4005);
    }

    public override void closeView()
    {
        // Clearing the cache makes the next opening request 4008 again instead of showing a hero
        // tied to an earlier listing.
        this.addVO = null;
        Core.removeEvent("ServerData_4008", ServerData_4008);
        Core.removeEvent("ServerData_4005", ServerData_4005);
        base.closeView();
    }

    private void setData()
    {
        if (this.model.MarketNodeVO != null)
        {
            // Name, generation and equipment always come from the listing's hero, while the
            // portrait, attributes and buy button follow indexVO.
            HeroProfessionAPI api = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", model.MarketNodeVO.hero.CId) as HeroProfessionAPI;
            CanBuy = false;
            this.Text_name.text = (api == null ? model.MarketNodeVO.hero.Name : api.Name);
            this.Text_sdCount.text = model.MarketNodeVO.hero.Gene.ToString() + "代";
            this.hero.setData(this.indexVO, true);
            this.Attribute.setData(api, this.indexVO, false);
            // Buy is offered only when the drawn hero's Status is 2.
            Button_buy.gameObject.SetActive(indexVO.Status == 2);
            // The checks run in order. A pay count of zero or less blocks buying and shows the
            // tip. Next comes a short diamond balance for Type 1, then a short gold balance for
            // Type 2. CanBuy becomes true only when all of them pass; for example, Type 2 with
            // Price 500 and Gold 300 gives the gold-short label.
            if (model.user.PayCount <= 0)
            {
                Image_Tip.gameObject.SetActive(true);
                this.Text_btnprice.text = model.MarketNodeVO.Price.ToString() + "无法招募";
                this.Text_btnprice.GetComponent<Outline>().effectColor = new Color(0.52f, 0.03f, 0.03f, 1);
                this.Text_btnprice.GetComponent<Shadow>().effectColor = new Color(0.44f, 0, 0, 1);
            }
            else if (model.MarketNodeVO.Type == 1 && model.user.Diam < model.MarketNodeVO.Price)
            {
                Image_Tip.gameObject.SetActive(false);
                this.Text_btnprice.text = model.MarketNodeVO.Price.ToString() + "血钻不足";
                this.Text_btnprice.GetComponent<Outline>().effectColor = new Color(0.52f, 0.03f, 0.03f, 1);
                this.Text_btnprice.GetComponent<Shadow>().effectColor = new Color(0.44f, 0, 0, 1);
            }
            else if (model.MarketNodeVO.Type == 2 && model.user.Gold < model.MarketNodeVO.Price)
            {
                Image_Tip.gameObject.SetActive(false);
                this.Text_btnprice.text = model.MarketNodeVO.Price.ToString() + "金币不足";
                this.Text_btnprice.GetComponent<Outline>().effectColor = new Color(0.52f, 0.03f, 0.03f, 1);
                this.Text_btnprice.GetComponent<Shadow>().effectColor = new Color(0.44f, 0, 0, 1);
            }
            else
            {
                CanBuy = true;
                Image_Tip.gameObject.SetActive(false);
                this.Text_btnprice.text = model.MarketNodeVO.Price.ToString() + "立即招募";
                this.Text_btnprice.GetComponent<Outline>().effectColor = new Color(0.05f, 0.25f, 0.6f, 1);
                this.Text_btnprice.GetComponent<Shadow>().effectColor = new Color(0.2f, 0.3f, 0.58f, 1);
            }
            this.Image_btndiam.gameObject.SetActive(model.MarketNodeVO.Type == 1);
            this.Image_btngold.gameObject.SetActive(model.MarketNodeVO.Type == 2);
            // Sent on every redraw, so each press and each release requests it again.
            Core.call("4005", new Dictionary<string, string>() {
                {"id",model.MarketNodeVO.hero.Id.ToString()}
            });
            // All three slots are hidden first so that slots from a previous hero don't linger
            // when the new list is shorter.
            this.equip0.gameObject.SetActive(false);
            this.equip1.gameObject.SetActive(false);
            this.equip2.gameObject.SetActive(false);
            if (model.MarketNodeVO.hero.EquipmentList.Count == 0)
                return;
            for(int i=0;i<model.MarketNodeVO.hero.EquipmentList.Count;i++)
            {
                EquipmentVO vo = EquipmentVO.createVO(model.MarketNodeVO.hero.EquipmentList[i]);
                // WarehouseType picks the slot by property name: 1 goes to EquipNode0 and 3 to
                // EquipNode2. The EquipNode component was added to each slot in onCreate.
                EquipNode node = (this.GetType().GetProperty("EquipNode" + (vo.WarehouseType - 1)).GetValue(this, null) as Canvas).GetComponent<EquipNode>();
                node.gameObject.SetActive(true);
                node.SetData(vo, null);
            }
        }
    }

    private void BuyHero()
    {
        if (!CanBuy)
            return;
        // Balances are read again at click time, so a change since setData ends in an alert
        // instead of a request.
        if (model.MarketNodeVO.Type == 1 && model.user.Diam < model.MarketNodeVO.Price)
        {
            Alert.showTextAlert("提示", "你的血钻不足", null, "确定");
            return;
        }
        else if (model.MarketNodeVO.Type == 2 && model.user.Gold < model.MarketNodeVO.Price)
        {
            Alert.showTextAlert("提示", "你的金币不足", null, "确定");
            return;
        }
        // Sends the listing Id, whereas call 4005 uses the hero's Id.
        Core.call("5004", new Dictionary<string, string>() { { "id", model.MarketNodeVO.Id.ToString() } });
    }

    private void ServerData_4005(FrameEvent evt)
    {
        this.Attribute2.setData(model.MarketNodeVO.hero, model.heroMentorList, model.heroDiscipleList);
    }

    private void LookDown()
    {
        if (this.addVO == null)
            Core.call("4008", new Dictionary<string, string>()
            {
                {"t1","2"},
                {"t2", "1"},
                {"id",model.MarketNodeVO.Id.ToString()}
            });
        else
        {
            this.indexVO = addVO;
            setData();
            Attribute.setOtherState(true);
        }
    }

    private void LookUp()
    {
        this.indexVO = this.model.MarketNodeVO.hero;
        setData();
        Attribute.setOtherState(false);
    }

    private void ServerData_4008(FrameEvent evt)
    {
        // The reply is both cached and drawn, and the attribute panel is switched to its
        // other-hero state.
        this.indexVO = this.addVO = HeroVO.createVO(evt.data as JsonData, null);
        setData();
        Attribute.setOtherState(true);
    }
}
