/*
 * Asks for a friend's name. The field is cleared on each open. okClick rejects an empty name with
 * a message; otherwise it calls 2002 with the name and then runs the base OK handling.
 */
#region

using UnityEngine.UI;
using wage;

#endregion

public class Alert_YaoQing : AlertBase
{
    public Text message { get; set; }

    public InputField friendName { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_YaoQing";
    }

    protected override void onOpen()
    {
        friendName.text = string.Empty;
    }

    protected override void okClick()
    {
        if (friendName.text == string.Empty)
        {
            Core.Msg.addMsg("请输入好友名");
            return;
        }

        Core.call("2002", new LogicParam{{"name", friendName.text}});
        base.okClick();
    }
}
