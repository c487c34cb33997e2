/*
 * Collects a price and currency choice and hands them to a caller-supplied callback. formatView
 * switches between currency 2 (the default on open, also chosen via Button_JBSel) and currency 1
 * (via Button_XZSel), and it clears the price each time. priceChange keeps the fee label current
 * while the player types. okClick checks that the price parses, closes through the base, and then
 * passes type and price to the callback from setData.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_SellItem : AlertBase
{
    /// <summary>
    /// The selected currency, 1 or 2, as set by formatView and passed to callBack.
    /// </summary>
    private int type;

    private Action<int, int> callBack;

    public Text Text_titles { get; set; }

    public Image Image_JBSel { get; set; }

    public Image Image_XZSel { get; set; }

    public Button Button_JBSel { get; set; }

    public Button Button_XZSel { get; set; }

    public Image Image_JinBi { get; set; }

    public Image Image_XueZuan { get; set; }

    public Image Image_JinBi1 { get; set; }

    public Image Image_XueZuan1 { get; set; }

    public Text Text_jyf { get; set; }

    public InputField InputField_Price { get; set; }

    public Text Text_txt { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_SellItem";
    }

    protected override void onCreate()
    {
        base.onCreate();
        Button_JBSel.onClick.AddListener(jbCLick);
        Button_XZSel.onClick.AddListener(xzClick);
        InputField_Price.onValueChanged.AddListener(priceChange);
    }

    public void setData(Action<int, int> callBack, string title, int type)
    {
        this.callBack = callBack;
        Text_titles.text = title;
        // This type argument only picks the explanatory text and is separate from the currency
        // field. Values other than 1 to 3 leave the text unchanged.
        switch (type)
        {
            case 1:
                Text_txt.text = "设定价格（金币/血钻）来出售这个冒险者，其他玩家可以在市场中向你购买。";
                break;
            case 2:
                Text_txt.text = "设定训练费，让这个冒险者成为其他玩家的导师。其他玩家使用后你将获得（金币/血钻）。";
                break;
            case 3:
                Text_txt.text = "设定价格（金币/血钻）来出售这件装备，其他玩家可以在市场中向你购买。";
                break;
        }
    }

    protected override void onOpen()
    {
        formatView(2);
    }

    private void jbCLick()
    {
        formatView(2);
    }

    private void xzClick()
    {
        formatView(1);
    }

    private void priceChange(string value)
    {
        // The fee is 0.5% of the price, rounded down, with a minimum of 1: 1000 gives 5 and 150
        // gives 1. Text that fails to parse, including empty text, shows 0. Values above 999999
        // are clamped in the field, which raises this handler again with the clamped value.
        if (!long.TryParse(value, out long price))
        {
            Text_jyf.text = "0";
        }
        else if (price > 999999)
        {
            InputField_Price.text = "999999";
        }
        else
        {
            int fee = (int)Math.Floor(price * 0.005);
            Text_jyf.text = Math.Max(1, fee).ToString();
        }
    }

    private void formatView(int value)
    {
        type = value;
        Image_JBSel.gameObject.SetActive(value == 2);
        Image_XZSel.gameObject.SetActive(value == 1);
        Button_JBSel.gameObject.SetActive(value == 1);
        Button_XZSel.gameObject.SetActive(value == 2);
        Image_JinBi.gameObject.SetActive(value == 2);
        Image_XueZuan.gameObject.SetActive(value == 1);
        Image_JinBi1.gameObject.SetActive(value == 2);
        Image_XueZuan1.gameObject.SetActive(value == 1);
        InputField_Price.text = string.Empty;
        Text_jyf.text = "0";
    }

    protected override void okClick()
    {
        if (!int.TryParse(InputField_Price.text, out int price))
        {
            Core.Msg.addMsg("请输入价格");
        }
        else
        {
            base.okClick();
            callBack(type, price);
        }
    }
}
