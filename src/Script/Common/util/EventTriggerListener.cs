/*
 * Attaches a single click callback to a UI object; the callback receives the clicked GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//物体点击事件
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// A single delegate slot: assigning with = replaces any earlier handler, as Tips.addTip does.
    /// </summary>
    public VoidDelegate onClick;

    //取得物体上的侦听组件，没有时添加
    public static EventTriggerListener Get(GameObject go)
    {
        // Reusing an existing component keeps repeated Get calls from stacking listeners on one
        // object.
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }
}
