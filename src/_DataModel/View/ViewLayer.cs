/*
 * Represents one UI layer: an object named after its sort value, stretched over the UI root, that
 * views are parented into. The layer's z depth is Common.MaxLayer minus sort, and ViewManager sets
 * sibling order by sort. removeChild does not destroy children; it moves them into UIRoot's hidden
 * cache layer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewLayer
{
    public int Layer;
    public GameObject go;
    public ViewLayer(Transform root, int sort)
    {
        //创建画布
        go = new GameObject("Canvas" + sort);
        go.layer = LayerMask.NameToLayer("UI");//层级
        go.transform.SetParent(root); //设置父容器
        //根据层级设置深度
        go.transform.position = go.transform.parent.TransformPoint(new Vector3(0, 0, Common.MaxLayer - sort));

        Layer = sort;
        //设置画布自动适配大小
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.pivot = new Vector2(0, 1);
        rect.localScale = new Vector3(1, 1, 1);//设置本地缩放

        Layer = sort;
    }

    public void addChild(GameObject child, int sort = 0)
    {
        if (child == null)
            return;

        // Captures the child's layout before reparenting. SetParent keeps the world position by
        // default, which would change these local values, so they are restored after the move.
        Vector3 anc = Vector3.zero;
        Vector2 size = Vector2.zero;
        Vector3 scale = Vector3.one;

        if (child.GetComponent<RectTransform>() != null)
        {
            anc = child.GetComponent<RectTransform>().anchoredPosition;
            size = child.GetComponent<RectTransform>().sizeDelta;
            scale = child.GetComponent<RectTransform>().localScale;
        }
        else
        {
            anc = child.transform.localPosition;
            scale = child.transform.localScale;
        }

        child.transform.SetParent(go.transform);//设置物体的父层为go
        // Moves the child to the layer's origin before the saved local values are reapplied.
        child.transform.position = child.transform.parent.TransformPoint(new Vector3(0, 0, 0));
        //恢复child原有的坐标、尺寸与缩放
        if (child.GetComponent<RectTransform>() != null)
        {
            child.GetComponent<RectTransform>().anchoredPosition = anc;
            child.GetComponent<RectTransform>().sizeDelta = size;
            child.GetComponent<RectTransform>().localScale = scale;
        }
        else
        {
            child.transform.localPosition = anc;
            child.transform.localScale = scale;
        }
    }
    /* 
     * 移除子物体，放入缓存层
     */
    public void removeChild(GameObject child)
    {
        if(child == null)
            return;
        UIRoot.instance.addToCache(child);
    }
}
