/*
 * Lazily created singleton that owns one instance of each view type and every view layer. Views
 * are keyed by their type's full name, so opening a type again reuses the stored instance. It
 * closes views by layer and forwards periodic ticks only to views that are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//视图管理器
public class ViewManager
{
    private static ViewManager _instance;
    public static ViewManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ViewManager();
            }
            return _instance;
        }
    }
    private Dictionary<string, ViewBase> viewList = new Dictionary<string, ViewBase>();
    private List<ViewLayer> layerList = new List<ViewLayer>();
    //打开View时会触发该初始化生命周期
    public void openView<T>() where T : ViewBase , new()
    {
        Type t = typeof(T);
        string key = t.ToString();
        if (!viewList.ContainsKey(key))
        {
            viewList.Add(key, new T());
        }
        viewList[key].openView();
    }
    /// <summary>
    /// If a view of the same type is already stored, v is ignored and the stored instance is
    /// opened.
    /// </summary>
    public void openView(ViewBase v)
    {
        Type t = v.GetType();
        string key = t.ToString();
        if (!viewList.ContainsKey(key))
        {
            viewList.Add(key, v);
        }
        viewList[key].openView();
    }
    /// <summary>
    /// Does nothing when the type has never been opened.
    /// </summary>
    public void closeView<T>()
    {
        Type t = typeof(T);
        string key = t.ToString();
        if (viewList.ContainsKey(key))
        {
            viewList[key].closeView();
        }
    }
    public T getView<T>() where T:ViewBase
    {
        Type t = typeof(T);
        string key = t.ToString();
        if (viewList.ContainsKey(key))
        {
            return viewList[key] as T;
        }
        return null;
    }
    /// <summary>
    /// 获取Layer节点Transfrom,如果layer不存在的话创建并返回
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public ViewLayer getLayer(int layerID)
    {
        // Searches linearly by ID. A missing layer is created under UIRoot's root, so
        // UIRoot.initRoot must have run first.
        ViewLayer layer = null;
        for (int i = 0; i < layerList.Count; i++)
        {
            if (layerList[i].Layer == layerID)
            {
                layer = layerList[i];
                break;
            }
        }
        if (layer == null)
        {
            layer = new ViewLayer(UIRoot.instance.root, layerID);
            layerList.Add(layer);
            //按照显示层级排序
            layerList = layerList.OrderBy(a => a.Layer).ToList();
        }
        // Sibling indices are reset on every call so the layers follow ascending ID. For example,
        // IDs 100, 200 and 600 get indices 0, 1 and 2.
        for (int i = 0; i < layerList.Count; i++)
        {
            layerList[i].go.transform.SetSiblingIndex(i);
        }
        return layer;
    }
    //关闭视图层
    public void closeLayer(int layerID)
    {
        List<ViewBase> list = viewList.Values.ToList();
        //复制列表，避免遍历时修改
        foreach (ViewBase v in list)
        {
            // Only shown views are closed, and each one leaves the Juggler as it closes.
            if (v.LayerID == layerID && v.isShow)
            {
                v.closeView();
            }
        }
    }
    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="time"></param>
    public void advanceTime(int time)
    {
        // Iterates a copy so views can open or close other views during their tick without
        // changing the collection being enumerated.
        List<ViewBase> list = viewList.Values.ToList();
        foreach (ViewBase v in list)
        {
            if (v.isShow)
            {
                v.advanceTime(time);
            }
        }
    }
    //定时刷新
    public void timeRun()
    {
        List<ViewBase> list = viewList.Values.ToList();
        foreach (ViewBase v in list)
        {
            if (v.isShow)
            {
                v.timeRun();
            }
        }
    }
}
