/*
 * Detail popup for an equipment listing held in ModelData.MarketNodeVO, filled once in onOpen. It
 * draws the icon, the name in its quality colour, a durability bar, property and enchantment
 * panels, and the buy button. The button's label and the CanBuy flag follow the same pay-count and
 * balance checks as the hero detail view. BuyEquip repeats the balance check before sending call
 * 5004 with the listing Id.
 */
using System;
using wage;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class View_MarketInfo_Equip : ViewBase
{
    public Text Text_EquipName { get; set; }
    public Canvas EquipNode { get; set; }
    public Image Image_Bar { get; set; }

    public Text Text_BarValue { get; set; }

    public Canvas Canvas_EquipProperty { get; set; }

    public Canvas Canvas_EquipEnchantment { get; set; }

    public Button close { get; set; }

    public Button Button_buy { get; set; }

    public Image Image_btngold { get; set; }

    public Image Image_btndiam { get; set; }

    public Text Text_btnprice { get; set; }

    public Image Image_Tip { get; set; }

    /// <summary>
    /// Recomputed on each onOpen; BuyEquip does nothing while it is false.
    /// </summary>
    private bool CanBuy = false;

    private EquipNode equip;
    private Canvas_EquipProperty property1;
    private Canvas_EquipEnchantment property2;

    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        this._LayerID = PanelLayer.POPUP_3;
        this.uiPath = "UIRes/market/View_MarketInfo_Equip";
    }

    protected override void onCreate()
    {
        this.equip = EquipNode.gameObject.AddComponent<EquipNode>();
        this.property1 = this.Canvas_EquipProperty.gameObject.AddComponent<Canvas_EquipProperty>();
        this.property2 = this.Canvas_EquipEnchantment.gameObject.AddComponent<Canvas_EquipEnchantment>();
        this.Button_buy.onClick.AddListener(BuyEquip);
        this.close.onClick.AddListener(closeView);
    }

    protected override void onOpen()
    {
        // With no listing set, nothing is redrawn and the widgets keep their earlier contents.
        if (this.model.MarketNodeVO != null)
        {
            CanBuy = false;
            // Order matters: the pay-count block wins over a short balance, so PayCount 0 shows
            // the tip even when diamonds suffice.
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
            equip.SetData(model.MarketNodeVO.equip, null);
            // Durability is shown against a fixed maximum of 50.
            this.Text_BarValue.text = "耐久度 " + model.MarketNodeVO.equip.Durable.ToString() + "/50";
            var sizeDelta = this.Image_Bar.GetComponent<RectTransform>().sizeDelta;
            // Bar width is the durability fraction of 246, capped at full. For example, Durable 25
            // gives 0.5 × 246 = 123, and Durable 60 gives min(1, 1.2) × 246 = 246. Dividing by
            // 50.0 keeps the fraction from being truncated to 0.
            sizeDelta.x = (float)(Math.Min(1, model.MarketNodeVO.equip.Durable / 50.0)) * 246;
            this.Image_Bar.GetComponent<RectTransform>().sizeDelta = sizeDelta;
            this.Text_EquipName.text = model.MarketNodeVO.equip.Name;
            this.Text_EquipName.color = EquipTools.getEquipColor(model.MarketNodeVO.equip.Color);
            this.property1.setEquipmentData(model.MarketNodeVO.equip);
            this.property2.setEquipmentData(model.MarketNodeVO.equip);
            // Type 1 shows the diamond icon and Type 2 the gold icon; Type 0 shows neither.
            this.Image_btndiam.gameObject.SetActive(model.MarketNodeVO.Type == 1);
            this.Image_btngold.gameObject.SetActive(model.MarketNodeVO.Type == 2);
        }
    }

    private void BuyEquip()
    {
        if (!CanBuy)
            return;
        // Balances are rechecked at click time, so a change after onOpen gives an alert rather
        // than a request.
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
        Core.call("5004", new Dictionary<string, string>() { { "id", model.MarketNodeVO.Id.ToString() } });
    }
}
