/*
 * Confirms a reset that costs 50 Diam. onOpen shows the balance against 50, green when enough and
 * yellow otherwise. okClick calls 1103 only when the balance is enough.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using wage;

#endregion

public class Alert_TechResetPoint : AlertBase
{
    public Text Text_point { get; set; }
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_TechResetPoint";
    }

    protected override void onOpen()
    {
        Text_point.text = (model.user.Diam >= 50 ? "<color=#00FF00>" : "<color=#ffFF00>") + model.user.Diam + "</color>/50";
    }

    protected override void okClick()
    {
        {
            if (model.user.Diam < 50)
            {
                Core.Msg.addMsg("血钻不足");
            }
            else
            {
                FrameCore.instance.call("1103");
            }

            // The popup closes whether or not the call was made.
            closeView();
        }
    }
}
