/*
 * Wait overlay on the wait layer. Its backdrop alpha is read from the static BackAlpha each time
 * it opens, and closing resets it to 0.5, so a caller's custom alpha lasts for one showing.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_WaitSend : ViewBase
    {
    public View_WaitSend() { }
    public static float BackAlpha = 0.5f;
    public Image Image_back { get; set; }

    protected override void initialize()
    {
        _quickExit = false;
        _LayerID = PanelLayer.wait;
        uiPath = "UIRes/WaitSend/View_WaitSend";
    }
    protected override void onOpen()
    {
        Image_back.color = new Color(0, 0, 0, BackAlpha);
    }
    public override void closeView()
    {
        BackAlpha = 0.5f;
        base.closeView();
    }

}
