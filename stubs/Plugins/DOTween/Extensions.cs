// Stands in for DOTween (Demigiant): tween control, settings and the Transform/Component shortcuts.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        static bool Controllable(Tween t) { return t != null && t.active && !t.isSequenced; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Controllable(t)) return;
            if (complete) { t.Complete(); if (!t.active) return; }
            t.active = false;
            t.isPlaying = false;
            (t as Sequence)?.KillChildren();
            t.onKill?.Invoke();
        }

        public static void Complete(this Tween t) { t.Complete(false); }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (!Controllable(t) || t.loops == -1 || t.isComplete) return;
            t.delayComplete = true;
            t.DoGoto(t.duration, t.loops, withCallbacks ? UpdateMode.Update : UpdateMode.Goto);
            t.isPlaying = false;
            if (t.autoKill) t.Kill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t)) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t) && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (!Controllable(t)) return;
            t.isPlaying = andPlay;
            t.GotoFull(Math.Max(0, to), UpdateMode.Goto);
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }

        public static bool IsPlaying(this Tween t) { return t.active && t.isPlaying; }

        public static bool IsComplete(this Tween t) { return t.active && t.isComplete; }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return !includeLoops ? t.duration : t.loops == -1 ? float.PositiveInfinity : t.duration * t.loops;
        }

        public static Coroutine WaitForCompletion(this Tween t)
        {
            return DOTween.runner.StartCoroutine(DOTween.runner.WaitForCompletion(t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            t.delayComplete = delay <= 0;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }

        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastInsert, t, null); return s; }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.lastInsert = s.duration; s.duration += interval; return s; }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<T> On<T>(TweenerCore<T> t, object target) { t.target = target; return t; }

        static TweenerCore<Vector3> Snap(TweenerCore<Vector3> t, bool snapping, AxisConstraint axis = AxisConstraint.None)
        {
            t.plugOptions.snapping = snapping;
            t.plugOptions.axisConstraint = axis;
            return t;
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(Snap(DOTween.To(() => target.position, x => target.position = x, endValue, duration), snapping), target);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(Snap(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), snapping), target);
        }

        public static TweenerCore<Vector3> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(Snap(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0, 0), duration), snapping, AxisConstraint.X), target);
        }

        public static TweenerCore<Vector3> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(Snap(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(0, endValue, 0), duration), snapping, AxisConstraint.Y), target);
        }

        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Vector3> t = null;
            t = DOTween.To(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), endValue, duration);
            // WorldAxisAdd and LocalAxisAdd tween to endValue as absolute local Euler angles here,
            // while DOTween adds the value to the current rotation.
            if (mode == RotateMode.Fast)
                t.getter = () =>
                {
                    Vector3 s = target.localEulerAngles, e = t.endValue;
                    t.endValue = new Vector3(s.x + Delta(s.x, e.x), s.y + Delta(s.y, e.y), s.z + Delta(s.z, e.z));
                    return s;
                };
            return On(t, target);
        }

        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
            return d;
        }

        public static TweenerCore<float> DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = Vector3.zero;
            var rnd = new System.Random();
            Vector3 dir = Vector3.zero;
            int segment = -1;
            var t = DOTween.To(() => { origin = target.localPosition; return 0f; }, p =>
            {
                int seg = (int)(p * Math.Max(1, vibrato * duration));
                if (p >= 1) { target.localPosition = origin; return; }
                if (seg != segment)
                {
                    segment = seg;
                    double a = (rnd.NextDouble() * 2 - 1) * randomness * Math.PI / 180 + (seg % 2) * Math.PI;
                    dir = new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0);
                }
                var v = origin + dir * strength * (fadeOut ? 1 - p : 1);
                target.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
            }, 1f, duration);
            return On(t.SetEase(Ease.Linear), target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
