// Stand-in of the DOTween plug-in (Demigiant): the extension methods that control a tween
// (TweenExtensions), set it up in a chain (TweenSettingsExtensions) and build sequences.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Control of a created tween.
    /// </summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween for good; with complete it first jumps to its end and calls OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }

        /// <summary>
        /// Rewinds the tween to its start values and plays it again, with its delay if
        /// includeDelay. A killed tween stays killed.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t != null)
            {
                t.Restart(includeDelay);
            }
        }
    }

    /// <summary>
    /// Settings chained on a new tween; each returns the tween itself.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// Plays the tween the given number of times (-1: for ever), restarting or going back and
        /// forth (Yoyo). The delay comes only before the first loop.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>
        /// Waits the given seconds before the tween starts (and reads its start values).
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Mathf.Max(0f, delay);
            t.elapsedDelay = 0f;
            return t;
        }

        /// <summary>
        /// With true the tween runs on unscaled time, so it plays while Time.timeScale is 0.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// Reads the duration as a speed (units, or degrees for rotations, per second); the real
        /// duration is worked out when the tween starts. No effect on tweens inside a sequence.
        /// </summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.isSpeedBased = isSpeedBased;
            return t;
        }

        /// <summary>
        /// Whether the tween is killed when it completes (the default); with false it stays at its
        /// end and can be restarted.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>
        /// Called once, when the tween first starts playing (after its delay).
        /// </summary>
        public static T OnStart<T>(this T t, Action action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        /// <summary>
        /// Called when the tween reaches its end (not for infinite loops, not when killed without
        /// complete).
        /// </summary>
        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Adds the tween at the end of the sequence.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (CanAdd(s, t))
            {
                s.Add(s.duration, t);
            }
            return s;
        }

        /// <summary>
        /// Adds the tween at the given time of the sequence, beside what plays there.
        /// </summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (CanAdd(s, t))
            {
                s.Add(Mathf.Max(0f, atPosition), t);
            }
            return s;
        }

        /// <summary>
        /// Adds a pause of the given seconds at the end of the sequence.
        /// </summary>
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (CanAdd(s, null))
            {
                s.AddInterval(Mathf.Max(0f, interval));
            }
            return s;
        }

        /// <summary>
        /// Adds a callback at the end of the sequence, called when the sequence reaches it.
        /// </summary>
        public static Sequence AppendCallback(this Sequence s, Action callback)
        {
            if (CanAdd(s, null) && callback != null)
            {
                s.AddCallback(s.duration, callback);
            }
            return s;
        }

        /// <summary>
        /// A sequence takes what is added before it starts; a tween joins one sequence, before it
        /// has started on its own.
        /// </summary>
        static bool CanAdd(Sequence s, Tween t)
        {
            if (s.killed || s.started)
            {
                Debug.LogWarning("DOTween: a sequence that has started or been killed cannot be changed");
                return false;
            }
            if (t != null && (t.killed || t.isSequenced || t.started || t == s))
            {
                Debug.LogWarning("DOTween: this tween cannot be added to a sequence (killed, started or nested already)");
                return false;
            }
            return true;
        }
    }
}
