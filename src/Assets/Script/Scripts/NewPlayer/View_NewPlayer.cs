/*
 * Drives the new-player guide overlay. The step value held in model.user.NewValue selects a
 * NewPlayerAPI config node, and that node says where to cut a hole in a four-part mask, where to
 * point the arrows, and which button, typed text and highlight boxes to show. Step returns pooled
 * nodes and resets the mask to full screen; advanceTime then waits out the node's delay before
 * ShowPanel lays everything out. A click on the overlay button or a ClickTarget event moves to the
 * node's Save value, and a SetIndexStep event jumps to a given value; both save the value through
 * SaveValue and call Step again. The view closes itself when no node exists for the current value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using wage;
using UnityEngine.UI;
using DG.Tweening;

//新手指引
public class View_NewPlayer : ViewBase
{
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    /// <summary>
    /// Event name other code fires to advance the guide; its non-null event skips the finish-typing
    /// check in ClickHandle.
    /// </summary>
    public static string ClickTarget = "ClickTarget";
    /// <summary>
    /// Event name whose data is an int step value to jump to directly; handled by IndexStep.
    /// </summary>
    public static string SetIndexStep = "SetIndexStep";
    private AnimationEvent _event;
    private printTxt indexText;
    private NewPlayerAPI indexStep;
    /// <summary>
    /// Countdown before ShowPanel runs, loaded from the node's DelayedTime and reduced by each
    /// advanceTime tick; once it is below zero the panel has been laid out for this step.
    /// </summary>
    private int delayedTime;

    /// <summary>
    /// Each node kind keeps an active list and a pool: the get methods move a pooled node or a new
    /// prefab into the active list, and removeAll moves every active node back into the pool.
    /// </summary>
    private List<NewPlayer_TxtNode> txtList = new List<NewPlayer_TxtNode>();
    private List<NewPlayer_TxtNode> txtPool = new List<NewPlayer_TxtNode>();
    private List<NewPlayer_BoxNode> boxList = new List<NewPlayer_BoxNode>();
    private List<NewPlayer_BoxNode> boxPool = new List<NewPlayer_BoxNode>();
    private List<NewPlayer_HightBox> HBoxList = new List<NewPlayer_HightBox>();
    private List<NewPlayer_HightBox> HBoxPool = new List<NewPlayer_HightBox>();
    private bool first = true;

    public Canvas Arrow { get; set; }

    public Canvas Arrow1 { get; set; }

    public Canvas Arrow2 { get; set; }

    public Canvas shouzhi { get; set; }

    public Image Image_Back1 { get; set; }

    public Image Image_Back2 { get; set; }

    public Image Image_Back3 { get; set; }

    public Image Image_Back4 { get; set; }

    public Canvas Group_txt { get; set; }

    public Canvas Group_box { get; set; }

    public Canvas Group_Hbox { get; set; }

    public Button Button_but { get; set; }

    public Image FristMC { get; set; }

    public Text Text_butLab { get; set; }

    public Text Text_Index { get; set; }

    public Canvas xinshou { get; set; }
    protected override void initialize()
    {
        _LayerID = PanelLayer.NewPlayer;
        uiPath = "UIRes/NewPlayer/View_NewPlayer";
        _quickExit = false;
        _keepOut = false;
    }

    protected override void onCreate()
    {
        Core.addEvent(ClickTarget, ClickHandle);
        Core.addEvent(SetIndexStep, IndexStep);
        // The overlay button passes null, so ClickHandle treats it as a tap that may first need to
        // finish the typing text.
        Button_but.onClick.AddListener(() => { ClickHandle(null); });
        Text_Index.gameObject.SetActive(false);
        // Arrow1's animation calls PlayArrow2 at its event, swapping Arrow1 for Arrow2; the int
        // argument is ignored.
        _event = Arrow1.GetComponent<AnimationEvent>();
        _event.action = PlayArrow2;
        // The xinshou object is kept only while the step value is 1001; PlayEnd and ClickHandle
        // destroy it later.
        if (model.user.NewValue != 1001)
        {
            GameObject.Destroy(xinshou.gameObject);
        }

    }
    protected override void onOpen()
    {
        indexStep = Config.instance.getApiNode("750d6397054e4c37aa720a7c9774e2f5", model.user.NewValue) as NewPlayerAPI;
        if (indexStep == null || Common.ShenHe == 1)
        {
            closeView();
            return;
        }
        // On the first open the stored value is replaced with the node's Flush value, so Step
        // loads the node for Flush rather than the stored value; later opens resume at the stored
        // value.
        if (first)
        {
            model.user.NewValue = indexStep.Flush;
            first = false;
            Step();
        }
        else
        {
            Step();
        }
    }

    private void SetImageAlpha(Image img, float a)
    {
        Color Col = img.color;
        Col.a = a;
        img.color = Col;
    }

    private void SetSize(GameObject go, int w, int h)
    {
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
    }

    private void SetPosition(GameObject go, int x, int y)
    {
        // The y value is negated so that config values measure downward from the anchor, e.g.
        // (100, 200) becomes anchoredPosition (100, -200).
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, -y);
    }

    private void PlayArrow2(int value)
    {
        Arrow1.gameObject.SetActive(false);
        Arrow2.gameObject.SetActive(true);
    }

    #region 步骤
    private void Step()
    {
        removeAll();
        indexStep = Config.instance.getApiNode("750d6397054e4c37aa720a7c9774e2f5", model.user.NewValue) as NewPlayerAPI;
        if (indexStep == null)
        {
            closeView();
        }
        else
        {
            shouzhi.gameObject.SetActive(false);
            Arrow.gameObject.SetActive(false);
            Arrow1.gameObject.SetActive(false);
            Arrow2.gameObject.SetActive(false);
            Button_but.gameObject.SetActive(false);
            delayedTime = indexStep.DelayedTime;

            // BackAlpha is a percentage, e.g. 60 gives alpha 0.6; at 0 the four masks are hidden
            // instead of being drawn transparent.
            SetImageAlpha(Image_Back1, (float)indexStep.BackAlpha / 100);
            SetImageAlpha(Image_Back2, (float)indexStep.BackAlpha / 100);
            SetImageAlpha(Image_Back3, (float)indexStep.BackAlpha / 100);
            SetImageAlpha(Image_Back4, (float)indexStep.BackAlpha / 100);

            Image_Back1.gameObject.SetActive(indexStep.BackAlpha > 0 ? true : false);
            Image_Back2.gameObject.SetActive(indexStep.BackAlpha > 0 ? true : false);
            Image_Back3.gameObject.SetActive(indexStep.BackAlpha > 0 ? true : false);
            Image_Back4.gameObject.SetActive(indexStep.BackAlpha > 0 ? true : false);

            // Until ShowPanel runs after the delay, Back1 alone covers the whole screen and the
            // other three masks are collapsed to zero size.
            SetSize(Image_Back1.gameObject, Common.W, Common.H);
            SetSize(Image_Back2.gameObject, 0, 0);
            SetSize(Image_Back3.gameObject, 0, 0);
            SetSize(Image_Back4.gameObject, 0, 0);
        }
        // This check runs even when the node was missing and the view closed; for value 1001 the
        // xinshou animation's event is routed to PlayEnd.
        if (model.user.NewValue == 1001)
        {
            AnimationEvent _event = xinshou.GetComponent<AnimationEvent>();
            _event.action = PlayEnd;
        }
    }
    private void ShowPanel()
    {
        int angle = 0;
        // Direction codes map to Z rotations: 1 to 180, 2 to 0, 3 to 270 and 4 to 90; any other
        // code leaves 0.
        switch (indexStep.ArrowDirection)
        {
            case 1:
                angle = 180;
                break;
            case 2:
                angle = 0;
                break;
            case 3:
                angle = 270;
                break;
            case 4:
                angle = 90;
                break;
        }
        Arrow.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, angle);
        Arrow1.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, angle);
        Arrow2.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, angle);
        // Rect is "x|y|w|h|flag" and describes the hole cut in the mask, or "0" for no hole.
        string[] rect = indexStep.Rect.Split('|');

        // Arrow is "x|y"; the arrow stays hidden when the two numbers sum to zero, as with "0|0".
        // Only Arrow1 is shown at first, and its animation event later swaps in Arrow2.
        int arrowx = int.Parse(indexStep.Arrow.Split('|')[0]);
        int arrowy = int.Parse(indexStep.Arrow.Split('|')[1]);
        bool canShow = arrowx + arrowy != 0;
        SetPosition(Arrow.gameObject, arrowx, arrowy);
        SetPosition(Arrow1.gameObject, arrowx, arrowy);
        SetPosition(Arrow2.gameObject, arrowx, arrowy);
        Arrow.gameObject.SetActive(false);
        Arrow1.gameObject.SetActive(canShow);
        Arrow2.gameObject.SetActive(false);

        // The finger sprite appears only for step IDs 1003 and 11002, at y -370 for 1003 and at
        // -485 otherwise.
        shouzhi.gameObject.SetActive(indexStep.ID == 1003 || indexStep.ID == 11002);
        shouzhi.GetComponent<RectTransform>().anchoredPosition = new Vector2(50, indexStep.ID == 1003 ? -370 : -485);
        if (indexStep.Rect == "0")//没有挖孔
        {
            SetPosition(Image_Back1.gameObject, 0, 0);
            SetSize(Image_Back1.gameObject, Common.W, Common.H);
            SetSize(Image_Back2.gameObject, 0, 0);
            SetSize(Image_Back3.gameObject, 0, 0);
            SetSize(Image_Back4.gameObject, 0, 0);
        }
        else
        {
            // Four masks frame the hole. Example with Rect "100|200|300|50|1" and Common.H 1280:
            // Back1 is the top strip, full width and 200 high; Back2 starts at y 250 and is 1030
            // high; Back3 sits at y 200, 100 wide and 50 high, left of the hole; Back4 starts at x
            // 400, right of the hole.
            SetPosition(Image_Back1.gameObject, 0, 0);
            SetSize(Image_Back1.gameObject, Common.W, int.Parse(rect[1]));

            SetPosition(Image_Back2.gameObject, 0, int.Parse(rect[1]) + int.Parse(rect[3]));
            SetSize(Image_Back2.gameObject, Common.W, Common.H - int.Parse(rect[1]) - int.Parse(rect[3]));

            SetPosition(Image_Back3.gameObject, 0, int.Parse(rect[1]));
            SetSize(Image_Back3.gameObject, int.Parse(rect[0]), (int)(Common.H - Image_Back1.GetComponent<RectTransform>().sizeDelta.y - Image_Back2.GetComponent<RectTransform>().sizeDelta.y));

            SetPosition(Image_Back4.gameObject, int.Parse(rect[0]) + int.Parse(rect[2]), (int)((Image_Back1.GetComponent<RectTransform>().sizeDelta.y)));
            SetSize(Image_Back4.gameObject, Common.W - (int)Image_Back4.GetComponent<RectTransform>().sizeDelta.x, (int)(Common.H - Image_Back1.GetComponent<RectTransform>().sizeDelta.y - Image_Back2.GetComponent<RectTransform>().sizeDelta.y));
            // Flag 1 adds a box node exactly over the hole, at (x, y) with size w by h.
            if (int.Parse(rect[4]) == 1)
            {
                NewPlayer_BoxNode box = getBox();
                SetPosition(box.gameObject, int.Parse(rect[0]), int.Parse(rect[1]));
                SetSize(box.gameObject, int.Parse(rect[2]), int.Parse(rect[3]));
            }
        }

        if (!string.IsNullOrEmpty(indexStep.ButName))
        {
            // ButName is "x|y|label" for the overlay button that advances the step.
            string[] temp = indexStep.ButName.Split('|');
            Text_butLab.text = temp[2];
            SetPosition(Button_but.gameObject, int.Parse(temp[0]), int.Parse(temp[1]));
            Button_but.gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(indexStep.Text))
        {
            // Text is "x|y|content"; the literal word username in content is replaced by the
            // player's name before printTxt types it out.
            string[] temp = indexStep.Text.Split('|');
            NewPlayer_TxtNode txt = getTxt();
            string content = temp[2];
            content = content.Replace("username", model.user.UserName);
            indexText = new printTxt();
            indexText.go = txt.gameObject;
            indexText.txtBack = txt.Image_back;
            indexText.label = txt.Text_txt;
            indexText.print(content, 4, true);
            (txt).transform.parent = Group_txt.transform;
            (txt).gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // getTxt does not parent its node, so the node is moved under Group_txt with unit
            // scale here, after printing starts.
            SetPosition(txt.gameObject, int.Parse(temp[0]), int.Parse(temp[1]));
        }
        if (!string.IsNullOrEmpty(indexStep.HightBox))
        {
            // HightBox holds '$'-separated entries; empty entries, such as one left by a trailing
            // '$', are skipped, and each other entry goes to its own highlight node.
            List<string> temp = indexStep.HightBox.Split('$').ToList();
            while (temp.Count > 0)
            {
                string str = temp[0];
                if (!string.IsNullOrEmpty(str))
                    getHightBox().setValue(str);
                temp.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Returns every active node to its pool and drops the typing text, so each step starts with no
    /// leftover nodes; the nodes are handed to UIRoot's cache instead of being destroyed.
    /// </summary>
    private void removeAll()
    {
        indexText = null;
        while (HBoxList.Count > 0)
        {
            HBoxPool.Add(HBoxList[0]);
            UIRoot.instance.addToCache(HBoxList[0].gameObject);
            HBoxList.RemoveAt(0);
        }

        while (boxList.Count > 0)
        {
            boxPool.Add(boxList[0]);
            UIRoot.instance.addToCache(boxList[0].gameObject);
            boxList.RemoveAt(0);
        }

        while (txtList.Count > 0)
        {
            txtPool.Add(txtList[0]);
            UIRoot.instance.addToCache(txtList[0].gameObject);
            txtList.RemoveAt(0);
        }
    }


    /// <summary>
    /// Reuses the first pooled node or creates one from the prefab, then parents it under Group_box
    /// with unit scale and keeps it active until removeAll.
    /// </summary>
    private NewPlayer_BoxNode getBox()
    {
        NewPlayer_BoxNode node;
        if (boxPool.Count > 0)
        {
            node = boxPool[0];
            boxPool.RemoveAt(0);
        }
        else
        {
            node = Unit.CreatePrefab<NewPlayer_BoxNode>("UIRes/NewPlayer/NewPlayer_BoxNode");
        }
        node.transform.parent = Group_box.transform;
        node.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        boxList.Add(node);
        return node;
    }

    /// <summary>
    /// Unlike the other getters, this one leaves parenting to the caller.
    /// </summary>
    private NewPlayer_TxtNode getTxt()
    {
        NewPlayer_TxtNode node;
        if (txtPool.Count > 0)
        {
            node = txtPool[0];
            txtPool.RemoveAt(0);
        }
        else
        {
            node = Unit.CreatePrefab<NewPlayer_TxtNode>("UIRes/NewPlayer/NewPlayer_TxtNode");
        }
        txtList.Add(node);
        return node;
    }

    private NewPlayer_HightBox getHightBox()
    {
        NewPlayer_HightBox node;
        if (HBoxPool.Count > 0)
        {
            node = HBoxPool[0];
            HBoxPool.RemoveAt(0);
        }
        else
        {
            node = Unit.CreatePrefab<NewPlayer_HightBox>("UIRes/NewPlayer/NewPlayer_HightBox");
        }
        node.transform.parent = Group_Hbox.transform;
        node.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        HBoxList.Add(node);
        return node;
    }
    #endregion

    /// <summary>
    /// A null event means the overlay button: while the text is still typing, that tap only
    /// finishes it and returns. Otherwise, and only while the view is shown, the step value moves
    /// to the node's Save value, is saved through SaveValue, and Step loads the next node.
    /// </summary>
    private void ClickHandle(FrameEvent e)
    {
        if (e == null && indexText != null && !indexText.IsComplete())
        {
            indexText.stop();
            return;
        }
        if (isShow)
        {
            // Leaving step 1001 opens the main view and destroys the intro object if it still
            // exists.
            if (model.user.NewValue == 1001)
            {
                FrameCore.instance.openView<View_Main>();
                if (xinshou != null)
                {
                    GameObject.Destroy(xinshou.gameObject);
                }
            }
            model.user.NewValue = indexStep.Save;
            SaveValue();
            Step();
        }
    }

    /// <summary>
    /// Jumps straight to the step value carried as the event's int data, saves it and rebuilds the
    /// overlay; PlayEnd also calls this with the current node's Save value.
    /// </summary>
    private void IndexStep(FrameEvent e)
    {
        indexStep = Config.instance.getApiNode("750d6397054e4c37aa720a7c9774e2f5", (int)e.data) as NewPlayerAPI;
        model.user.NewValue = (int)e.data;
        SaveValue();
        Step();
    }

    /// <summary>
    /// Sends the current step value as the string parameter "value" through call 1005.
    /// </summary>
    private void SaveValue()
    {
        Core.call("1005", new System.Collections.Generic.Dictionary<string, string>() { { "value", model.user.NewValue.ToString() } });
    }

    public override void advanceTime(int time)
    {
        // ShowPanel fires once per step, on the tick where delayedTime crosses from zero or more
        // to below zero. Example: DelayedTime 100 with ticks of 40 gives 60, then 20; on the next
        // tick 20 - 40 < 0, so the panel is shown and the value becomes -20, and later ticks skip
        // it.
        if (delayedTime >= 0 && delayedTime - time < 0)
        {
            ShowPanel();
        }
        if (indexText != null)
        {
            indexText.advanceTime(time);
        }
        delayedTime -= time;

        // At value 2001, once advenEventList has entries and the view is shown, each of the two
        // non-null clicks advances by the then-current node's Save value, so two steps pass in one
        // tick; 2002 advances one step.
        if (model.user.NewValue == 2001 && model.advenEventList.Count > 0)
        {
            ClickHandle(new FrameEvent(string.Empty));
            ClickHandle(new FrameEvent(string.Empty));
        }
        if (model.user.NewValue == 2002 && model.advenEventList.Count > 0)
        {
            ClickHandle(new FrameEvent(string.Empty));
        }
    }

    /// <summary>
    /// Type 1 opens the main view and hides the overlay button; any other type destroys the intro
    /// object and jumps to the current node's Save value.
    /// </summary>
    private void PlayEnd(int type)
    {
        if (type == 1)
        {
            FrameCore.instance.openView<View_Main>();
            Button_but.gameObject.SetActive(false);
            return;
        }

        if (xinshou != null)
        {
            GameObject.Destroy(xinshou.gameObject);
            IndexStep(new FrameEvent(string.Empty, indexStep.Save));
        }
    }
}
