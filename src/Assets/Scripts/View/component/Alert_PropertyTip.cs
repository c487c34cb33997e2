/*
 * Declares the three text fields of a property tip panel and sets its layer and prefab path.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_PropertyTip : AlertBase
{
    public Text Text_msg1 { get; set; }
    public Text Text_msg2 { get; set; }
    public Text Text_msg3 { get; set; }
    

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_PropertyTip";
    }

}
