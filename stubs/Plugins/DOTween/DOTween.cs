// Stand-in of the DOTween plug-in (Demigiant): the DOTween entry class, the enums that src/ names,
// the ease curves and the manager that advances every running tween once a frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Ease curves. Linear is what src/ sets; OutQuad is the curve of tweens that set none.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    /// <summary>
    /// How a looping tween starts each new loop: from the start again, or back and forth.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// How DORotate turns: Fast takes the shortest way to the end rotation.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    /// <summary>
    /// The entry point: creates tweens and sequences and kills them by target.
    /// </summary>
    public static class DOTween
    {
        /// <summary>
        /// The ease of a tweener that does not set one.
        /// </summary>
        internal const Ease DefaultEase = Ease.OutQuad;

        /// <summary>
        /// Starts the tween engine (it also starts by itself with the first tween).
        /// </summary>
        public static void Init()
        {
            TweenManager.EnsureStarted();
        }

        /// <summary>
        /// Tweens a float from what the getter reads now to the end value, writing it through the
        /// setter every frame.
        /// </summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Create(null, TweenPlugins.Float(getter, setter, endValue), duration);
        }

        /// <summary>
        /// An empty sequence to which tweens, intervals and callbacks are appended or inserted.
        /// </summary>
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>
        /// Kills every running tween whose target is the given object; with complete, each first
        /// jumps to its end and calls OnComplete. Returns how many were killed.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var t in TweenManager.Running())
            {
                if (t.target != null && ReferenceEquals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static Tweener Create(object target, TweenPlugin plugin, float duration)
        {
            var t = new Tweener(target, plugin, duration);
            TweenManager.Add(t);
            return t;
        }
    }

    /// <summary>
    /// The ease curves as functions of the elapsed fraction (0..1).
    /// </summary>
    internal static class EaseCurves
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return t * (2f - t);
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Holds the root tweens (those not inside a sequence) and advances them once a frame, after
    /// LateUpdate: on Time.deltaTime, or Time.unscaledDeltaTime for SetUpdate(true).
    /// </summary>
    internal static class TweenManager
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        /// <summary>
        /// Hooks the manager into the frame loop and the engine reset, once.
        /// </summary>
        public static void EnsureStarted()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            Engine.FrameHooks += Update;
            Engine.ResetHooks += Reset;
        }

        public static void Add(Tween t)
        {
            EnsureStarted();
            running.Add(t);
        }

        public static void Remove(Tween t)
        {
            running.Remove(t);
        }

        /// <summary>
        /// A copy of the live root tweens, safe to change the list while it is walked.
        /// </summary>
        public static Tween[] Running()
        {
            return running.FindAll(t => !t.killed).ToArray();
        }

        /// <summary>
        /// Kills and forgets every tween (engine reset between tests).
        /// </summary>
        static void Reset()
        {
            foreach (var t in running)
            {
                t.killed = true;
            }
            running.Clear();
        }

        static void Update()
        {
            if (running.Count == 0)
            {
                return;
            }
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (var t in running.ToArray())
            {
                if (!t.killed)
                {
                    t.Update(t.isIndependentUpdate ? unscaled : scaled);
                }
            }
            running.RemoveAll(t => t.killed);
        }
    }
}
