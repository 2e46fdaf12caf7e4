// Stands in for DOTween (Demigiant): the DOTween entry points, enums and easing curves.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    public static class DOTween
    {
        public static float timeScale = 1f;
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent _runner;

        internal static DOTweenComponent runner
        {
            get
            {
                if (_runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _runner = go.AddComponent<DOTweenComponent>();
                }
                return _runner;
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            _ = runner;
            tweens.Add(t);
            return t;
        }

        static TweenerCore<T> Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            return Add(new TweenerCore<T> { getter = getter, setter = setter, endValue = endValue, duration = duration, lerp = lerp, add = add });
        }

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b);
        }

        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3> tw = null;
            tw = Make(getter, setter, endValue, duration, (a, b, t) =>
            {
                var v = a + (b - a) * t;
                var o = tw.plugOptions;
                if (o.axisConstraint != AxisConstraint.None)
                {
                    var cur = tw.getter();
                    if (o.axisConstraint == AxisConstraint.X) cur.x = v.x;
                    else if (o.axisConstraint == AxisConstraint.Y) cur.y = v.y;
                    else cur.z = v.z;
                    v = cur;
                }
                if (o.snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                return v;
            }, (a, b) => a + b);
            return tw;
        }

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static TweenerCore<float> To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = To(null, setter, endValue, duration);
            t.startValue = startValue;
            return t;
        }

        public static TweenerCore<float> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>
        /// Matches only tweens whose target equals the argument, while DOTween also matches tweens
        /// by id.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && !t.isSequenced && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced || !t.isPlaying) continue;
                try
                {
                    if (t.target is UnityEngine.Object o && o == null) t.Kill();
                    else t.Advance((t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * t.timeScale * timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween or its callback threw and the tween was killed: " + e);
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f, pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Unset: case Ease.OutQuad: return -t * (t - 2);
                case Ease.InSine: return 1 - (float)Math.Cos(t * pi / 2);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(pi * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return InOutPow(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case Ease.InOutCubic: return InOutPow(t, 3);
                case Ease.InQuart: return (float)Math.Pow(t, 4);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InOutQuart: return InOutPow(t, 4);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.InOutQuint: return InOutPow(t, 5);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
                case Ease.InElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * Math.PI / 3));
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3)) + 1;
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    double k = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
                    return t < 0.5f ? (float)(-Math.Pow(2, 20 * t - 10) * k / 2) : (float)(Math.Pow(2, -20 * t + 10) * k / 2 + 1);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return 1 + (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s);
                case Ease.InOutBack:
                    return t < 0.5f ? (2 * t) * (2 * t) * ((s2 + 1) * 2 * t - s2) / 2 : ((2 * t - 2) * (2 * t - 2) * ((s2 + 1) * (2 * t - 2) + s2) + 2) / 2;
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                case Ease.INTERNAL_Zero: return 1;
                // The Flash eases land here and run linear, while DOTween shapes them with
                // flashes.
                default: return t;
            }
        }

        static float InOutPow(float t, int n)
        {
            return t < 0.5f ? (float)(Math.Pow(2, n - 1) * Math.Pow(t, n)) : 1 - (float)Math.Pow(-2 * t + 2, n) / 2;
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(); }

        internal IEnumerator WaitForCompletion(Tween t)
        {
            while (t.active && !t.isComplete) yield return null;
        }
    }
}
