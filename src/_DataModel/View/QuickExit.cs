/*
 * Runs the assigned action on each click of this object, and does nothing while the action is
 * null.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

//点击背景快速关闭界面
public class QuickExit : MonoBehaviour, IPointerClickHandler
{
    public Action action;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (action != null) action();
    }
}
