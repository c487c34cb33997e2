/*
 * Shows up to three qualifying adventure entries from the shared ModelData as progress rows.
 * advanceTime picks entries with WinCount of 3 or more that are not the user's current AdvenId,
 * keeps the last three, and hands them to the three MazeJinDuNode rows created in Awake. The whole
 * panel hides when nothing qualifies. Each row shows a name with an event count and a bar that
 * shrinks as event time passes.
 */
using UnityEngine;
using System.Collections.Generic;
using wage;
using UnityEngine.UI;

public class MazeJinDu : MonoBehaviour
{

    ModelData model = FrameCore.instance.Model.getModel<ModelData>();

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        node0 = Canvas_node0.gameObject.AddComponent<MazeJinDuNode>();
        node1 = Canvas_node1.gameObject.AddComponent<MazeJinDuNode>();
        node2 = Canvas_node2.gameObject.AddComponent<MazeJinDuNode>();
    }

    public void advanceTime()
    {
        List<AdvenVO> list = new List<AdvenVO>();
        for (int i = 0; i < model.advenList.Count; i++)
        {
            if (model.advenList[i].WinCount >= 3 && model.advenList[i].CId != model.user.AdvenId)
            {
                list.Add(model.advenList[i]);
            }
        }
        // Removing from the front keeps the last three in list order, so five qualifying entries
        // leave the ones at indices 2, 3 and 4.
        while (list.Count > 3)
        {
            list.RemoveAt(0);
        }


        // Rows without an entry get null, which hides them.
        node0.setData(list.Count > 0 ? list[0] : null);
        node1.setData(list.Count > 1 ? list[1] : null);
        node2.setData(list.Count > 2 ? list[2] : null);

        gameObject.SetActive(list.Count > 0);

    }




    public Canvas Canvas_node0 { get; set; }

    public Canvas Canvas_node1 { get; set; }

    public Canvas Canvas_node2 { get; set; }


    MazeJinDuNode node0;
    MazeJinDuNode node1;
    MazeJinDuNode node2;
}

class MazeJinDuNode : MonoBehaviour
{

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public Image Image_bar { get; set; }
    public Text Text_Name { get; set; }


    public void setData(AdvenVO vo)
    {
        if (vo != null)
        {
            gameObject.SetActive(true);

            // Looks up config table 20 by the entry's CId to get the display name.
            MazeAPI api = Config.instance.getApiNode(20, vo.CId) as MazeAPI;

            Text_Name.text = api.Name + "   x" + vo.EventCount;

            // The bar is 83 wide times the remaining fraction, capped at 1. For example, EventTime
            // 30 of EventAllTime 120 gives 83 × 0.75 = 62.25.
            Image_bar.GetComponent<RectTransform>().sizeDelta = new Vector2(83f * System.Math.Min(1, (1f - vo.EventTime / (float)vo.EventAllTime)), 4f);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
