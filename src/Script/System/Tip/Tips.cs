/*
 * Attaches tap tips to UI objects: a tap looks up the tip row by ID, opens the view class that row
 * names, and passes the stored data to that view's setData. The views are created by reflection on
 * first use and cached by class name, so one instance serves every tip of that class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using wage;

/// <summary>
/// 提示管理：物体注册提示后，点击时打开提示表（TipAPI）中TipClass对应的提示界面
/// </summary>
public class Tips
{
    private static Tips _instance;
    public static Tips instance
    {
        get
        {
            // Created lazily on first access.
            if (_instance == null)
            {
                _instance = new Tips();
            }
            return _instance;
        }
    }
    //提示界面，按类名
    private Dictionary<string, ViewBase> tipList = new Dictionary<string, ViewBase>();

    /// <summary>
    /// 注册提示，tipId为提示表ID，data交给提示界面的setData
    /// </summary>
    public void addTip(GameObject go, int tipId, object data)
    {
        // The lambda captures tipId and data, and addTip replaces any earlier click handler on the
        // object.
        EventTriggerListener.Get(go).onClick = (GameObject g) => { showTip(tipId, data); };
    }

    public void removeTip(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener != null)
        {
            // The listener component is kept; only its handler is removed.
            listener.onClick = null;
        }
    }

    //打开提示界面并设置数据
    void showTip(int tipId, object data)
    {
        TipAPI api = Config.instance.getApiNode<TipAPI>(tipId);
        if (api == null)
        {
            // An unknown tip ID does nothing.
            return;
        }
        ViewBase view;
        if (!tipList.TryGetValue(api.TipClass, out view))
        {
            // The class name is looked up in the same assembly as Tips.
            view = Activator.CreateInstance(typeof(Tips).Assembly.GetType(api.TipClass)) as ViewBase;
            tipList.Add(api.TipClass, view);
        }
        FrameCore.instance.View.openView(view);
        MethodInfo method = view.GetType().GetMethod("setData");
        Type type = method.GetParameters()[0].ParameterType;
        // data is passed as it is when it already fits setData's first parameter; otherwise
        // Convert.ChangeType converts it, e.g. the int 5 becomes "5" for a string parameter.
        method.Invoke(view, new object[] { type.IsInstanceOfType(data) ? data : Convert.ChangeType(data, type) });
    }
}
