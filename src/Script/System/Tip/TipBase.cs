/*
 * Base for tooltip views. formatData stores the tip definition and its data and splits the
 * definition's text on '$' into content, and subclasses fill in formatView. AdjustWidth and the
 * write-only width and height setters resize this object's RectTransform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TipBase : MonoBehaviour, ICycle
{
    public TipAPI api;
    public object data;

    protected List<string> content;

    public bool TipEndable = true;

    /// <summary>
    /// 提示对应数据源
    /// </summary>
    public virtual void formatData(TipAPI _api, object _data)
    {
        api = _api;
        data = _data;
        content = api.TextValue.Split('$').ToList();
    }

    /// <summary>
    /// 调整宽度
    /// </summary>
    protected void AdjustWidth(List<Text> txtList )
    {
        int allwidth = 0;
        for (int i = 0; i < txtList.Count; i++)
        {
            // The width is the widest text plus 30, e.g. texts 100 and 140 wide give 170; an empty
            // list gives 0.
            allwidth = System.Math.Max(allwidth, 30 + (int)txtList[i].rectTransform.sizeDelta.x);
        }
        width = allwidth;
    }

    public int width
    {
        set
        {
            // Only x changes; the height in sizeDelta is kept.
            var tmp = transform.GetComponent<RectTransform>().sizeDelta;
            tmp.x = value;
            transform.GetComponent<RectTransform>().sizeDelta = tmp;
        }
    }
    public int height
    {
        set
        {
            var tmp = transform.GetComponent<RectTransform>().sizeDelta;
            tmp.y = value;
            transform.GetComponent<RectTransform>().sizeDelta = tmp;
        }
    }

    public virtual void formatView()
    {
    }


    public void advanceTime(int time)
    {
    }

    public void timeRun()
    {
    }
}
