/*
 * Shows the player's gold, capacity, diamond and version in a top menu bar. On open it sends
 * server call 1001. The 1001 handler copies the model's gold into the displayed figure. The 1003
 * handler plays an effect whose callback adds the value it reports, floored at zero, to the
 * model's gold. Each advanceTime eases the displayed gold toward the model value, and timeRun
 * refreshes the capacity and diamond text.
 */
using wage;
using System;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class View_MenuTop : ViewBase {

    public  Image Image_back1 { get; set; }
    public  Image Image_back2 { get; set; }
    public  Image Image_back3 { get; set; }
    public  Text Text_gold { get; set; }
    public  Text Text_cap { get; set; }
    public  Text Text_diam { get; set; }
    public  Text Text_version { get; set; }
    public  Button Button_CapacityTip { get; set; }

    /// <summary>
    /// Gold figure currently on screen; it trails model.user.Gold so that changes animate instead
    /// of jumping.
    /// </summary>
    int shownGold = 0;
    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    protected override void initialize()
    {
        _LayerID = PanelLayer.Menu1;
        _keepOut = false;
        uiPath = "UIRes/Menu/View_MenuTop";
    }

    protected override void onCreate()
    {
        Button_CapacityTip.onClick.AddListener(CapacityTip);
        FrameCore.instance.addEvent("ServerData_1001", callback1001);
        FrameCore.instance.addEvent("ServerData_1003", callback1003);
    }

    void CapacityTip()
    {
        Core.View.openView<Alert_CapacityTip>();
    }

    protected override void onOpen()
    {
        Core.View.openView<View_HttpTest>();//预加载一个黑色的view
        Core.View.closeView<View_HttpTest>();//预加载一个黑色的view
        Core.call("1001");
        Text_version.text = Common.LocalVersion;
    }

    void callback1001(FrameEvent evt)
    {
        shownGold = model.user.Gold;
    }

    void callback1003(FrameEvent evt)
    {
        int addGold = model.user.getGold;
        EffectManager.getInstance().CreateEffect<MoveType2>(addGold, 10, 30, 170.0,-181,5,-9,500, 300,false,false,UpDataGold,null,"UIRes/Effect/HomeGold");
    }

    private  void UpDataGold(int value)
    {
        // Negative values are clamped to zero, so this callback can only raise gold.
        model.user.Gold = model.user.Gold + Math.Max(0,value);
    }

   
    public override void timeRun()
    {
        Text_cap.text = model.user.Capacity.ToString();
        Text_diam.text = model.user.Diam.ToString();
    }

    
    public override void advanceTime(int time)
    {
        if (shownGold != model.user.Gold)
        {
            // Each tick covers a quarter of the remaining gap, truncated by the int cast; for
            // example, going from 0 toward 1000 gives 250, then 437.
            shownGold = (int)Mathf.Lerp(shownGold, model.user.Gold, 0.25f); //四舍五入了 1000左右固定差3
        }
        // Truncation can leave a small gap that the lerp never closes, so any gap within 5 snaps
        // to the exact value.
        if (Math.Abs(shownGold - model.user.Gold) <= 5) {
            shownGold = model.user.Gold;
        }
        Text_gold.text = shownGold.ToString();

    }
}
