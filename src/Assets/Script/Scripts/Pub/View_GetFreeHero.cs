/*
 * Popup on the POPUP_2 layer with a single button that closes the popup and then sends call 3003
 * with no parameters.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;

public class View_GetFreeHero : ViewBase
{
    public View_GetFreeHero()
    {
    }

    public Button Button_zhao { get; set; }

    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/Dungeon/View_GetFreeHero";
    }

    protected override void onCreate()
    {
        Button_zhao.onClick.AddListener(zhaoClick);
    }

    void zhaoClick()
    {
        closeView();
        FrameCore.instance.call("3003", null);
    }
}
