// Stand-in of the Unity engine: legacy Animation with blank clips (a name and a length), states with
// time, speed and wrap mode, AnimationEvents calling their function when their time passes; the
// Animator's Play; and the ParticleSystem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, Default = 0, PingPong = 4, ClampForever = 8, Clamp = 1 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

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

        public bool legacy { get; set; } = true;

        public float frameRate { get; set; } = 30f;

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = value.ToList(); }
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

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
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

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }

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

        public int GetClipCount()
        {
            EnsureStates();
            return states.Count;
        }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s == null ? null : s.clip;
        }

        public void AddClip(AnimationClip c, string newName)
        {
            EnsureStates();
            AddState(c, newName);
        }

        public void RemoveClip(string name)
        {
            states.RemoveAll(s => s.name == name);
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

        public bool Play()
        {
            EnsureStates();
            return m_Clip != null && Play(m_Clip.name);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            return m_Clip != null && Play(m_Clip.name, mode);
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
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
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

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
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

        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return CrossFadeQueued(animation, 0f, queue, mode);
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

        public void Rewind()
        {
            foreach (var s in states)
            {
                s.time = 0f;
            }
        }

        public void Rewind(string name)
        {
            var s = this[name];
            if (s != null)
            {
                s.time = 0f;
            }
        }

        /// <summary>
        /// Evaluates the pose at the states' times: blank clips have no pose, so nothing changes.
        /// </summary>
        public void Sample()
        {
        }

        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            var s = this[animation];
            if (s != null)
            {
                s.enabled = targetWeight > 0f;
                s.weight = targetWeight;
            }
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

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    /// <summary>
    /// Mecanim: a state is played by name; states are blank.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public string CurrentState { get; private set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            CurrentState = stateName;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1)
        {
            CurrentState = stateName;
        }

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component, IEngineComponent
    {
        [SerializeField] internal float m_Duration = 1f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal Color m_StartColor = Color.white;
        [SerializeField] internal float m_StartSize = 1f;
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

        public struct MainModule
        {
            internal ParticleSystem ps;

            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public MinMaxGradient startColor { get { return new MinMaxGradient(ps.m_StartColor); } set { ps.m_StartColor = value.color; } }
            public MinMaxCurve startSize { get { return new MinMaxCurve(ps.m_StartSize); } set { ps.m_StartSize = value.constant; } }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color c)
            {
                color = c;
            }

            public static implicit operator MinMaxGradient(Color c)
            {
                return new MinMaxGradient(c);
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float c)
            {
                constant = c;
            }

            public static implicit operator MinMaxCurve(float c)
            {
                return new MinMaxCurve(c);
            }
        }

        public MainModule main
        {
            get { return new MainModule { ps = this }; }
        }

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public bool isPaused
        {
            get { return m_Paused; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public float duration
        {
            get { return m_Duration; }
        }

        IEnumerable<ParticleSystem> WithChildren(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren = true)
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

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in WithChildren(withChildren))
            {
                p.m_Playing = false;
                p.m_Time = 0f;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var p in WithChildren(withChildren))
            {
                p.m_Paused = true;
            }
        }

        public void Clear(bool withChildren = true)
        {
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var p in WithChildren(withChildren))
            {
                p.m_Time = restart ? t : p.m_Time + t;
            }
        }

        public void Emit(int count)
        {
        }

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
