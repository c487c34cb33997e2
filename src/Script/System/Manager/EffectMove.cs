/*
 * Moves a UI effect object from from to to with a DOTween float tween of progress from 0 to 1,
 * then calls arrive and destroys the object. Subclasses override getPoint to bend the path or
 * change its speed.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 特效中的飞行物：从起点飞到终点，到达后回调并销毁
/// </summary>
public class EffectMove : MonoBehaviour
{
    public Vector2 from;
    public Vector2 to;
    public Action arrive;
    /// <summary>
    /// The value the tween reads and writes; getPoint receives it as t.
    /// </summary>
    private float progress;

    //延迟delay秒后出发，飞行time秒
    public void move(float delay, float time)
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition = from;
        // With a delay the object stays hidden at from until the first tween update turns it on.
        gameObject.SetActive(delay <= 0);
        DOTween.To(() => progress, v =>
        {
            progress = v;
            gameObject.SetActive(true);
            rect.anchoredPosition = getPoint(v);
        }, 1f, time).SetDelay(delay).onComplete = moveEnd;
    }

    //进度t(0~1)时的位置
    protected virtual Vector2 getPoint(float t)
    {
        return Vector2.Lerp(from, to, t);
    }

    private void moveEnd()
    {
        if (arrive != null)
        {
            arrive();
        }
        // arrive is cleared after the call, before the object is destroyed.
        arrive = null;
        Destroy(gameObject);
    }
}

/// <summary>
/// 弧线飞行
/// </summary>
public class MoveType1 : EffectMove
{
    protected override Vector2 getPoint(float t)
    {
        Vector2 p = Vector2.Lerp(from, to, t);
        // 240·t·(1−t) is largest at t = 0.5, where it is 240 × 0.25 = 60, and it is 0 at both
        // ends.
        p.y += 240 * t * (1 - t);//弧高60
        return p;
    }
}

/// <summary>
/// 直线飞行，先快后慢
/// </summary>
public class MoveType2 : EffectMove
{
    protected override Vector2 getPoint(float t)
    {
        // The eased progress is 1−(1−t)², so at t = 0.5 the object is already 75% of the way.
        return Vector2.Lerp(from, to, 1 - (1 - t) * (1 - t));
    }
}
