/*
 * Spawns moving icons under the effect layer or a given parent: bursts of coins whose split values
 * are reported as each coin lands, and reward icons flying to a fixed point. Both paths go through
 * createNode, which parents and rescales the prefab, then set from and to on the EffectMove and
 * call move with a delay and a duration in seconds. One lazily created instance serves all
 * callers. The layer lookup returns null while View_Effect is not open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

/// <summary>
/// 特效管理：飞金币、获得物品的图标
/// </summary>
public class EffectManager
{
    private static EffectManager _instance;

    public static EffectManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new EffectManager();
        }
        return _instance;
    }

    //特效层，未打开时为空
    private Transform layer
    {
        get
        {
            View_Effect view = FrameCore.instance.View.getView<View_Effect>();
            return view == null ? null : view.transform;
        }
    }

    /// <summary>
    /// 飞金币：value分成若干枚从起点飞到终点，每枚到达时回调它的数目，合计为value
    /// </summary>
    /// <param name="value">总数</param>
    /// <param name="count">最多枚数</param>
    /// <param name="minValue">每枚最少代表的数目</param>
    /// <param name="x1">起点x</param>
    /// <param name="y1">起点y</param>
    /// <param name="x2">终点x</param>
    /// <param name="y2">终点y</param>
    /// <param name="movetime">每枚飞行的毫秒数</param>
    /// <param name="gaptime">全部出发用的毫秒数</param>
    /// <param name="random1">起点随机散开</param>
    /// <param name="random2">终点随机散开</param>
    /// <param name="onArrive">每枚到达的回调</param>
    /// <param name="parent">父节点，空时放在特效层</param>
    /// <param name="prefab">金币预制体</param>
    public void CreateEffect<T>(int value, int count, int minValue, double x1, double y1, double x2, double y2, int movetime, int gaptime, bool random1, bool random2, Action<int> onArrive, Transform parent, string prefab) where T : EffectMove
    {
        if (value == 0)
        {
            return;
        }
        // The coin count is |value| / minValue, clamped to the range 1 to count. For example,
        // value 250, minValue 100 and count 10 give 2 coins. Math.Max(1, minValue) keeps a zero or
        // negative minValue from dividing by zero.
        int coinCount = Math.Max(1, Math.Min(count, Math.Abs(value) / Math.Max(1, minValue)));
        // values is indexed from 0 to coinCount-1, so the split must return at least coinCount
        // entries.
        List<int> values = Unit.getSplitValue(value, coinCount);
        for (int i = 0; i < coinCount; i++)
        {
            // Copied into a per-iteration local so that each arrival callback reports its own
            // coin's share.
            int v = values[i];
            T node = createNode<T>(prefab, parent);
            node.from = getPoint(x1, y1, random1);
            node.to = getPoint(x2, y2, random2);
            node.arrive = () =>
            {
                if (onArrive != null) onArrive(v);
            };
            // Spreads the departures over gaptime. With gaptime 1000 and 4 coins, coin i leaves at
            // i*0.25 s. The integer division happens before the conversion to seconds, so each
            // delay is truncated to whole milliseconds.
            node.move(i * gaptime / coinCount / 1000f, movetime / 1000f);
        }
    }

    /// <summary>
    /// 获得物品：图标从position飞向仓库（1）或顶部菜单（3）
    /// </summary>
    public void RewardItemEffect(string url, Vector3 position, int type)
    {
        MoveType2 node = createNode<MoveType2>("UIRes/Effect/RewardItem", null);
        node.GetComponent<Image>().sprite = Assets.getSprite(url);
        node.transform.position = position;
        // The world position is set first, so anchoredPosition yields the start point in the same
        // coordinates as the targets.
        node.from = node.GetComponent<RectTransform>().anchoredPosition;
        // Type 3 flies to (300,-9); every other type, not only 1, flies to (180,-610).
        node.to = type == 3 ? new Vector2(300, -9) : new Vector2(180, -610);
        node.move(0, 0.8f);
    }

    private T createNode<T>(string prefab, Transform parent) where T : EffectMove
    {
        T node = Unit.CreateSimplePrefab<T>(prefab);
        // When parent is null and the effect view is closed, layer is null and the node ends up at
        // the scene root.
        node.transform.SetParent(parent != null ? parent : layer);
        node.transform.localScale = new Vector3(1, 1, 1);
        return node;
    }

    private Vector2 getPoint(double x, double y, bool random)
    {
        Vector2 p = new Vector2((float)x, (float)y);
        if (random)
        {
            // Scatters each axis by a random offset between -20 and 20, so the coins do not stack
            // exactly.
            p.x += RandomHelper.GetRandomInt(-20, 20);
            p.y += RandomHelper.GetRandomInt(-20, 20);
        }
        return p;
    }
}
