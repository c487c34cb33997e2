/*
 * Static helpers for UI views. They load prefabs and attach a component, fill a grid from a data
 * list while recycling item nodes, and size text to its measured width. Others place an object at
 * the mouse, toggle button and image appearance, and handle JSON keys, config lookups, file
 * reading and splitting a number into random parts. Recycled nodes are parked through UIRoot's
 * cache layer, so UIRoot.initRoot must have run before setGridListData shrinks a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using LitJson;

//视图工具类

public class Unit
{
    public Unit()
    {

    }
    #region 创建预制件
    /// <summary>
    /// 创建预制体
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="url"></param>
    /// <returns></returns>
    public static T CreatePrefab<T>(string url) where T : MonoBehaviour
    {
        // Returns null when the asset does not load. Otherwise the added component is filled from
        // the prefab's children by ViewMapping.
        UnityEngine.Object obj = ResourceManager.load("Assets/Resources/" + url + ".prefab");
        if (obj)
        {
            GameObject pre = GameObject.Instantiate(obj) as GameObject;
            T t = pre.AddComponent<T>();
            RectTransform rect = pre.transform.GetComponent<RectTransform>();
            // Pins the instance to its parent's top-left corner with a top-left pivot, the layout
            // the views and list items here are placed with.
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
            rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
            rect.pivot = new Vector2(0, 1);
            rect.localScale = new Vector3(1, 1, 1);
            ViewMapping.mapping(t, pre);
            return t;
        }
        return null;
    }
    /// <summary>
    /// 创建原始预制体
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="url"></param>
    /// <returns></returns>
    public static T CreateSimplePrefab<T>(string url) where T : MonoBehaviour
    {
        // Unlike CreatePrefab, this leaves the instance's layout as loaded and does not run
        // ViewMapping.
        UnityEngine.Object obj = ResourceManager.load("Assets/Resources/" + url + ".prefab");
        if (obj)
        {
            GameObject pre = GameObject.Instantiate(obj) as GameObject;
            T t = pre.AddComponent<T>();
            return t;
        }
        return null;
    }
    #endregion
    #region GridLayoutGroup列表方法
    /// <summary>
    /// 设置列表滚动区域内容显示
    /// </summary>
    /// <param name="dataList">数据列表</param>
    /// <param name="nodeList">预制体物体列表</param>
    /// <param name="nodePool">预制体缓存列表</param>
    /// <param name="nodePrefab">预制体名字</param>
    /// <param name="Parent">预制体挂载点</param>
    /// <param name="LineCount">一行个数</param>
    /// <param name="nodeH">预制体高度</param>
    /// <param name="clickBack">预制体点击后返回的方法</param>
    /// <param name="Resize">是否调整规模</param>
    public static void setGridListData<T>(List<VO> dataList, List<T> nodeList, List<T> nodePool, string nodePrefab, Transform Parent, int LineCount, int nodeH, Action<VO> clickBack = null, bool Resize = true) where T : MonoBehaviour, IAudoLayoutNode
    {
        // nodeList holds the visible nodes in data order. Missing nodes come first from nodePool
        // and only then are built from nodePrefab; new or pooled nodes are reset to the parent's
        // origin at unit scale.
        for (int i = 0; i < dataList.Count; i++)
        {
            T node;
            if (nodeList.Count > i) // 预制体数量已满足基本要求
            {
                node = nodeList[i];
            }
            else
            {
                if (nodePool.Count > 0) // 重复调用则根据池里已存在的数据继续
                {
                    node = nodePool[0];
                    nodePool.RemoveAt(0);
                }
                else  // 首次制作 
                {
                    node = CreatePrefab<T>(nodePrefab);
                }
                nodeList.Add(node);
                node.transform.SetParent(Parent); // 设置父节点
                node.transform.localPosition = Vector3.zero; // 设置本地坐标
                node.transform.localScale = new Vector3(1, 1, 1); // 设置本地大小
            }
            node.SetData(dataList[i], clickBack);
        }
        // Surplus nodes are removed from the end, hidden in the cache layer and kept in nodePool
        // for the next call.
        while (nodeList.Count > dataList.Count)
        {
            UIRoot.instance.addToCache(nodeList[nodeList.Count - 1].gameObject);
            nodePool.Add(nodeList[nodeList.Count - 1]);
            nodeList.RemoveAt(nodeList.Count - 1);
        }
        // 变更滚动区域的大小
        if (Resize)
        {
            Vector2 size = Parent.GetComponent<RectTransform>().sizeDelta;
            if (nodeList.Count == 0)
            {
                size.y = 0;
            }
            else
            {
                GridLayoutGroup grid = Parent.GetComponent<GridLayoutGroup>();
                if (grid != null)
                {
                    // Rows are rounded up. For example, 7 nodes with LineCount 3 give 3 rows; with
                    // nodeH 100 and spacing.y 10 the height is 3*100 + 2*10 = 320. Without a
                    // GridLayoutGroup, the height is left unchanged.
                    int len = (int)Math.Ceiling(Convert.ToDouble(nodeList.Count) / LineCount);  // 算出总行数
                    //spacing.y 指的是行和行之间的间隔
                    size.y = len * nodeH + Math.Max(0, len - 1) * grid.spacing.y;
                }
            }
            Parent.GetComponent<RectTransform>().sizeDelta = size;
        }
    }
    #endregion
    #region 格式化数据至VO列表
    /// <summary>
    /// 格式化数据至VO列表
    /// </summary>
    /// <typeparam name="T">VO</typeparam>
    /// <param name="list">VO列表</param>
    /// <returns></returns>
    public static List<VO> FormatList<T>(List<T> list)
    {
        // The as cast yields null for items that are not VO, so the result has the same length
        // with null in their place.
        List<VO> result = new List<VO>();
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(list[i] as VO);
        }
        return result;
    }
    #endregion
    #region 设置文本
    /// <summary>
    /// 设置文本
    /// </summary>
    /// <param name="txt">文本数字</param>
    /// <param name="value">需要改变成的值</param>
    /// <param name="maxW">最大宽度</param>
    /// <param name="minW">最小宽度</param>
    public static void setText(Text txt, string value, int maxW = 200, int minW = 100)
    {
        // Width is clamped to [minW, maxW]. With the defaults, text measuring 250 pixels gets
        // width 200 and text measuring 60 gets 100. The text itself is not shortened.
        int wValue = getTextWidth(value, txt.fontSize);
        Vector2 size = txt.GetComponent<RectTransform>().sizeDelta;
        if (wValue < minW)
        {
            size.x = minW;
        }
        else if (wValue > maxW)
        {
            size.x = maxW;
        }
        else
        {
            size.x = wValue;
        }
        txt.GetComponent<RectTransform>().sizeDelta = size;
        txt.text = value;
    }
    /// <summary>
    /// 获取文本像素宽度
    /// </summary>
    /// <param name="value"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static int getTextWidth(string value, int size = 14)
    {
        // RequestCharactersInTexture makes the glyphs available so GetCharacterInfo returns their
        // metrics. The width is the sum of each character's advance at the given size, truncated
        // to int.
        Font ArialFont = Resources.Load<Font>("Font/minijianchuyuan");
        ArialFont.RequestCharactersInTexture(value, size, FontStyle.Normal);
        CharacterInfo characterInfo;
        float width = 0;
        for (int i = 0; i < value.Length; i++)
        {
            ArialFont.GetCharacterInfo(value[i], out characterInfo, size);
            width += characterInfo.advance;
        }
        return (int)width;
    }
    #endregion
    #region JSON检测
    /// <summary>
    /// json检测数据是否存在
    /// </summary>
    /// <param name="value"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool hasKey(JsonData value, string key)
    {
        // Returns false for null input and for arrays; otherwise it looks the key up in the
        // object's entries.
        if (value == null) //传进来的JSON为空
        {
            return false;
        }
        if (value.GetJsonType() == JsonType.Array) //数组类型不含键
        {
            return false;
        }
        IDictionary dictionary = (IDictionary)value; //强类型转换【不验证是否成功，直接强转】
        return dictionary.Contains(key);
    }
    #endregion
    #region 设置坐标
    /// <summary>
    /// 设置鼠标当前坐标位置
    /// </summary>
    /// <param name="target"></param>
    /// <param name="parent"></param>
    /// <param name="gapX"></param>
    /// <param name="gapY"></param>
    public static void setPosition(Transform target, Transform parent, int gapX = 10, int gapY = 10)
    {
        Vector3 pos = Input.mousePosition;
        // bi converts screen pixels to design units. For example, a design width of 1280 on a
        // 640-pixel-wide screen gives bi = 2, and both axes are doubled.
        float bi = (float)Common.W / (float)UnityEngine.Screen.width;
        pos.x = pos.x * bi;
        pos.y = pos.y * bi;
        Vector2 size = target.GetComponent<RectTransform>().sizeDelta;
        // Places the target gapX to the right of the cursor, but never further right than its own
        // width plus gapX from the right edge.
        pos.x = Math.Min(Math.Min(Common.W, UnityEngine.Screen.width) - size.x - gapX, pos.x + gapX);
        // Keeps y at least size.y above the bottom so the target, hanging down from its top-left
        // pivot, fits on screen. Subtracting the screen height then expresses the position
        // relative to the top edge.
        pos.y = (Math.Max(size.y, pos.y - gapY) - Math.Max(Common.H, UnityEngine.Screen.height * bi));
        target.position = parent.TransformPoint(pos);
    }
    #endregion
    #region 按钮状态
    /// <summary>
    /// 设置按钮功能与状态
    /// </summary>
    /// <param name="but">按钮</param>
    /// <param name="state">按钮状态</param>
    public static void ButtonEnabled(Button but, bool state)
    {
        // Returns early when the state is unchanged, so repeated calls do not reload sprites.
        if (but.GetComponent<Button>().enabled == state) //状态未变化则直接返回
        {
            return;
        }
        but.GetComponent<Button>().enabled = state;
        Image img = but.GetComponent<Image>();
        // The sprite name records which of button1 to button3 the button uses.
        string name = img.sprite.name;
        if (state)
        {
            //根据原精灵名加载对应的资源
            switch (name)
            {
                case "button1":
                    img.sprite = Assets.getSprite("Assets/Resources/Public/button1.png");
                    break;
                case "button2":
                    img.sprite = Assets.getSprite("Assets/Resources/Public/button2.png");
                    break;
                case "button3":
                    img.sprite = Assets.getSprite("Assets/Resources/Public/button3.png");
                    break;
            }
        }
        else
        {
            // Every disabled button shows button4.
            img.sprite = Assets.getSprite("Assets/Resources/Public/button4.png");
        }
        // Copying the old name onto the new sprite lets a later enable find the original button1,
        // button2 or button3 art even while button4 is shown.
        img.sprite.name = name;
        but.enabled = state;
    }
    #endregion
    #region 材质灰度
    /// <summary>
    /// 图片灰度状态
    /// </summary>
    /// <param name="img"></param>
    /// <param name="state"></param>
    public static void ImageGray(Image img, bool state)
    {
        if (state)
        {
            // true restores the default look by clearing the material; false applies the gray
            // material.
            img.material = null;
        }
        else
        {
            img.material = ResourceManager.load("Assets/Resources/Public/Shader/Gray.mat") as Material;
        }
    }
    #endregion
    #region 科技最大等级
    /// <summary>
    /// 根据科技类别查询科技最大等级
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int getScienceMaxLV(int type)
    {
        // Returns the highest LV among ScienceAPI entries of the given Type, or 0 when none match.
        int result = 0;
        List<APIBase> list = Config.instance.getApiList("039ca77ae38c6475dec5c793b3912a73");
        for (int i = 0; i < list.Count; i++)
        {
            if ((list[i] as ScienceAPI).Type == type)
            {
                result = Math.Max(result, (list[i] as ScienceAPI).LV);
            }
        }
        return result;
    }
    #endregion
    #region 读取文件至字节数组
    /// <summary>
    /// 读取文件至字节数组
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static Byte[] ReadFile(String url)
    {
        // Opens the file read-only and reads its whole length into one array. A missing file makes
        // the FileStream constructor throw.
        FileStream fs = new FileStream(url, FileMode.Open, FileAccess.Read);
        fs.Seek(0, SeekOrigin.Begin);
        Byte[] bytes = new Byte[fs.Length];
        fs.Read(bytes, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        fs = null;
        return bytes;
    }
    #endregion
    #region 分割数值
    /// <summary>
    /// 分割为被减的几项数列
    /// </summary>
    /// <param name="value"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static List<int> getSplitValue(int value, int count)
    {
        // Splits value into count parts that sum to value, each near the average with up to a 25%
        // random swing. A negative value is split by its magnitude and every part is negated.
        bool jian = false;
        if (value < 0)
        {
            jian = true;
            value = -value;
        }
        // A count of 0 gives an empty list, and a value of 0 gives count zeros.
        if (count == 0)
        {
            return new List<int>();
        }
        else if (value == 0)
        {
            List<int> list0 = new List<int>();
            for (int i = 0; i < count; i++)
            {
                list0.Add(0);
            }
            return list0;
        }
        else
        {
            int avg = value / count;//均数
            List<int> list = new List<int>();
            while (list.Count != count)
            {
                // For example, value 100 and count 4 give avg 25 and up 6. Each of the first three
                // parts is 25 plus a swing of about ±6, capped at what remains.
                int up = (int)(avg * 0.25f);
                //Random就类似于掷骰子，掷一次出一个结果
                int puls = avg + RandomHelper.GetRandomInt(-up, up);//波动
                puls = Math.Min(value, puls);
                // The last part takes the whole remainder, so the parts add up to the original
                // value.
                if (list.Count + 1 == count)
                {
                    puls = value;
                }
                value -= puls;
                if (jian)
                {
                    list.Add(-puls);
                }
                else
                {
                    list.Add(puls);
                }
            }
            return list;
        }
    }
    #endregion
}
