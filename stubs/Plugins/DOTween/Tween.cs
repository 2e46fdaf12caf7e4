// Stands in for DOTween (Demigiant): tweens, tweeners and sequences advanced on the player loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool active { get; internal set; } = true;
        public float fullPosition { get { return completedLoops * duration + position; } set { this.Goto(value, isPlaying); } }

        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float delay, duration, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal bool isRelative, autoKill = true, isIndependentUpdate, isPlaying = true, isComplete, isSequenced;
        internal bool startupDone, playedOnce, delayComplete = true;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal float FullDuration { get { return duration * (loops < 0 ? 1 : loops) + delay; } }

        internal virtual void Startup() { }

        internal abstract void Apply(int prevLoops, float prevPosition, UpdateMode mode);

        internal void Advance(float dt)
        {
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            float to = position;
            int toLoops = completedLoops;
            if (duration <= 0)
            {
                to = 0;
                toLoops = loops == -1 ? completedLoops + 1 : loops;
            }
            else
            {
                bool wasEnd = to >= duration;
                to += dt;
                while (to >= duration && (loops == -1 || toLoops < loops)) { to -= duration; toLoops++; }
                if (wasEnd) toLoops--;
                if (loops != -1 && toLoops >= loops) to = duration;
            }
            if (DoGoto(to, toLoops, UpdateMode.Update)) this.Kill();
        }

        internal void GotoFull(float to, UpdateMode mode)
        {
            delayComplete = true;
            elapsedDelay = delay;
            int toLoops = duration <= 0 ? 1 : (int)Math.Floor(to / duration);
            float pos = duration <= 0 ? 0 : to % duration;
            if (loops != -1 && toLoops >= loops) { toLoops = loops; pos = duration; }
            else if (pos >= duration) pos = 0;
            DoGoto(pos, toLoops, mode);
        }

        internal bool DoGoto(float to, int toLoops, UpdateMode mode)
        {
            if (!startupDone) { startupDone = true; Startup(); }
            if (!playedOnce && mode == UpdateMode.Update) { playedOnce = true; onStart?.Invoke(); }
            int prevLoops = completedLoops;
            float prevPosition = position;
            bool wasComplete = isComplete;
            completedLoops = toLoops;
            if (loops != -1) isComplete = completedLoops >= loops;
            position = to > duration ? duration : to <= 0 ? (completedLoops > 0 || isComplete ? duration : 0) : to;
            if (isPlaying) isPlaying = !isComplete;
            Apply(prevLoops, prevPosition, mode);
            if (!active) return false;
            if (mode != UpdateMode.IgnoreOnUpdate) onUpdate?.Invoke();
            if (isComplete && !wasComplete && mode != UpdateMode.IgnoreOnComplete) onComplete?.Invoke();
            return autoKill && isComplete;
        }

        internal bool Inverse(int loop, float pos)
        {
            return loopType == LoopType.Yoyo && (pos < duration ? loop % 2 != 0 : loop % 2 == 0);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        internal float lastInsert;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t, TweenCallback callback)
        {
            lastInsert = at;
            if (t != null)
            {
                t.isSequenced = true;
                at += t.delay;
                t.delay = 0;
                duration = Math.Max(duration, at + t.FullDuration);
            }
            else duration = Math.Max(duration, at);
            items.Add((at, t, callback));
        }

        internal void KillChildren()
        {
            foreach (var i in items) if (i.tween != null) { i.tween.active = false; (i.tween as Sequence)?.KillChildren(); }
        }

        /// <summary>
        /// Eff maps the sequence position straight onto child time, so a sequence's own ease never
        /// takes effect here, unlike DOTween, which eases the whole sequence timeline.
        /// </summary>
        float Eff(int loop, float pos) { return Inverse(loop, pos) ? duration - pos : pos; }

        internal override void Apply(int prevLoops, float prevPosition, UpdateMode mode)
        {
            if (completedLoops <= prevLoops)
            {
                Render(Eff(prevLoops, prevPosition), Eff(completedLoops, position), mode);
                return;
            }
            Render(Eff(prevLoops, prevPosition), Eff(prevLoops + 1, duration), mode);
            for (int l = Math.Max(prevLoops + 1, completedLoops - 1); l <= completedLoops && active; l++)
            {
                bool last = l == completedLoops;
                if (last && loops != -1 && l >= loops) break;
                Render(Eff(l, duration), Eff(l, 0), UpdateMode.IgnoreOnComplete);
                Render(Eff(l, 0), Eff(l, last ? position : duration), mode);
            }
        }

        void Render(float from, float to, UpdateMode mode)
        {
            bool forward = to >= from;
            for (int n = 0; n < items.Count && active; n++)
            {
                var i = items[forward ? n : items.Count - 1 - n];
                if (i.tween == null)
                {
                    if (mode == UpdateMode.Update && forward && (i.at > from || (i.at == 0 && from == 0)) && i.at <= to) i.callback?.Invoke();
                    continue;
                }
                float end = i.at + i.tween.FullDuration;
                if (forward ? i.at > to || (end <= from && (i.tween.isComplete || i.tween.loops == -1)) : i.at > from || end < to) continue;
                i.tween.GotoFull(to >= end ? i.tween.FullDuration : Math.Max(0, to - i.at), mode);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public sealed class TweenerCore<T> : Tweener
    {
        public T startValue, endValue;
        public DOGetter<T> getter;
        public DOSetter<T> setter;
        public VectorOptions plugOptions;
        internal Func<T, T, float, T> lerp;
        internal Func<T, T, T> add;

        internal override void Startup()
        {
            if (getter != null) startValue = getter();
            if (isRelative) endValue = add(startValue, endValue);
        }

        internal override void Apply(int prevLoops, float prevPosition, UpdateMode mode)
        {
            float p = Inverse(completedLoops, position) ? duration - position : position;
            float e = DOTween.Evaluate(ease, duration <= 0 ? 1 : p / duration);
            if (loopType == LoopType.Incremental) e += isComplete ? completedLoops - 1 : completedLoops;
            // plugOptions is never read, so axis constraint and snapping have no effect here,
            // unlike DOTween's vector plugins, which honour both.
            setter(lerp(startValue, endValue, e));
        }
    }
}

namespace DG.Tweening.Core.Enums
{
    public enum UpdateMode { Update, Goto, IgnoreOnUpdate, IgnoreOnComplete }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }
}
