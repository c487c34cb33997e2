/*
 * Vertical list that reuses a fixed set of row nodes. createNode builds enough rows to cover the
 * viewport plus one. resetListSize sizes the content to the full data count. On each scroll
 * change, updatePosition finds the first visible data row and has every node reposition itself,
 * then setNodeData asks each node to refresh. createNode must run first, since it sets the row
 * height, node list and scrollRect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using wage;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///  垂直滚动组件
/// </summary>
public class VerticalScrollView : MonoBehaviour
{

    public ScrollRect scrollRect;

    public Canvas NodeList { get; set; }

    public int dataCount;

    private int contentCount = 1;
    private float groupw = 300f;
    private float grouph = 300f;

    public int gap = 3;

    public float contentHeright = 100f;

    public List<VerticalScrollNode> nodeList = new List<VerticalScrollNode>();

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
    }

    public void createNode<T>(GameObject prefab, float height, Action action) where T : VerticalScrollNode
    {
        Vector2 size = prefab.GetComponent<RectTransform>().sizeDelta;

        // Example: a 500-high viewport and a 120-high prefab give ceil(4.17) + 1 = 6 rows, spaced
        // 123 apart with the default gap of 3.
        contentCount = Convert.ToInt32(Math.Ceiling(height / size.y)) + 1;

        contentHeright = size.y + gap;//计算每个物体新的高度

        for (int i = 0; i < contentCount; i++)
        {
            GameObject node = UnityEngine.Object.Instantiate(prefab);
            T t = node.AddComponent<T>();

            ViewMapping.mapping(t, node);
            t.transform.SetParent(this.NodeList.transform);
            t.gameObject.SetActive(false);
            t.formatRectTransform(i, contentHeright, size.x, size.y);
            nodeList.Add(t);
        }

        groupw = size.x;
        grouph = contentCount * contentHeright;
        this.NodeList.GetComponent<RectTransform>().sizeDelta = new Vector2(groupw, grouph);

        scrollRect = this.GetComponent<ScrollRect>();

        scrollRect.gameObject.AddComponent<ScrollRectOperation>().action = action;
        //主要代码
        scrollRect.onValueChanged.AddListener(ListenerMethod);
    }

    public void ListenerMethod(Vector2 value)
    {
        updatePosition();
        setNodeData();
    }

    public void resetListSize(int count, bool tween = true)
    {
        if (dataCount == count)
        {
            return;
        }

        int dv = count - dataCount;

        dataCount = count;

        grouph = dataCount * contentHeright;

        float poy = 0f;

        if (dataCount > 0)
        {
            // Example: growing from 10 to 15 rows gives dv 5 and a tween target of 4/15, about
            // 0.27; a list emptied to 0 rows targets 0.
            poy = (dv - 1) / (float)dataCount;
        }

        this.NodeList.GetComponent<RectTransform>().sizeDelta = new Vector2(groupw, grouph);

        if (tween)
        {
            DOTween.To(() => scrollRect.normalizedPosition, (v) => { scrollRect.normalizedPosition = v; }, new Vector2(0, poy), 1);
        }
    }

    public void updatePosition()
    {
        double cp = this.NodeList.GetComponent<RectTransform>().anchoredPosition.y;
        if (cp < 0)
        {
            cp = 0;
        }

        // Example: content scrolled up 400 with row height 123 gives first row 3; with 20 data
        // rows and 6 nodes it is capped at 14, and it drops to 0 when there are fewer data rows
        // than nodes.
        int pos = Convert.ToInt32(Math.Floor(cp / contentHeright));

        if (pos > dataCount - nodeList.Count)
        {
            pos = dataCount - nodeList.Count;
        }

        if (pos < 0)
        {
            pos = 0;
        }

        for (int a = 0; a < nodeList.Count; a++)
        {
            nodeList[a].offsetPosition(pos, nodeList.Count);
        }
    }

    public void setNodeData(bool force = false)
    {
        for (int a = 0; a < nodeList.Count; a++)
        {
            nodeList[a].resetdate(force);
        }
    }
}
