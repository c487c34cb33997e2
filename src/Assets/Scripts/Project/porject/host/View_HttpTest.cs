/*
 * A popup on the alert layer with a text field and clear and close buttons. Each httptest event
 * increments a counter; the second event clears the field and resets the counter to zero, so the
 * next clear happens two events later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_HttpTest : ViewBase
{
    public Button Button_clear { get; set; }
    public Button Button_close { get; set; }
    public InputField Text_value { get; set; }

    private int numcount;

    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        _keepOut = false;
        uiPath = "UIRes/Home/View_HttpTest";
    }


    protected override void onCreate()
    {
        Button_close.onClick.AddListener(closeView);
        Button_clear.onClick.AddListener(clearClick);
        Core.addEvent("httptest", getsenddata);
    }

    private void clearClick()
    {
        numcount = 0;
        Text_value.text = string.Empty;
    }

    private void getsenddata(FrameEvent evt)
    {
        numcount++;
        if (numcount >= 2)
        {
            clearClick();
        }
    }
}
