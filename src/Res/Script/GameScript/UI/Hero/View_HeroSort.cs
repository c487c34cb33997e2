/*
 * Popup that gathers hero sort and filter settings into Model_Hero and announces them with
 * "HeroSortChange". Each sort button moves the highlight image and writes sortid at once. The text
 * inputs and job toggles are read only when Button_cha is pressed. That handler writes every
 * filter field, closes the view, and then dispatches the event, so listeners see the updated
 * model.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;
using System;

public class View_HeroSort : ViewBase
{
    Model_Hero model = FrameCore.instance.Model.getModel<Model_Hero>();
    /// <summary>
    /// Sets the popup layer and the prefab path that the base view loads.
    /// </summary>
    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_3;
        uiPath = "UIRes/Hero/View_HeroSort";
    }

    protected override void onCreate()
    {
        Button_sort1.onClick.AddListener(sortclick1);
        Button_sort2.onClick.AddListener(sortclick2);
        Button_sort3.onClick.AddListener(sortclick3);
        Button_sort4.onClick.AddListener(sortclick4);
        Button_sort5.onClick.AddListener(sortclick5);
        Button_sort6.onClick.AddListener(sortclick6);
        Button_sort7.onClick.AddListener(sortclick7);
        Button_sort8.onClick.AddListener(sortclick8);
        // Toggle_0 works as select-all for the nine job toggles.
        Toggle_0.onValueChanged.AddListener(toggleAllJobs);
        // Cleared when the view is created, so ismain stays 0 unless the user turns it on.
        Toggle_zhuli.isOn = false;
        Button_cha.onClick.AddListener(chaclick);
    }

    /// <summary>
    /// Copies Toggle_0's state into every job toggle. Reading Toggle_0.isOn gives the same value as
    /// the parameter, because this is Toggle_0's own listener.
    /// </summary>
    void toggleAllJobs(bool isOn)
    {
        Toggle_1.isOn = Toggle_0.isOn;
        Toggle_2.isOn = Toggle_0.isOn;
        Toggle_3.isOn = Toggle_0.isOn;
        Toggle_4.isOn = Toggle_0.isOn;
        Toggle_5.isOn = Toggle_0.isOn;
        Toggle_6.isOn = Toggle_0.isOn;
        Toggle_7.isOn = Toggle_0.isOn;
        Toggle_8.isOn = Toggle_0.isOn;
        Toggle_9.isOn = Toggle_0.isOn;
    }

    /// <summary>
    /// The first button stores sortid 9, while the other buttons store their own number from 2 to
    /// 8. Highlight positions form two columns (x 36 and 173) and step down 34 per row, starting at
    /// y -100.5.
    /// </summary>
    void sortclick1()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -100.5f);
        model.sortid = 9;
    }

    void sortclick2()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -100.5f);
        model.sortid = 2;
    }

    void sortclick3()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -134.5f);
        model.sortid = 3;
    }

    void sortclick4()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -134.5f);
        model.sortid = 4;
    }

    void sortclick5()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -168.5f);
        model.sortid = 5;
    }

    void sortclick6()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -168.5f);
        model.sortid = 6;
    }

    void sortclick7()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(36, -202.5f);
        model.sortid = 7;
    }

    void sortclick8()
    {
        Image_seleted.rectTransform.anchoredPosition = new Vector2(173, -202.5f);
        model.sortid = 8;
    }

    void chaclick()
    {
        // The skill text is stored as typed, so empty input stores an empty string.
        model.skill = InputField_1.text;
        // Empty or non-numeric input stores 0 instead of throwing.
        model.power = int.TryParse(InputField_2.text, out int power) ? power : 0;
        model.will = int.TryParse(InputField_3.text, out int will) ? will : 0;
        model.keen = int.TryParse(InputField_4.text, out int keen) ? keen : 0;
        model.gene1 = int.TryParse(InputField_5.text, out int gene1) ? gene1 : 0;
        model.gene2 = int.TryParse(InputField_6.text, out int gene2) ? gene2 : 0;
        // Job ids are joined with "|" in toggle order. Toggles 2 and 5 on give "100002|100005",
        // and no toggles on give an empty string.
        string job = string.Empty;
        if (Toggle_1.isOn) { if (job != string.Empty) { job += "|"; } job += "100001"; }
        if (Toggle_2.isOn) { if (job != string.Empty) { job += "|"; } job += "100002"; }
        if (Toggle_3.isOn) { if (job != string.Empty) { job += "|"; } job += "100003"; }
        if (Toggle_4.isOn) { if (job != string.Empty) { job += "|"; } job += "100004"; }
        if (Toggle_5.isOn) { if (job != string.Empty) { job += "|"; } job += "100005"; }
        if (Toggle_6.isOn) { if (job != string.Empty) { job += "|"; } job += "100006"; }
        if (Toggle_7.isOn) { if (job != string.Empty) { job += "|"; } job += "100007"; }
        if (Toggle_8.isOn) { if (job != string.Empty) { job += "|"; } job += "100008"; }
        if (Toggle_9.isOn) { if (job != string.Empty) { job += "|"; } job += "100009"; }
        model.job = job;

        model.ismain = Toggle_zhuli.isOn ? 1 : 0;

        // The view closes before the event goes out, so listeners run after the popup is gone.
        closeView();
        FrameCore.instance.dispatchEvent("HeroSortChange", null);
    }


    public Image Image_seleted { get; set; }
    public Button Button_sort1 { get; set; }
    public Button Button_sort2 { get; set; }
    public Button Button_sort3 { get; set; }
    public Button Button_sort4 { get; set; }
    public Button Button_sort5 { get; set; }
    public Button Button_sort6 { get; set; }
    public Button Button_sort7 { get; set; }
    public Button Button_sort8 { get; set; }
    public InputField InputField_1 { get; set; }
    public InputField InputField_2 { get; set; }
    public InputField InputField_3 { get; set; }
    public InputField InputField_4 { get; set; }
    public InputField InputField_5 { get; set; }
    public InputField InputField_6 { get; set; }
    public Toggle Toggle_1 { get; set; }
    public Toggle Toggle_2 { get; set; }
    public Toggle Toggle_3 { get; set; }
    public Toggle Toggle_4 { get; set; }
    public Toggle Toggle_5 { get; set; }
    public Toggle Toggle_6 { get; set; }
    public Toggle Toggle_7 { get; set; }
    public Toggle Toggle_8 { get; set; }
    public Toggle Toggle_9 { get; set; }
    public Toggle Toggle_0 { get; set; }

    public Toggle Toggle_zhuli { get; set; }
    public Button Button_cha { get; set; }
}
