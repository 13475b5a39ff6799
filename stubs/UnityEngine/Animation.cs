// Stand-in of the Unity engine: legacy Animation with blank clips (a name and a length), states with
// time, speed and wrap mode, AnimationEvents calling their function when their time passes; the
// Animator's Play; and the ParticleSystem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, Default = 0, PingPong = 4, ClampForever = 8 }

    public enum AnimationBlendMode { Blend = 0 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        [SerializeField] internal float m_Length = 1f;
        [SerializeField] internal WrapMode m_WrapMode = WrapMode.Default;
        [SerializeField] internal List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            m_Events.Add(evt);
        }
    }

    public class AnimationState
    {
        internal Animation owner;
        internal AnimationClip m_Clip;
        internal float lastTime;
        public string name { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public float length
        {
            get { return m_Clip.length; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable, IEngineComponent
    {
        [SerializeField] internal AnimationClip m_Clip;
        [SerializeField] internal List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] internal bool m_PlayAutomatically = true;
        [SerializeField] internal WrapMode m_WrapMode = WrapMode.Default;
        readonly List<AnimationState> states = new List<AnimationState>();
        readonly Queue<string> queued = new Queue<string>();

        static readonly List<Animation> playing = new List<Animation>();

        static Animation()
        {
            Engine.FrameHooks += () =>
            {
                foreach (var a in playing.ToArray())
                {
                    a.Tick();
                }
            };
            Engine.ResetHooks += () => playing.Clear();
        }

        void EnsureStates()
        {
            if (states.Count > 0 || m_Animations.Count == 0 && m_Clip == null)
            {
                return;
            }
            foreach (var c in m_Animations.Concat(new[] { m_Clip }).Where(c => c != null).Distinct())
            {
                AddState(c, c.name);
            }
        }

        AnimationState AddState(AnimationClip c, string n)
        {
            var s = new AnimationState { owner = this, m_Clip = c, name = n, wrapMode = c.wrapMode == WrapMode.Default ? m_WrapMode : c.wrapMode };
            states.RemoveAll(x => x.name == n);
            states.Add(s);
            if (!playing.Contains(this))
            {
                playing.Add(this);
            }
            return s;
        }

        public AnimationState this[string name]
        {
            get
            {
                EnsureStates();
                return states.FirstOrDefault(s => s.name == name);
            }
        }

        public IEnumerator GetEnumerator()
        {
            EnsureStates();
            return states.ToList().GetEnumerator();
        }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s == null ? null : s.clip;
        }

        public bool isPlaying
        {
            get
            {
                EnsureStates();
                return states.Any(s => s.enabled);
            }
        }

        public bool IsPlaying(string name)
        {
            var s = this[name];
            return s != null && s.enabled;
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            if (s == null)
            {
                return false;
            }
            foreach (var o in states)
            {
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
                {
                    o.enabled = false;
                    o.time = 0f;
                }
            }
            if (!s.enabled)
            {
                s.time = 0f;
                s.lastTime = 0f;
            }
            s.enabled = true;
            s.weight = 1f;
            queued.Clear();
            return true;
        }

        /// <summary>
        /// Blank clips: the fade is instant.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (s == null)
            {
                return;
            }
            bool wasOn = s.enabled;
            Play(animation, mode);
            if (wasOn && s.wrapMode == WrapMode.Loop)
            {
                return;
            }
        }

        /// <summary>
        /// The queued name is played later through the same state, and that state is returned,
        /// unlike Unity, which makes a separate queued copy of the state and returns that copy.
        /// fadeLength is ignored.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = this[animation];
            if (s == null)
            {
                return null;
            }
            if (!isPlaying || queue == QueueMode.PlayNow)
            {
                Play(animation, mode);
            }
            else
            {
                queued.Enqueue(animation);
            }
            return s;
        }

        public void Stop()
        {
            foreach (var s in states)
            {
                s.enabled = false;
                s.time = 0f;
            }
            queued.Clear();
        }

        public void Stop(string name)
        {
            var s = this[name];
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        /// <summary>
        /// Evaluates the pose at the states' times: blank clips have no pose, so nothing changes.
        /// </summary>
        public void Sample()
        {
        }

        void Tick()
        {
            if (destroyed)
            {
                playing.Remove(this);
                return;
            }
            if (!isActiveAndEnabled)
            {
                return;
            }
            bool anyEnded = false;
            foreach (var s in states.ToArray())
            {
                if (!s.enabled)
                {
                    continue;
                }
                float before = s.time;
                s.time += Time.deltaTime * s.speed;
                FireEvents(s, before, s.time);
                float len = s.length;
                if (len <= 0f || s.time < len)
                {
                    continue;
                }
                switch (s.wrapMode)
                {
                    case WrapMode.Loop:
                        s.time = Mathf.Repeat(s.time, len);
                        FireEvents(s, -0.0001f, s.time);
                        break;
                    case WrapMode.PingPong:
                        // PingPong only wraps the time forward, like Loop but without firing
                        // events again, unlike Unity, where the state plays back towards zero
                        // before running forward again.
                        s.time = Mathf.Repeat(s.time, len);
                        break;
                    case WrapMode.ClampForever:
                        s.time = len;
                        break;
                    default:
                        s.enabled = false;
                        s.time = 0f;
                        anyEnded = true;
                        break;
                }
            }
            if (anyEnded && !isPlaying && queued.Count > 0)
            {
                Play(queued.Dequeue());
            }
        }

        /// <summary>
        /// Calls each event's function on the object's scripts, with the parameter its signature
        /// takes.
        /// </summary>
        void FireEvents(AnimationState s, float from, float to)
        {
            foreach (var e in s.clip.m_Events.ToArray())
            {
                if (e.time <= from || e.time > to)
                {
                    continue;
                }
                foreach (var c in gameObject.GetComponents<MonoBehaviour>())
                {
                    foreach (var arg in new object[] { e, e.stringParameter, e.floatParameter, e.intParameter, e.objectReferenceParameter })
                    {
                        var mi = Messages.FindMethod(c.GetType(), e.functionName, arg);
                        if (mi != null)
                        {
                            mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg });
                            break;
                        }
                    }
                }
            }
        }

        void IEngineComponent.OnAwake()
        {
        }

        void IEngineComponent.OnEnabled()
        {
            EnsureStates();
        }

        void IEngineComponent.OnDisabled()
        {
        }

        void IEngineComponent.OnStart()
        {
            if (m_PlayAutomatically && m_Clip != null)
            {
                Play(m_Clip.name);
            }
        }

        void IEngineComponent.OnDestroyed()
        {
            playing.Remove(this);
        }
    }

    /// <summary>
    /// Mecanim: a state is played by name; states are blank.
    /// </summary>
    public class Animator : Behaviour
    {
        public string CurrentState { get; private set; }

        /// <summary>
        /// Only the name is stored, and any name is accepted; layer and normalizedTime are ignored,
        /// unlike Unity, which moves the named state to that normalized time on the given layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            CurrentState = stateName;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmitting = 1 }

    public class ParticleSystem : Component, IEngineComponent
    {
        [SerializeField] internal float m_Duration = 1f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal bool m_PlayOnAwake = true;
        bool m_Playing;
        bool m_Paused;
        float m_Time;

        static readonly List<ParticleSystem> live = new List<ParticleSystem>();

        static ParticleSystem()
        {
            Engine.FrameHooks += () =>
            {
                foreach (var p in live.ToArray())
                {
                    p.Tick();
                }
            };
            Engine.ResetHooks += () => live.Clear();
        }

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        IEnumerable<ParticleSystem> WithChildren(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren)
        {
            foreach (var p in WithChildren(withChildren))
            {
                p.m_Playing = true;
                p.m_Paused = false;
                if (!live.Contains(p))
                {
                    live.Add(p);
                }
            }
        }

        /// <summary>
        /// stopBehavior is ignored and there are no particles, so stopping simply resets the clock;
        /// in Unity, StopEmitting halts emission but lets the particles already alive finish their
        /// lifetime.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in WithChildren(withChildren))
            {
                p.m_Playing = false;
                p.m_Time = 0f;
            }
        }

        /// <summary>
        /// Only a clock runs here and nothing is emitted or simulated, unlike Unity, where
        /// particles are spawned and moved each frame.
        /// </summary>
        void Tick()
        {
            if (destroyed)
            {
                live.Remove(this);
                return;
            }
            if (!isPlaying || !gameObject.activeInHierarchy)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time >= m_Duration)
            {
                if (m_Loop)
                {
                    m_Time = Mathf.Repeat(m_Time, m_Duration);
                }
                else
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }

        void IEngineComponent.OnAwake()
        {
            if (m_PlayOnAwake)
            {
                Play(false);
            }
        }

        void IEngineComponent.OnEnabled() { }
        void IEngineComponent.OnDisabled() { }
        void IEngineComponent.OnStart() { }

        void IEngineComponent.OnDestroyed()
        {
            live.Remove(this);
        }
    }
}
