/*
 * Shows the bonus tiers for linked heroes and previews which lines light up on a hero. onCreate
 * builds eight TextGroupNode rows from the first eight config entries, the line display and the
 * hero display, and wires the buttons. onOpen clears the four line slots and finds the hero whose
 * Id is -1. Each of the four buttons sets how many lines to show, from 1 to 4. showLine then picks
 * that many random slots, fills them with the hero's matching Color values and plays an animation.
 * PropertyTip_HeroLine turns the four values into effects and only touches the slots whose value
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Alert_AddPropertyTip : ViewBase
{

    /// <summary>
    /// Fetched from the frame core when the panel object is created.
    /// </summary>
    public ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();

    /// <summary>
    /// One row per config entry, filled once in onCreate.
    /// </summary>
    TextGroupNode t1, t2, t3, t4, t5,t6,t7,t8;
    HeroGroup hero;
    /// <summary>
    /// Stays null when no hero has Id -1; showLine then does nothing.
    /// </summary>
    HeroVO vo;
    PropertyTip_HeroLine heroLine;

    /// <summary>
    /// How many lines the last button asked for, 1 to 4.
    /// </summary>
    int showline;

    /// <summary>
    /// Always four entries, one per line; 0 means no effect.
    /// </summary>
    List<int> linedatalist = new List<int>();

    public Canvas TextGroup1 { get; set; }
    public Canvas TextGroup2 { get; set; }
    public Canvas TextGroup3 { get; set; }
    public Canvas TextGroup4 { get; set; }
    public Canvas TextGroup5 { get; set; }
    public Canvas TextGroup6 { get; set; }
    public Canvas TextGroup7 { get; set; }
    public Canvas TextGroup8 { get; set; }

    public Image Image_index { get; set; }
    public Button close { get; set; }

    public Canvas Canvas_hero { get; set; }
    public Canvas Canvas_NodeLine { get; set; }

    public Button Button_herojc1 { get; set; }
    public Button Button_herojc2 { get; set; }
    public Button Button_herojc3 { get; set; }
    public Button Button_herojc4 { get; set; }


    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_AddPropertyTip";
    }

    protected override void onCreate()
    {
        t1 = TextGroup1.gameObject.AddComponent<TextGroupNode>();
        t2 = TextGroup2.gameObject.AddComponent<TextGroupNode>();
        t3 = TextGroup3.gameObject.AddComponent<TextGroupNode>();
        t4 = TextGroup4.gameObject.AddComponent<TextGroupNode>();
        t5 = TextGroup5.gameObject.AddComponent<TextGroupNode>();

        t6 = TextGroup6.gameObject.AddComponent<TextGroupNode>();
        t7 = TextGroup7.gameObject.AddComponent<TextGroupNode>();
        t8 = TextGroup8.gameObject.AddComponent<TextGroupNode>();

        // Needs at least eight entries in this config list; rows are filled in list order, so t1
        // shows entry 0 and t8 shows entry 7.
        List<APIBase> list = Config.instance.getApiList("2a0c868c92faa4e7dd0b373fd3a8c0c1");
        t1.setData(list[0] as ChainAdditionAPI);
        t2.setData(list[1] as ChainAdditionAPI);
        t3.setData(list[2] as ChainAdditionAPI);
        t4.setData(list[3] as ChainAdditionAPI);
        t5.setData(list[4] as ChainAdditionAPI);
        t6.setData(list[5] as ChainAdditionAPI);
        t7.setData(list[6] as ChainAdditionAPI);
        t8.setData(list[7] as ChainAdditionAPI);

        heroLine = Canvas_NodeLine.gameObject.AddComponent<PropertyTip_HeroLine>();

        hero =  Canvas_hero.gameObject.AddComponent<HeroGroup>();

        // The close button shuts the panel directly.
        this.close.onClick.AddListener(closeView);

        Button_herojc1.onClick.AddListener(btn1click);
        Button_herojc2.onClick.AddListener(btn2click);
        Button_herojc3.onClick.AddListener(btn3click);
        Button_herojc4.onClick.AddListener(btn4click);
    }

    /// <summary>
    /// 0 hides the marker. Otherwise each step moves it 19 units down from -121; for example, value
    /// 3 gives y = -121 - 19 × 2 = -159.
    /// </summary>
    public void setIndexLv(int value)
    {
        if (value == 0)
        {
            Image_index.gameObject.SetActive(false);
        }
        else
        {
            var pos = Image_index.GetComponent<RectTransform>().anchoredPosition;
            pos.y = -121 - 19 * (value - 1);

            Image_index.GetComponent<RectTransform>().anchoredPosition = pos;

            Image_index.gameObject.SetActive(true);
        }
    }

    protected override void onOpen()
    {
        // Reset to four zeros on each open so no lines from the last open carry over.
        linedatalist.Clear();

        for(int i = 0; i < 4; i++)
        {
            linedatalist.Add(0);
        }

        formatHero();
        // Sends all zeros, so the line view drops any effects left from before.
        heroLine.setLineData(linedatalist);
    }

    public void formatHero()
    {
        vo = null;

        // Takes the first hero whose Id is -1 and stops there.
        for (int i = 0; i < model.heroList.Count; i++)
        {
            if (model.heroList[i].Id == -1)
            {
                vo = model.heroList[i];
                break;
            }
        }

        // Without a match, the hero display keeps whatever it showed last.
        if(vo == null)
        {
            return;
        }

        hero.setData(vo, true);
    }

    void btn1click()
    {
        showline = 1;
        showLine();
    }

    void btn2click()
    {
        showline = 2;
        showLine();
    }

    void btn3click()
    {
        showline = 3;
        showLine();
    }
    void btn4click()
    {
        showline = 4;
        showLine();
    }

    void showLine()
    {
        if (vo == null)
        {
            return;
        }

        // The four slot indexes that can be picked; GetRandomList is asked for showline of them.
        var list = new List<int>() { 0, 1, 2, 3 };
        var nums = RandomHelper.GetRandomList(list, showline); //随机几个数

        linedatalist.Clear();

        for (int i = 0; i < 4; i++)
        {
           linedatalist.Add(0);
        }
        // Sending zeros first makes each picked line go from 0 to a colour. setLineData only acts
        // on changed values, so this re-adds an effect even when the same slot and colour are
        // picked again.
        heroLine.setLineData(linedatalist);

        // Each picked index copies the hero's colour for that line into its slot; for example,
        // picks {2, 0} fill slots 0 and 2 with Color1 and Color3.
        for (int i = 0; i < nums.Count; i++)
        {
            switch (nums[i])
            {
                case 0:
                    linedatalist[0] = vo.Color1;
                    break;
                case 1:
                    linedatalist[1] = vo.Color2;
                    break;
                case 2:
                    linedatalist[2] = vo.Color3;
                    break;
                case 3:
                    linedatalist[3] = vo.Color4;
                    break;
            }
        }

        heroLine.setLineData(linedatalist);

        // Plays the "tiao" action each time lines are shown.
        hero.playAction("tiao", "Normal");
    }

}

/// <summary>
/// One row of bonus text. Awake binds the Text properties with ViewMapping, and setData formats
/// level, link count, HP percent, armor and magic resist from one config entry.
/// </summary>
class TextGroupNode : MonoBehaviour
{
    public Text Text_1 { get; set; }
    public Text Text_2 { get; set; }
    public Text Text_3 { get; set; }
    public Text Text_4 { get; set; }
    public Text Text_5 { get; set; }

    private void Awake()
    {
        // Binds the children before setData can be called, which needs the Text fields filled.
        ViewMapping.mapping(this, gameObject);
    }

    public void setData(ChainAdditionAPI api)
    {
        Text_1.text = "Lv "+api.LV;
        Text_2.text = "羁绊*"+api.ChainCount;
        Text_3.text = "生命值+" + api.HP+"%";
        Text_4.text = "护甲+" +api.Armor;
        Text_5.text = "魔抗+" + api.MR;
    }
}

/// <summary>
/// Turns four line values into effects on four child canvases. Awake binds the canvases, adds a
/// Fromation_HeroLineNode to each and sets its stored state to zeros. setLineData compares the new
/// values with that state and only changes the lines that differ.
/// </summary>
public class PropertyTip_HeroLine : MonoBehaviour
{
    public Canvas canvas_line1 { get; set; }
    public Canvas canvas_line2 { get; set; }
    public Canvas canvas_line3 { get; set; }
    public Canvas canvas_line4 { get; set; }

    List<Fromation_HeroLineNode> nodelist = new List<Fromation_HeroLineNode>();

    /// <summary>
    /// The last value applied to each line, used to skip lines that did not change.
    /// </summary>
    List<int> linedatalist = new List<int>();

    private void Awake()
    {
        ViewMapping.mapping(this, gameObject);

        nodelist.Add(canvas_line1.gameObject.AddComponent<Fromation_HeroLineNode>()) ;
        nodelist.Add(canvas_line2.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line3.gameObject.AddComponent<Fromation_HeroLineNode>());
        nodelist.Add(canvas_line4.gameObject.AddComponent<Fromation_HeroLineNode>());

        linedatalist.Clear();

        for (int i = 0; i < 4; i++)
        {
            linedatalist.Add(0);
        }
    }

    /// <summary>
    /// Expects one value per line, at most four. A value of 0 removes that line's effect; any other
    /// value adds an effect of that value; an unchanged value is left alone.
    /// </summary>
    public void setLineData(List<int> data)
    {
       
        for(int i =0;i< data.Count; i++)
        {
            if (linedatalist[i] != data[i])
            {
                if (data[i] == 0)
                {
                    nodelist[i].removeEffect();
                }
                else
                {
                    nodelist[i].addEffect(data[i], true);
                }
            }

            // Stored even when unchanged, so the next call compares against the latest data.
            linedatalist[i] = data[i];
        }
    }
}
