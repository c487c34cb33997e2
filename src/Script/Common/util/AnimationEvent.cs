/*
 * Passes an animation clip event's int argument on to action, if one is set.
 */
using System;
using UnityEngine;

//动画事件转发：动画片段的事件调用OnAnimationEnd，参数为事件类型
public class AnimationEvent : MonoBehaviour
{
    public Action<int> action;

    public void OnAnimationEnd(int type)
    {
        if (action != null) action(type);
    }
}
