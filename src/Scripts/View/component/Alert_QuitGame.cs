/*
 * Quit confirmation on the QuitGame layer; OK ends the application through Application.Quit.
 */
using UnityEngine.UI;

public class Alert_QuitGame : AlertBase
{
    protected override void initialize()
    {
        _LayerID = PanelLayer.QuitGame;
        uiPath = "Public/Alerts/Alert_QuitGame";
    }


    protected override void okClick()
    {
        UnityEngine.Application.Quit();
    }
}
