// Stand-in of the DOTween plug-in (Demigiant): Tween, the tweener of one value and the sequence of
// tweens, with delay, loops, ease, speed-based duration, callbacks, restart and kill.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// What tweeners and sequences share: timing, loops, ease, callbacks and the state of the run.
    /// Its time is the delay, then loops of one duration each.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal bool isSpeedBased;
        internal bool autoKill = true;
        internal Action onStart;
        internal Action onComplete;

        internal bool isSequenced;
        internal bool killed;
        internal bool started;
        internal bool complete;
        internal float elapsedDelay;

        /// <summary>
        /// Time played after the delay, from 0 to duration * loops.
        /// </summary>
        internal float position;

        internal Tween(float duration, Ease ease)
        {
            this.duration = duration;
            this.ease = ease;
        }

        /// <summary>
        /// Delay plus all loops; infinite for infinite loops.
        /// </summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>
        /// True when the tween's target is an engine object that was destroyed.
        /// </summary>
        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        /// <summary>
        /// Advances a root tween by dt seconds: the delay first, then startup, the value and, at
        /// the end, OnComplete and the auto-kill.
        /// </summary>
        internal void Update(float dt)
        {
            if (killed)
            {
                return;
            }
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (complete)
            {
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!started && (!Guard(Startup) || killed))
            {
                return;
            }
            float next = position + dt;
            if (loops < 0 && duration > 0f && next >= 2f * duration)
            {
                // Infinite loops: drop whole back-and-forth pairs so the time stays small.
                float pairs = Mathf.Floor(position / (2f * duration)) * 2f * duration;
                position -= pairs;
                next -= pairs;
            }
            bool done = next >= FullDuration;
            if (done)
            {
                next = FullDuration;
            }
            if (!Guard(() => Goto(next)))
            {
                return;
            }
            if (done)
            {
                Finish();
            }
        }

        /// <summary>
        /// Marks the end: OnComplete, then the kill unless SetAutoKill(false) or the callback
        /// restarted the tween.
        /// </summary>
        void Finish()
        {
            complete = true;
            Call(onComplete);
            if (complete && autoKill)
            {
                killed = true;
            }
        }

        /// <summary>
        /// The first time the tween plays (after its delay): reads the start values, then OnStart.
        /// </summary>
        internal void Startup()
        {
            started = true;
            OnStartup();
            Call(onStart);
        }

        protected abstract void OnStartup();

        /// <summary>
        /// Writes the state at the eased fraction of one loop.
        /// </summary>
        protected abstract void Apply(float eased);

        /// <summary>
        /// Called when a new loop begins (loop index from 1).
        /// </summary>
        protected virtual void BeginLoop(int loop)
        {
        }

        /// <summary>
        /// Puts the tween at the given time after its delay, finishing each loop passed over.
        /// </summary>
        internal void Goto(float pos)
        {
            int from = LoopAt(position);
            int to = LoopAt(pos);
            for (int l = from; l < to; l++)
            {
                ApplyLoop(l, 1f);
                BeginLoop(l + 1);
            }
            position = pos;
            float t = duration > 0f ? Mathf.Clamp01((pos - to * duration) / duration) : 1f;
            ApplyLoop(to, t);
        }

        int LoopAt(float pos)
        {
            int last = loops > 0 ? loops - 1 : int.MaxValue;
            if (duration <= 0f)
            {
                return loops > 0 ? last : 0;
            }
            if (float.IsInfinity(duration))
            {
                return 0;
            }
            double l = Math.Floor(pos / duration);
            return l >= last ? last : (int)l;
        }

        /// <summary>
        /// Eases the fraction t of the given loop; Yoyo plays the odd loops backwards.
        /// </summary>
        void ApplyLoop(int loop, float t)
        {
            bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
            Apply(EaseCurves.Evaluate(ease, back ? 1f - t : t));
        }

        /// <summary>
        /// Back to the start: the start values again, the delay again if includeDelay, playing.
        /// </summary>
        internal void Restart(bool includeDelay)
        {
            if (killed)
            {
                return;
            }
            Guard(Rewind);
            complete = false;
            elapsedDelay = includeDelay ? 0f : delay;
        }

        /// <summary>
        /// Puts the tween back at its start without callbacks.
        /// </summary>
        internal virtual void Rewind()
        {
            position = 0f;
            if (started)
            {
                ApplyLoop(0, 0f);
            }
        }

        /// <summary>
        /// Stops the tween for good; with complete it first jumps to its end and calls OnComplete.
        /// </summary>
        internal virtual void Kill(bool completeFirst)
        {
            if (killed)
            {
                return;
            }
            if (completeFirst && !complete)
            {
                if (!started && !Guard(Startup))
                {
                    return;
                }
                if (!Guard(() => Goto(loops < 0 ? duration : FullDuration)))
                {
                    return;
                }
                complete = true;
                Call(onComplete);
            }
            killed = true;
        }

        /// <summary>
        /// Runs a step that reads or writes the tweened values; if it throws, the error is logged
        /// and the tween killed, as a missing target stops a tween.
        /// </summary>
        internal bool Guard(Action step)
        {
            try
            {
                step();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                killed = true;
                return false;
            }
        }

        /// <summary>
        /// Calls a callback; an error in it is logged and does not stop the other tweens.
        /// </summary>
        internal static void Call(Action callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Tweens one value from its start (read when the tween starts) to an end value.
    /// </summary>
    public sealed class Tweener : Tween
    {
        readonly TweenPlugin plugin;

        internal Tweener(object target, TweenPlugin plugin, float duration) : base(duration, DOTween.DefaultEase)
        {
            this.target = target;
            this.plugin = plugin;
        }

        protected override void OnStartup()
        {
            plugin.Startup();
            if (isSpeedBased && !isSequenced)
            {
                // The duration given was a speed: units (or degrees) per second.
                float speed = duration;
                float distance = plugin.Distance;
                duration = distance <= 0f ? 0f : speed > 0f ? distance / speed : float.PositiveInfinity;
            }
        }

        protected override void Apply(float eased)
        {
            plugin.Apply(eased);
        }
    }

    /// <summary>
    /// A timeline of tweens, intervals and callbacks that plays as one tween.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public Action callback;
        }

        readonly List<Item> items = new List<Item>();

        /// <summary>
        /// The timeline position last applied; -1 before the start, so callbacks at 0 fire.
        /// </summary>
        float lastPos = -1f;

        internal Sequence() : base(0f, Ease.Linear)
        {
        }

        internal void Add(float at, Tween t)
        {
            TweenManager.Remove(t);
            t.isSequenced = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add(new Item { at = at, tween = t });
            duration = Mathf.Max(duration, at + t.delay + t.FullDuration);
        }

        internal void AddCallback(float at, Action callback)
        {
            items.Add(new Item { at = at, callback = callback });
            duration = Mathf.Max(duration, at);
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        protected override void OnStartup()
        {
        }

        protected override void BeginLoop(int loop)
        {
            if (loopType == LoopType.Restart)
            {
                lastPos = -1f;
            }
        }

        /// <summary>
        /// Places every nested tween at the timeline position and fires the callbacks crossed
        /// since the last position.
        /// </summary>
        protected override void Apply(float eased)
        {
            float p = eased * duration;
            float prev = lastPos;
            lastPos = p;
            foreach (var item in items.ToArray())
            {
                if (killed)
                {
                    return;
                }
                if (item.callback != null)
                {
                    bool crossed = p >= prev ? item.at > prev && item.at <= p : item.at >= p && item.at < prev;
                    if (crossed)
                    {
                        Call(item.callback);
                    }
                    continue;
                }
                Tween t = item.tween;
                if (t.killed)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.killed = true;
                    continue;
                }
                float local = p - item.at - t.delay;
                if (!t.started)
                {
                    if (local < 0f || !t.Guard(t.Startup))
                    {
                        continue;
                    }
                }
                float full = t.FullDuration;
                float clamped = Mathf.Clamp(local, 0f, full);
                if (!t.Guard(() => t.Goto(clamped)))
                {
                    continue;
                }
                if (clamped >= full)
                {
                    if (!t.complete)
                    {
                        t.complete = true;
                        Call(t.onComplete);
                    }
                }
                else
                {
                    t.complete = false;
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                if (t != null && !t.killed)
                {
                    t.Guard(t.Rewind);
                    t.complete = false;
                }
            }
            position = 0f;
            lastPos = -1f;
        }

        internal override void Kill(bool completeFirst)
        {
            base.Kill(completeFirst);
            foreach (var item in items)
            {
                if (item.tween != null)
                {
                    item.tween.killed = true;
                }
            }
        }
    }
}
