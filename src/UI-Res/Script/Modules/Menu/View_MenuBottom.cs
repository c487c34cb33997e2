/*
 * Runs a five-tab bottom menu bar. Each tab's click handler returns early while View_Main.isMove
 * is set. Otherwise it notifies the new-player guide when model.user.NewValue matches one of that
 * tab's guide steps, then calls selectBtn. selectBtn ignores the tab that is already selected. For
 * a new tab it tweens the divider lines and buttons into that tab's layout, shows only that tab's
 * label and tells View_Main to switch to the page whose index is one less than the tab number.
 */
using UnityEngine;
using DG.Tweening;
using wage;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class View_MenuBottom: ViewBase
{
    /// <summary>
    /// Currently selected tab, 1 to 5; it starts at 3, so selectBtn(3) does nothing until another
    /// tab has been chosen.
    /// </summary>
    public int indexBtn = 3;

    ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    /// <summary>
    /// Tab labels, filled in onCreate from each button's child Text and toggled by setTextActive.
    /// </summary>
    public Text ButtonText1;
    public Text ButtonText2;
    public Text ButtonText3;
    public Text ButtonText4;
    public Text ButtonText5;

    
    public Image Image_btnback { get; set; }
    public Image Image_line1 { get; set; }
    public Image Image_line2 { get; set; }
    public Image Image_line3 { get; set; }
    public Image Image_line4 { get; set; }
    public Button Button_selected { get; set; }
    public Button Button_1 { get; set; }
    public Button Button_2 { get; set; }
    public Button Button_3 { get; set; }
    public Button Button_4 { get; set; }
    public Button Button_5 { get; set; }
    public Image Image_Event1{ get; set; }
    public Image Image_Event2{ get; set; }
    public Image Image_Event3{ get; set; }
    public Image Image_Event4{ get; set; }
    public Image Image_Event5{ get; set; }


    protected override void initialize()
    {
        _LayerID = PanelLayer.Menu2;
        _keepOut = false;
        uiPath = "UIRes/Menu/View_MenuBottom";
    }


    protected override void onCreate()
    {
        // The labels are cached here because setTextActive needs them on every tab change.
        ButtonText1 = Button_1.GetComponentInChildren<Text>();
        ButtonText2 = Button_2.GetComponentInChildren<Text>();
        ButtonText3 = Button_3.GetComponentInChildren<Text>();
        ButtonText4 = Button_4.GetComponentInChildren<Text>();
        ButtonText5 = Button_5.GetComponentInChildren<Text>();
        // All five event markers start hidden.
        Image_Event1.gameObject.SetActive(false);
        Image_Event2.gameObject.SetActive(false);
        Image_Event3.gameObject.SetActive(false);
        Image_Event4.gameObject.SetActive(false);
        Image_Event5.gameObject.SetActive(false);
    
        Button_1.onClick.AddListener(btn1click);
        Button_2.onClick.AddListener(btn2click);
        Button_3.onClick.AddListener(btn3click);
        Button_4.onClick.AddListener(btn4click);
        Button_5.onClick.AddListener(btn5click);
        Button_selected.onClick.AddListener(selectedclick);
    }

    protected override void onOpen()
    {
        // format hides the labels of tabs 1, 2, 4 and 5 and leaves tab 3's showing, which matches
        // the initial indexBtn of 3.
        format();
    }

    

    private void format()
    {
        Button_1.GetComponentInChildren<Text>().gameObject.SetActive(false);
        Button_2.GetComponentInChildren<Text>().gameObject.SetActive(false);
        Button_4.GetComponentInChildren<Text>().gameObject.SetActive(false);
        Button_5.GetComponentInChildren<Text>().gameObject.SetActive(false);
    }

    void btn1click()
    {
        // While View_Main.isMove is true the tap is dropped, and neither a guide step nor a tab
        // change happens.
        if (View_Main.isMove)
        {
            return;
        }
        // Guide steps 5001, 9001, 15001, 1500701, 19001 and 20001 each count a tap on tab 1 as the
        // guide's click target.
        if (model.user.NewValue == 5001)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 9001)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 15001)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }

        if (model.user.NewValue == 1500701)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 19001)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 20001)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }

        selectBtn(1);
    }
    void btn2click()
    {
        if (View_Main.isMove)
        {
            return;
        }
        if (model.user.NewValue == 4001)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        // At step 99999, a tap on tab 2 moves the guide to step 30001 and opens View_NewPlayer
        // before the tab switches.
        if (model.user.NewValue == 99999)
        {
            model.user.NewValue = 30001;
            FrameCore.instance.View.openView<View_NewPlayer>();
        }
        selectBtn(2);
    }
    void btn3click()
    {
        if (View_Main.isMove)
        {
            return;
        }
        // Tab 3's guide steps are 5008, 9007, 15011 and 20009.
        if (model.user.NewValue == 5008)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 9007)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 15011)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        if (model.user.NewValue == 20009)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
        }
        selectBtn(3);
    }
    void btn4click()
    {
        if (View_Main.isMove)
        {
            return;
        }
        // Tab 4 has no guide steps, only the movement check.
        selectBtn(4);
    }
    void btn5click()
    {
        if (View_Main.isMove)
        {
            return;
        }
        // Tab 5 has no guide steps, only the movement check.
        selectBtn(5);
    }
    void selectedclick()
    {
        // This passes the current tab, which selectBtn's equality check turns away, so the tap
        // changes no layout.
        selectBtn(indexBtn);
    }
    void selectBtn(int value)
    {
        // Reselecting the current tab returns at once, so the tweens and View_Main.ChangeView run
        // only on a real change.
        if (indexBtn == value)
        {
            return;
        }
        // Stored before the tweens start, so a tap during the animation already sees the new tab.
        indexBtn = value;

        switch (value)
        {
            // The positions fit a 360-wide bar in which the chosen button takes a 120-wide slot
            // raised to y 13, each other button takes a 60-wide slot, and each line sits on a slot
            // boundary. For tab 1 the buttons sit at x 60, 150, 210, 270 and 330, and the lines at
            // 120, 180, 240 and 300.
            case 1:
                moveImage(Image_line1, new Vector2(120, 0), 0.3f);
                moveImage(Image_line2, new Vector2(180, 0), 0.3f);
                moveImage(Image_line3, new Vector2(240, 0), 0.3f);
                moveImage(Image_line4, new Vector2(300, 0), 0.3f);
                moveButton(Button_1, new Vector2(60, 13), 0.3f); //当前的位置
                moveButton(Button_2, new Vector2(150, 0), 0.3f);
                moveButton(Button_3, new Vector2(210, 0), 0.3f);
                moveButton(Button_4, new Vector2(270, 0), 0.3f);
                moveButton(Button_5, new Vector2(330, 0), 0.3f);
                // Button_selected follows the chosen button's x but stays at y 0.
                moveButton(Button_selected,new Vector2(60, 0), 0.3f);
                setTextActive(1); 
                 // View_Main page indices run from 0 to 4, one below the tab number.
                 FrameCore.instance.View.getView<View_Main>().ChangeView(0, true);
                break;

            case 2:
                moveImage(Image_line1, new Vector2(60, 0), 0.3f);
                moveImage(Image_line2, new Vector2(180, 0), 0.3f);
                moveImage(Image_line3, new Vector2(240, 0), 0.3f);
                moveImage(Image_line4, new Vector2(300, 0), 0.3f);
                moveButton(Button_1,new Vector2(30, 0), 0.3f);
                moveButton(Button_2,new Vector2(120, 13), 0.3f);
                moveButton(Button_3,new Vector2(210, 0), 0.3f);
                moveButton(Button_4,new Vector2(270, 0), 0.3f);
                moveButton(Button_5,new Vector2(330, 0), 0.3f);
                moveButton(Button_selected,new Vector2(120, 0), 0.3f);
                setTextActive(2);              
                FrameCore.instance.View.getView<View_Main>().ChangeView(1, true);
                break;

            case 3:
                moveImage(Image_line1, new Vector2(60, 0), 0.3f);
                moveImage(Image_line2, new Vector2(120, 0), 0.3f);
                moveImage(Image_line3, new Vector2(240, 0), 0.3f);
                moveImage(Image_line4, new Vector2(300, 0), 0.3f);
                moveButton(Button_1,new Vector2(30, 0), 0.3f);
                moveButton(Button_2,new Vector2(90, 0), 0.3f);
                moveButton(Button_3,new Vector2(180, 13), 0.3f);
                moveButton(Button_4,new Vector2(270, 0), 0.3f);
                moveButton(Button_5,new Vector2(330, 0), 0.3f);
                moveButton(Button_selected,new Vector2(180, 0), 0.3f);
                setTextActive(3);       
                FrameCore.instance.View.getView<View_Main>().ChangeView(2, true);
                break;

            case 4:
                moveImage(Image_line1, new Vector2(60, 0), 0.3f);
                moveImage(Image_line2, new Vector2(120, 0), 0.3f);
                moveImage(Image_line3, new Vector2(180, 0), 0.3f);
                moveImage(Image_line4, new Vector2(300, 0), 0.3f);
                moveButton(Button_1,new Vector2(30, 0), 0.3f);
                moveButton(Button_2,new Vector2(90, 0), 0.3f);
                moveButton(Button_3,new Vector2(150, 0), 0.3f);
                moveButton(Button_4,new Vector2(240, 13), 0.3f);
                moveButton(Button_5,new Vector2(330, 0), 0.3f);
                moveButton(Button_selected,new Vector2(240, 0), 0.3f);
                setTextActive(4);
                FrameCore.instance.View.getView<View_Main>().ChangeView(3, true);
                break;

            case 5:
                moveImage(Image_line1, new Vector2(60, 0), 0.3f);
                moveImage(Image_line2, new Vector2(120, 0), 0.3f);
                moveImage(Image_line3, new Vector2(180, 0), 0.3f);
                moveImage(Image_line4, new Vector2(240, 0), 0.3f);
                moveButton(Button_1,new Vector2(30, 0), 0.3f);
                moveButton(Button_2,new Vector2(90, 0), 0.3f);
                moveButton(Button_3,new Vector2(150, 0), 0.3f);
                moveButton(Button_4,new Vector2(210, 0), 0.3f);
                moveButton(Button_5,new Vector2(300, 13), 0.3f);
                moveButton(Button_selected,new Vector2(300, 0), 0.3f);
                setTextActive(5);
                FrameCore.instance.View.getView<View_Main>().ChangeView(4, true);
                break;

        }
    }

    /// <summary>
    /// The getter is read when the tween starts, so a tween begun mid-animation moves on from the
    /// button's current position over time seconds.
    /// </summary>
    void moveButton(Button button, Vector2 ver, float time = 0.3f)
    {
        DOTween.To(() =>
            {
                return button.GetComponent<RectTransform>().anchoredPosition;
            },
            delegate (Vector2 v)
            {
                button.GetComponent<RectTransform>().anchoredPosition = v;
            }, ver, time);
    }

    /// <summary>
    /// Same anchoredPosition tween as moveButton, applied to a divider line.
    /// </summary>
    void moveImage(Image image, Vector2 ver, float time = 0.3f)
    {
        DOTween.To(() =>
            {
                return image.GetComponent<RectTransform>().anchoredPosition;
            },
            delegate (Vector2 v)
            {
                image.GetComponent<RectTransform>().anchoredPosition = v;
            }, ver, time);
    }

    void setTextActive(int type)
    {
        // Shows only the chosen tab's label and hides the other four.
        ButtonText1.gameObject.SetActive(type == 1);
        ButtonText2.gameObject.SetActive(type == 2);
        ButtonText3.gameObject.SetActive(type == 3);
        ButtonText4.gameObject.SetActive(type == 4);
        ButtonText5.gameObject.SetActive(type == 5);
    }
}
