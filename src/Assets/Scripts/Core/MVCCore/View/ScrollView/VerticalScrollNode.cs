/*
 * One recycled row of VerticalScrollView. formatRectTransform pins it top-left at its slot index,
 * and offsetPosition shifts it by whole pages so it shows the window row that shares its slot
 * modulo the row count, stored in dataIndex.
 */
using wage;
using UnityEngine;
using UnityEngine.UI;

public class VerticalScrollNode : MonoBehaviour,ICycle
{
    /// <summary>
    ///  情况位置
    /// </summary>
    public int index = 0;

    public int indexp = 0;

    public int dataIndex;

    public void formatRectTransform(int index, float py, float w, float h)
    {
        this.index = index;
        this.dataIndex = index;
        this.gap = py;
        RectTransform t = this.gameObject.GetComponent<RectTransform>();
        t.sizeDelta = new Vector2(w, h);

        t.pivot = new Vector2(0f, 1f);

        t.anchorMin = new Vector2(0f, 1f);
        t.anchorMax = new Vector2(0f, 1f);
        t.anchoredPosition = new Vector2(0, -(index * py));
        t.localScale = new Vector3(1, 1, 1);
    }

    float gap = 100f;

    public void offsetPosition(int pos,int count)
    {
        // Example with count 5 and index 2: pos 7 leaves page 1 and data row 7; pos 8 has
        // remainder 3 > 2, so the row jumps to page 2 and data row 12, the end of window 8 to 12.
        int nindexp = pos / count;

        int ncindx = pos % count;
        if (ncindx > index)
        {
            nindexp++;
        }

        if (nindexp == this.indexp)
        {
            return;
        }

        this.indexp = nindexp;

        this.dataIndex = index + indexp * count;

        RectTransform t = this.gameObject.GetComponent<RectTransform>();

        t.anchoredPosition = new Vector2(0, -gap * (index + indexp* count));
    }

    #region ICycle
    public virtual void resetdate(bool force = false)
    {

    }

    public virtual void advanceTime(int time)
    {
    }

    public virtual void timeRun()
    {
    }
    #endregion
}
