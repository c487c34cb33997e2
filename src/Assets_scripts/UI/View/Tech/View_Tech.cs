/*
 * Hosts the tech screen with two tabs: the research page (View_TechPage1) and the skill page
 * (View_TechPage2), each attached to its own canvas in onCreate. Opening the view calls "1107",
 * and only the ServerData_1107 handler opens the current page and calls ShowView. Tab changes come
 * from the two tab buttons or from the ChangeTechPage event, and all of them go through
 * PageChange, which keeps indexPage and the visibility of the buttons, highlight images and
 * canvases in step. On every advanceTime tick the science points from the shared ModelData are
 * copied into the user record and shown, and the exclamation image follows NewSkill.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

/// <summary>
/// 科技
/// </summary>
public class View_Tech : ViewBase
{
    private View_TechPage1 page1;
    private View_TechPage2 page2;
    /// <summary>
    /// 1 selects the research page and 2 the skill page; PageChange sets it and openPage reads it.
    /// </summary>
    private int indexPage = 1;
    private ModelData _data = FrameCore.instance.Model.getModel<ModelData>();

    public Button Button_kj { get; set; }
    public Button Button_jn { get; set; }
    public Image Image_kj { get; set; }
    public Image Image_jn { get; set; }
    public Text Text_PointNum { get; set; }
    public Button Button_close { get; set; }
    public Image Image_TanHao { get; set; }
    public Canvas Canvas_Page1 { get; set; }
    public Canvas Canvas_Page2 { get; set; }

    #region 重写方法
    /// <summary>
    /// 初始化资源路径
    /// </summary>
    protected override void initialize()
    {
        _waitSend = true;
        _keepOut = true;
        _LayerID = PanelLayer.POPUP_1;
        uiPath = ("UIRes/Tech/View_Tech");
    }

    protected override void onCreate()
    {
        // Both tab buttons share PageChange, which tells them apart by GameObject name, so these
        // objects must keep the names Button_kj and Button_jn.
        EventTriggerListener.Get(Button_kj.gameObject).onClick = PageChange;
        EventTriggerListener.Get(Button_jn.gameObject).onClick = PageChange;
        Button_close.onClick.AddListener(closeView);

        page1 = Canvas_Page1.gameObject.AddComponent<View_TechPage1>();
        page2 = Canvas_Page2.gameObject.AddComponent<View_TechPage2>();

        Core.addEvent("ServerData_1107", ServerData_1107);
        Core.addEvent("ChangeTechPage", ChangeTechPage);

        // This start state matches indexPage 1: the button of the active tab is hidden and its
        // highlight image is shown.
        Button_kj.gameObject.SetActive(false);
        Button_jn.gameObject.SetActive(true);
        Image_kj.gameObject.SetActive(true);
        Image_jn.gameObject.SetActive(false);
        Canvas_Page1.gameObject.SetActive(true);
        Canvas_Page2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 当视图打开时执行
    /// </summary>
    protected override void onOpen()
    {
        Core.call("1107", null, null, null);
    }


    private void ServerData_1107(FrameEvent evt)
    {
        openPage();
        ShowView();
    }

    private void ChangeTechPage(FrameEvent evt)
    {
        // evt.data must be a boxed int; 1 selects the research tab and any other value selects the
        // skill tab.
        PageChange((int)evt.data == 1 ? Button_kj.gameObject : Button_jn.gameObject);
    }

    private void PageChange(GameObject go)
    {
        // Any name other than Button_kj selects page 2.
        indexPage = go.name == "Button_kj" ? 1 : 2;

        Button_kj.gameObject.SetActive(indexPage == 2);
        Button_jn.gameObject.SetActive(indexPage == 1);
        Image_kj.gameObject.SetActive(indexPage == 1);
        Image_jn.gameObject.SetActive(indexPage == 2);
        Canvas_Page1.gameObject.SetActive(indexPage == 1);
        Canvas_Page2.gameObject.SetActive(indexPage == 2);

        if (indexPage == 2 && _data.user.NewValue == 13007)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }

        openPage();
    }

    private void openPage()
    {
        if (indexPage == 1)
        {
            page1.Open();
        }
        else
        {
            page2.Open();
        }
    }

    /// <summary>
    /// 当视图从舞台移除时执行
    /// </summary>
    protected override void onClose()
    {
        page1.close();
        page2.close();


        if (_data.user.NewValue == 13009)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    }

    /// <summary>
    /// View_TechPage2.Open sets NewSkill to 0, so the exclamation image goes away on the next tick
    /// after the skill page opens.
    /// </summary>
    public override void advanceTime(int time)
    {
        if (_data.science != null)
        {
            _data.user.Srp = _data.science.Srp;
            Text_PointNum.text = _data.science.Srp.ToString();
            Image_TanHao.gameObject.SetActive(_data.science.NewSkill != 0);

        }
    }
    #endregion


}
