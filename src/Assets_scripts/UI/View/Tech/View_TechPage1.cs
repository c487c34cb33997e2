/*
 * Drives the research page: nine research nodes built from a prefab and seven skill-tree nodes
 * attached to fixed canvases, all refreshed from ModelData.science in callback1101. Open
 * subscribes callback1101 to six ServerData events and refreshes once straight away, and close
 * unsubscribes them. The refresh fills both node lists from one shared nodelist and sums all
 * levels into the invested points. It then turns that sum into the width of two progress bars
 * using the NeedPoint thresholds from the science config. getAPI caches that config list
 * statically and looks up each node's level-1 row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_TechPage1 : MonoBehaviour
{
    private List<View_TechNode1> nodelist1 = new List<View_TechNode1>();
    private List<View_TechNode2> nodelist2 = new List<View_TechNode2>();
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();


    #region UI信息
    //固定属性
    public Canvas Group_point { get; set; }
    public Canvas Tech_SkillTreeNode1 { get; set; }
    public Canvas Tech_SkillTreeNode2 { get; set; }
    public Canvas Tech_SkillTreeNode3 { get; set; }
    public Canvas Tech_SkillTreeNode4 { get; set; }
    public Canvas Tech_SkillTreeNode5 { get; set; }
    public Canvas Tech_SkillTreeNode6 { get; set; }
    public Canvas Tech_SkillTreeNode7 { get; set; }
    public Image Image_Bar1 { get; set; }
    public Image Image_Bar2 { get; set; }

    //间隔属性
    public Text Text_usePoint { get; set; }
    public Text Text_price1 { get; set; }
    public Text Text_price2 { get; set; }
    public Button Button_YanFa { get; set; }
    public Button Button_Reset { get; set; }

    #endregion



    private void Awake()
    {
        ViewMapping.mapping(this, gameObject);

        // The nine prefab nodes map to nodelist entries 0 to 8 in callback1101 and the seven
        // canvases to entries 9 to 15, so nodelist must hold at least 16 entries.
        for (int i = 0; i < 9; i++)
        {
            nodelist1.Add(Unit.CreatePrefab<View_TechNode1>("UIRes/Tech/TechNode"));
            nodelist1[i].transform.parent = Group_point.transform;
        }


        nodelist2.Add(Tech_SkillTreeNode1.gameObject.AddComponent<View_TechNode2>());
        nodelist2.Add(Tech_SkillTreeNode2.gameObject.AddComponent<View_TechNode2>());
        nodelist2.Add(Tech_SkillTreeNode3.gameObject.AddComponent<View_TechNode2>());
        nodelist2.Add(Tech_SkillTreeNode4.gameObject.AddComponent<View_TechNode2>());
        nodelist2.Add(Tech_SkillTreeNode5.gameObject.AddComponent<View_TechNode2>());
        nodelist2.Add(Tech_SkillTreeNode6.gameObject.AddComponent<View_TechNode2>());
        nodelist2.Add(Tech_SkillTreeNode7.gameObject.AddComponent<View_TechNode2>());

        Button_YanFa.onClick.AddListener(YanFaSkill);
        Button_Reset.onClick.AddListener(ResetSkill);

    }

    /// <summary>
    /// Every listed event runs the same full refresh.
    /// </summary>
    private void addEvent()
    {
        FrameCore.instance.addEvent("ServerData_1101", callback1101);
        FrameCore.instance.addEvent("ServerData_1102", callback1101);
        FrameCore.instance.addEvent("ServerData_1103", callback1101);
        FrameCore.instance.addEvent("ServerData_1104", callback1101);
        FrameCore.instance.addEvent("ServerData_1105", callback1101);
        FrameCore.instance.addEvent("ServerData_1107", callback1101);
    }

    private void removeEvent()
    {
        FrameCore.instance.removeEvent("ServerData_1101", callback1101);
        FrameCore.instance.removeEvent("ServerData_1102", callback1101);
        FrameCore.instance.removeEvent("ServerData_1103", callback1101);
        FrameCore.instance.removeEvent("ServerData_1104", callback1101);
        FrameCore.instance.removeEvent("ServerData_1105", callback1101);
        FrameCore.instance.removeEvent("ServerData_1107", callback1101);
    }

    public void Open()
    {
        addEvent();
        // Called with no event, so the 1102 tutorial check is skipped on open.
        callback1101();
    }

    public void close()
    {
        removeEvent();
    }

    private void callback1101(FrameEvent evt = null)
    {
        if (model.science == null)
        {
            return;
        }
        if (evt != null && evt.name == "ServerData_1102" && model.user.NewValue == 1300602)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }

        // Bar2 stays hidden unless some skill-tree node has type 1.
        Image_Bar2.gameObject.SetActive(false);
        int usePoint = 0;

        // Invested points are the sum of every node level; levels 3, 2 and 0 give 5.
        for (int i = 0; i < model.science.nodelist.Count; i++)
        {
            usePoint += model.science.nodelist[i].lv;
        }

        for (int i = 0; i < nodelist1.Count; i++)
        {
            nodelist1[i].setData(model.science.nodelist[i], getAPI(model.science.nodelist[i].id, 1));
        }

        for (int i = 0; i < nodelist2.Count; i++)
        {
            if (model.science.nodelist[i + 9].type == 1)
            {
                Image_Bar2.gameObject.SetActive(true);
            }
            nodelist2[i].setData(model.science.nodelist[i + 9], getAPI(model.science.nodelist[i + 9].id, 1));
        }

        List<APIBase> apilist = Config.instance.getApiList("039ca77ae38c6475dec5c793b3912a73");

        List<int> points = new List<int>();

        for (int i = 0; i < apilist.Count; i++)
        {
            int needPoint = (apilist[i] as ScienceAPI).NeedPoint;
            if (needPoint > 0)
            {
                points.Add(needPoint);
            }
        }

        // The full width of 270.6 (one 18.6 segment plus six of 42) is kept when usePoint reaches
        // every threshold.
        double length = 18.6 + 42 * 6;

        // Thresholds are read in config order, and the first one above usePoint picks the segment.
        // With thresholds 10 and 30, usePoint 5 gives 5/10*18.6 = 9.3, and usePoint 20 gives 18.6
        // + 0*42 + (int)(10/20*42) = 39.6. Only the later segments are truncated to whole units.
        for (int i = 0; i < points.Count; i++)
        {
            if (usePoint < points[i])
            {
                if (i == 0)
                {
                    length = (double)usePoint / points[i] * 18.6;
                }
                else
                {
                    length = 18.6 + (i - 1) * 42;
                    length += (int)((usePoint - points[i - 1]) / (double)(points[i] - points[i - 1]) * 42);
                }
                break;
            }
        }

        Text_usePoint.text = "已投资科研点数：<color=#077CFF>" + usePoint + "</color>";
        Text_price1.text = (model.science.Gold).ToString();
        Text_price2.text = (model.science.Iron).ToString();
        Image_Bar1.GetComponent<RectTransform>().sizeDelta = new Vector2((float)length, 14);
        Image_Bar2.GetComponent<RectTransform>().sizeDelta = new Vector2((float)length, 14);
    }

    static List<APIBase> api = null;

    /// <summary>
    /// Returns the first row whose Type and LV both match, or null. The list is loaded on the first
    /// call and shared by all instances; if it comes back null, the next call tries again.
    /// </summary>
    public static ScienceAPI getAPI(int type, int lv)
    {
        if (api == null)
        {
            api = Config.instance.getApiList("039ca77ae38c6475dec5c793b3912a73");
        }
        if (api != null)
        {
            for (int i = 0; i < api.Count; i++)
            {
                if ((api[i] as ScienceAPI).Type == type && (api[i] as ScienceAPI).LV == lv)
                {
                    return api[i] as ScienceAPI;
                }
            }
        }
        return null;
    }


    private void YanFaSkill()
    {
        // Prices of 0 for both Gold and Iron are taken as the point cap, so no dialog opens.
        if (model.science.Gold == 0 && model.science.Iron == 0)
        {
            FrameCore.instance.Msg.addMsg("科技点数已满不能继续研发");
            return;
        }
        if (model.user.NewValue == 13002)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
        Alert.TechResearch(model.science.Gold, model.science.Iron);
    }

    private void ResetSkill()
    {
        Alert.TechResetPoint();
    }
}
