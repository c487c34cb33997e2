/*
 * Relays UI pointer down and up events on this object to the optional DownAction and UpAction
 * callbacks; an unset callback is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    //鼠标点击事件
    public Action DownAction { get; set; }
    //鼠标抬起事件
    public Action UpAction { get; set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (DownAction != null) DownAction();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (UpAction != null) UpAction();
    }

}
