/*
 * Listens to the ScrollRect on the same object and calls action once each time the content reaches
 * the bottom.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//滚动到底部时回调
public class ScrollRectOperation : MonoBehaviour
{
    public Action action;
    /// <summary>
    /// Remembers that the bottom was already reported, so moving within the bottom area does not
    /// call action again.
    /// </summary>
    private bool isBottom;

    void Awake()
    {
        GetComponent<ScrollRect>().onValueChanged.AddListener(valueChange);
    }

    void valueChange(Vector2 value)
    {
        //到底部只回调一次，离开底部后再次到底部再回调
        if (value.y <= 0)
        {
            if (!isBottom && action != null) action();
            isBottom = true;
        }
        else
        {
            isBottom = false;
        }
    }
}
