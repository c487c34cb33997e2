/*
 * Creates and holds the single UI root. initRoot attaches it and the SoundManager to a given
 * object and builds a hidden cache layer under it; it must run before instance is read, which is
 * null until then. Each frame, the root advances Juggler by the elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using wage;

public class UIRoot : MonoBehaviour
{
    private static UIRoot _instance;

    public static UIRoot instance
    {
        get
        {
            return _instance;
        }
    }
    public Transform root;
    private ViewLayer cacheLayer;
    #region 初始化
    public static void initRoot(GameObject go)
    {
        SoundManager.instance = go.AddComponent<SoundManager>();//声音管理
        _instance = go.AddComponent<UIRoot>();//把UIRoot组件挂载到go上
        _instance.root = go.transform;//使用当前的transform
        _instance.cacheLayer = new ViewLayer(_instance.root, 2);//实例化缓存层
        _instance.cacheLayer.go.name = "cacheLayer";
        // Deactivating the cache layer hides every object that addToCache parents into it.
        _instance.cacheLayer.go.SetActive(false);
    }
    #endregion
    /// <summary>
    /// 将物体放入隐藏的缓存层
    /// </summary>
    /// <param name="go"></param>
    public void addToCache(GameObject go)
    {
        go.transform.SetParent(cacheLayer.go.transform);//设置物体的父层为缓存层
    }
    //每帧驱动Juggler
    void Update()
    {
        Juggler.instance.Run(Time.deltaTime);
    }

}
