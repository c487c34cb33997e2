/*
 * Pop-up panel that edits the pub list's sort and filter settings kept in model.indexSort. onOpen
 * copies the stored sort slot, the four text fields and the job list into the controls. The eight
 * sort buttons write sortid as soon as they are clicked. The text fields and job toggles reach the
 * model only when Button_cha is pressed, and chaclick then saves them, closes the panel and raises
 * "PubSortChange". Jobs are stored as a '|'-joined string of nine fixed codes, and an empty string
 * is read as every job selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class View_PubSort : ViewBase
{
    /// <summary>
    /// View_PubSort_Gold gets its model the same way and edits the same indexSort fields, so both
    /// panels work on one set of settings.
    /// </summary>
    private Model_Pub model = wage.FrameCore.instance.Model.getModel<Model_Pub>();
    /// <summary>
    /// Anchored positions for the selection frame, one per sort button: entry i belongs to sortid i
    /// + 1. Filled once in onCreate.
    /// </summary>
    public List<Vector2> pointlist = new List<Vector2>();
    public Image Image_seleted { get; set; }//--------选择框

    public Button Button_sort1 { get; set; }
    public Button Button_sort2 { get; set; }
    public Button Button_sort3 { get; set; }
    public Button Button_sort4 { get; set; }
    public Button Button_sort5 { get; set; }
    public Button Button_sort6 { get; set; }
    public Button Button_sort7 { get; set; }
    public Button Button_sort8 { get; set; }

    public InputField InputField_1 { get; set; }//--------主动技能名称
    public InputField InputField_2 { get; set; }//--------需求战力
    public InputField InputField_3 { get; set; }//--------需求意志
    public InputField InputField_4 { get; set; }//--------需求敏捷

    public Toggle Toggle_1 { get; set; }//--------需求职业1
    public Toggle Toggle_2 { get; set; }//--------需求职业2
    public Toggle Toggle_3 { get; set; }//--------需求职业3
    public Toggle Toggle_4 { get; set; }//--------需求职业4
    public Toggle Toggle_5 { get; set; }//--------需求职业5
    public Toggle Toggle_6 { get; set; }//--------需求职业6
    public Toggle Toggle_7 { get; set; }//--------需求职业7
    public Toggle Toggle_8 { get; set; }//--------需求职业8
    public Toggle Toggle_9 { get; set; }//--------需求职业9
    public Toggle Toggle_0 { get; set; }//--------需求全职业

    public Button Button_cha { get; set; }//--------差异搜索


    protected override void initialize()
    {
        _LayerID = PanelLayer.POPUP_2;
        uiPath = "UIRes/Pub/View_PubSort";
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

        // Only the all-jobs toggle gets a listener; the nine single-job toggles are read only when
        // chaclick runs.
        Toggle_0.onValueChanged.AddListener(tc0);

        Button_cha.onClick.AddListener(chaclick);

        // Two columns (x 36 and 173) by four rows 34 units apart: index i sits in column i % 2 and
        // row i / 2, so index 5 (sort 6) is (173, -192.5). The order must match sortclick1 to
        // sortclick8.
        pointlist.Add(new Vector2(36, -124.5f));
        pointlist.Add(new Vector2(173, -124.5f));
        pointlist.Add(new Vector2(36, -158.5f));
        pointlist.Add(new Vector2(173, -158.5f));
        pointlist.Add(new Vector2(36, -192.5f));
        pointlist.Add(new Vector2(173, -192.5f));
        pointlist.Add(new Vector2(36, -226.5f));
        pointlist.Add(new Vector2(173, -226.5f));
    }

    protected override void onOpen()
    {
        // sortid is 1-based and pointlist is 0-based, so sortid must be 1 to 8 here, and pointlist
        // must already be filled by onCreate.
        setseletedPosition(model.indexSort.sortid - 1);
        InputField_1.text = model.indexSort.skill;
        // The numbers are shown as text and parsed back in chaclick, where any text that does not
        // parse becomes 0.
        InputField_2.text = model.indexSort.power.ToString();
        InputField_3.text = model.indexSort.will.ToString();
        InputField_4.text = model.indexSort.keen.ToString();

        // An empty job string means no job filter, which is shown as every box checked.
        if (model.indexSort.job == string.Empty)
        {
            Toggle_0.isOn = true;
            Toggle_1.isOn = true;
            Toggle_2.isOn = true;
            Toggle_3.isOn = true;
            Toggle_4.isOn = true;
            Toggle_5.isOn = true;
            Toggle_6.isOn = true;
            Toggle_7.isOn = true;
            Toggle_8.isOn = true;
            Toggle_9.isOn = true;
        }
        else
        {
            // Example: "100001|100003" splits into two codes, so Toggle_0 goes off and only
            // Toggle_1 and Toggle_3 end up on.
            string[] job = model.indexSort.job.Split('|');
            // Nine entries is what chaclick writes when every single-job box is checked.
            if (job.Length == 9)
            {
                Toggle_0.isOn = true;
            }
            else
            {
                Toggle_0.isOn = false;
            }
            // These lines run after Toggle_0 is set on purpose: a change to Toggle_0 fires tc0,
            // which overwrites all nine boxes, so this order lets the saved codes decide each box.
            Toggle_1.isOn = System.Linq.Enumerable.Any(job, i => i == "100001");
            Toggle_2.isOn = System.Linq.Enumerable.Any(job, i => i == "100002");
            Toggle_3.isOn = System.Linq.Enumerable.Any(job, i => i == "100003");
            Toggle_4.isOn = System.Linq.Enumerable.Any(job, i => i == "100004");
            Toggle_5.isOn = System.Linq.Enumerable.Any(job, i => i == "100005");
            Toggle_6.isOn = System.Linq.Enumerable.Any(job, i => i == "100006");
            Toggle_7.isOn = System.Linq.Enumerable.Any(job, i => i == "100007");
            Toggle_8.isOn = System.Linq.Enumerable.Any(job, i => i == "100008");
            Toggle_9.isOn = System.Linq.Enumerable.Any(job, i => i == "100009");
        }
    }

    /// <summary>
    /// Copies the all-jobs toggle onto the nine single ones. The argument is ignored and
    /// Toggle_0.isOn is read directly. Unity raises it only when the value really changes, and that
    /// includes changes made from code in onOpen.
    /// </summary>
    private void tc0(bool b)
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
    /// Each sort button moves the frame and stores its 1-based number straight into the model,
    /// without waiting for chaclick; the other seven follow the same pattern.
    /// </summary>
    private void sortclick1()
    {
        setseletedPosition(0);
        model.indexSort.sortid = 1;
    }
    private void sortclick2()
    {
        setseletedPosition(1);
        model.indexSort.sortid = 2;
    }
    private void sortclick3()
    {
        setseletedPosition(2);
        model.indexSort.sortid = 3;
    }
    private void sortclick4()
    {
        setseletedPosition(3);
        model.indexSort.sortid = 4;
    }
    private void sortclick5()
    {
        setseletedPosition(4);
        model.indexSort.sortid = 5;
    }
    private void sortclick6()
    {
        setseletedPosition(5);
        model.indexSort.sortid = 6;
    }
    private void sortclick7()
    {
        setseletedPosition(6);
        model.indexSort.sortid = 7;
    }
    private void sortclick8()
    {
        setseletedPosition(7);
        model.indexSort.sortid = 8;
    }

    /// <summary>
    /// pointlist holds eight entries, so index must be 0 to 7.
    /// </summary>
    private void setseletedPosition(int index)
    {
        Image_seleted.rectTransform.anchoredPosition = pointlist[index];
    }

    /// <summary>
    /// Commits the filter: copies the inputs into model.indexSort, rebuilds the job string, then
    /// closes the panel and raises "PubSortChange" after the model is already updated.
    /// </summary>
    private void chaclick()
    {
        model.indexSort.skill = InputField_1.text;
        // TryParse fails on empty, non-numeric or out-of-range int text, and all of those store 0;
        // for example "abc" gives 0 and "120" gives 120.
        model.indexSort.power = int.TryParse(InputField_2.text, out int power) ? power : 0;
        model.indexSort.will = int.TryParse(InputField_3.text, out int will) ? will : 0;
        model.indexSort.keen = int.TryParse(InputField_4.text, out int keen) ? keen : 0;

        // Codes are appended in toggle order with '|' only between entries, so Toggle_2 and
        // Toggle_5 on gives "100002|100005". With nothing checked, job stays empty, the same value
        // onOpen reads as every job checked.
        string job = string.Empty;
        if (Toggle_1.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";    
            }
            job += "100001";
        }
        if (Toggle_2.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100002";
        }
        if (Toggle_3.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100003";
        }
        if (Toggle_4.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100004";
        }
        if (Toggle_5.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100005";
        }
        if (Toggle_6.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100006";
        }
        if (Toggle_7.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100007";
        }
        if (Toggle_8.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100008";
        }
        if (Toggle_9.isOn)
        {
            if (job != string.Empty)
            {
                job += "|";
            }
            job += "100009";
        }
        model.indexSort.job = job;
        this.closeView();
        // Sent with no payload, so receivers must read model.indexSort themselves.
        wage.FrameCore.instance.dispatchEvent("PubSortChange", null);
    }
}
