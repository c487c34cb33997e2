/*
 * Shows the user's capacity and per-minute drop, read from ModelData each time the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_CapacityTip : AlertBase
{

    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    public Text Text_count1 { get; set; }
    public Text Text_count2 { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_CapacityTip";
    }

    protected override void onOpen()
    {
        // The product is cut to an int before the ×1000; for example, 1.5 becomes 1, which shows
        // 1000.
        Text_count1.text = ((int)(model.user.Capacity * Common.GoldMax) * 1000).ToString();
        Text_count2.text = model.user.PerMinuteDrop.ToString();
    }

}
