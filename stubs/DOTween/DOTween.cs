// Stand-in for DOTween (DG.Tweening): each tween really moves its value over engine time, honours delay, loops
// and kill, and calls its completion callbacks. Nothing else of the library is here.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, T1, float, T1> lerp;
        T1 startValue;
        public T2 endValue;
        bool begun;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T1, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Apply(float position)
        {
            if (!begun) { startValue = getter(); begun = true; }
            setter(lerp(startValue, (T1)(object)endValue, position));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct FloatOptions { }
    public struct NoOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal float duration, elapsed, delay;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true, killed, complete;
        public float timeScale = 1;
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        public TweenCallback onKill;
        public object target;

        internal abstract void Apply(float position);

        internal void Advance(float dt)
        {
            if (!playing || killed || complete) return;
            dt *= timeScale;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
            }
            elapsed += dt;
            while (true)
            {
                float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
                // Only Yoyo is handled per loop here, so Incremental replays like Restart; DOTween
                // itself adds the start-to-end change on each Incremental loop.
                bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
                Apply(Eased(backwards ? 1 - t : t));
                onUpdate?.Invoke();
                if (t < 1) return;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) break;
                elapsed -= Math.Max(duration, 1e-6f);
                if (elapsed < 1e-6f) return;
            }
            complete = true;
            onComplete?.Invoke();
            Kill();
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !this.complete) { this.complete = true; Apply(1); onComplete?.Invoke(); }
            killed = true;
            onKill?.Invoke();
        }
        public void Pause() { playing = false; }
        public void Play() { playing = true; }
        /// <summary>
        /// Leaves delay at whatever remains, so a delay already used up is not replayed, unlike
        /// DOTween's Restart, which includes the delay by default.
        /// </summary>
        public void Restart() { elapsed = 0; completedLoops = 0; complete = false; playing = true; Apply(0); }
        public bool IsActive() { return !killed; }
        public bool IsPlaying() { return playing && !killed && !complete; }
        public bool IsComplete() { return complete; }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Ticked += Update;
            Engine.Resetting += () => tweens.Clear();
        }

        /// <summary>
        /// Does nothing and ignores every argument, unlike DOTween.Init, which applies the
        /// recycling, safe-mode and log settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly) { }

        static void Update(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    // safe mode: a tween whose target is gone is killed
                    Debug.LogWarning("DOTween: " + e.Message);
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        static T Add<T>(T tween) where T : Tween { tweens.Add(tween); return tween; }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2.Lerp));
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.Lerp));
        }
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Mathf.Lerp));
        }
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, Color.Lerp));
        }
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, default(Color), duration,
                (a, b, t) => new Color(a.r, a.g, a.b, a.a + (endValue - a.a) * t)));
        }
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToList())
                if (Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }
        public static int KillAll(bool complete = false)
        {
            int n = tweens.Count;
            foreach (var t in tweens.ToList()) t.Kill(complete);
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.SetLoops(loops); t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration).SetTarget(target);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
        }
        /// <summary>
        /// snapping is ignored here and in DOMove and DOAnchorPos; DOTween rounds the values to
        /// whole numbers when it is true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
        }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration).SetTarget(target);
        }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
