/*
 * Offers two ways to buy research, one priced in gold and one in iron, each on its own button.
 * setData stores both prices and labels each button as price/balance, yellow when affordable and
 * red when not. Each button checks its balance again, then calls 1101 with type 1 or 2 and closes.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TechResearch : AlertBase
{
    private int _price1;
    private int _price2;
    private ModelData modeldata = wage.FrameCore.instance.Model.getModel<ModelData>();
    public Button Button_gold { get; set; }

    public Button Button_xz { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TechResearch";
    }

    protected override void onCreate()
    {
        base.onCreate();
        Button_gold.onClick.AddListener(ResearchPoint1);
        Button_xz.onClick.AddListener(ResearchPoint2);
    }

    public void setData(int price1, int price2)
    {
        _price1 = price1;
        _price2 = price2;
        // For example, a price of 300 with 250 gold renders the price in red as 300/250.
        string color = _price1 <= modeldata.user.Gold ? "<color=#ffff00>" : "<color=#ff0000>";
        string color2 = _price2 <= modeldata.user.Iron ? "<color=#ffff00>" : "<color=#ff0000>";
        Button_gold.gameObject.GetComponentInChildren<Text>().text = color + price1 + "</color>/" + modeldata.user.Gold;
        Button_xz.gameObject.GetComponentInChildren<Text>().text = color2 + price2 + "</color>/" + modeldata.user.Iron;
    }

    private void ResearchPoint1()
    {
        // The balance is read again at click time. An unaffordable choice shows a message and
        // keeps the popup open.
        if (_price1 > modeldata.user.Gold)
        {
            Core.Msg.addMsg("数量不足");
            return;
        }

        FrameCore.instance.call("1101", new LogicParam {{"type", "1"}});
        closeView();
    }

    private void ResearchPoint2()
    {
        if (_price2 > modeldata.user.Iron)
        {
            Core.Msg.addMsg("数量不足");
            return;
        }

        FrameCore.instance.call("1101", new LogicParam {{"type", "2"}});
        closeView();
    }
}
