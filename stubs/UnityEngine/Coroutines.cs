// Stand-in of the Unity engine: coroutines and their yield instructions, and Time on the simulated
// clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Resumes coroutines on the simulated frames of the engine loop. Time moves by one fixed frame
    /// in its Advance. Each running coroutine then goes on to its next yield in the Update or
    /// end-of-frame phase, once what it yielded is ready.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < until; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float waitUntil;
        internal bool done;
        internal int startFrame;
    }

    internal static class Coroutines
    {
        public enum Phase { Update, EndOfFrame }

        static readonly List<Coroutine> running = new List<Coroutine>();

        public static void Clear()
        {
            running.Clear();
        }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName, startFrame = Time.frameCount };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        public static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in running.ToArray())
            {
                if (c.owner == (object)owner && match(c))
                {
                    Finish(c);
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.waitFor;
            if (w is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame;
            }
            if (phase == Phase.EndOfFrame)
            {
                return false;
            }
            // A WaitForFixedUpdate resumes in the Update phase here, not right after the next
            // FixedUpdate as in Unity.
            if (w == null || w is WaitForFixedUpdate)
            {
                return true;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.waitUntil;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        public static void Run(Phase phase)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || !running.Contains(c))
                {
                    continue;
                }
                if (c.owner.destroyed)
                {
                    Finish(c);
                    continue;
                }
                if (phase == Phase.Update && c.startFrame == Time.frameCount && c.waitFor == null)
                {
                    // Started during this frame's Update: a yield null resumes next frame.
                    continue;
                }
                if (Ready(c, phase))
                {
                    Advance(c);
                }
            }
        }

        /// <summary>
        /// Runs the coroutine to its next yield. Nested enumerators run at once, as Unity does.
        /// </summary>
        static void Advance(Coroutine c)
        {
            c.startFrame = Time.frameCount;
            while (true)
            {
                if (c.done)
                {
                    return;
                }
                if (c.stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                var e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    if (e is CustomYieldInstruction)
                    {
                        continue;
                    }
                    continue;
                }
                object y = e.Current;
                if (e is CustomYieldInstruction)
                {
                    // Still waiting: check again next frame.
                    c.waitFor = null;
                    return;
                }
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = y;
                if (y is WaitForSeconds ws)
                {
                    c.waitUntil = Time.time + ws.m_Seconds;
                }
                return;
            }
        }
    }

    public static class Time
    {
        static float s_TimeScale = 1f;
        internal static float fixedAccumulator;
        internal static bool inFixedTimeStep;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Real time since startup is the simulated unscaled time in this stub, unlike Unity, which
        /// measures wall-clock time, so WaitForSecondsRealtime also waits on simulated frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        static float s_DeltaTime;
        static float s_UnscaledDelta;

        public static float deltaTime
        {
            get { return inFixedTimeStep ? fixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDelta; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Mathf.Max(0f, value); }
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            s_UnscaledDelta = frame;
            unscaledTime += frame;
            s_DeltaTime = frame * s_TimeScale;
            time += s_DeltaTime;
            fixedAccumulator += s_DeltaTime;
            // fixedTime equals time here after every frame, unlike Unity, where it advances in
            // steps of fixedDeltaTime as fixed updates run.
            fixedTime = time;
        }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            s_DeltaTime = 0f;
            s_UnscaledDelta = 0f;
            fixedAccumulator = 0f;
        }
    }
}
