// Stand-in of the Unity engine: the player loop. One frame is 1/60 s of simulated time, scaled by
// Time.timeScale; the loop is fed by input commands, one a line (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    /// <summary>
    /// The stand-in player: the frame loop, the objects of the scene and the input commands.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float time, Action action)> scheduled = new List<(float, Action)>();
        static readonly Dictionary<string, Action<string[]>> commands = new Dictionary<string, Action<string[]>>();
        static readonly List<Action<StringBuilder>> screenReporters = new List<Action<StringBuilder>>();
        static bool initialized;
        [ThreadStatic]
        static int building;

        /// <summary>
        /// Web requests in flight; while any is, a frame also waits its time in real time.
        /// </summary>
        public static int PendingRequests;

        public static bool Quitting { get; private set; }

        /// <summary>
        /// Set while asset objects (prefabs) are built: they stay out of the scene.
        /// </summary>
        internal static bool Building
        {
            get { return building > 0; }
        }

        internal static IDisposable BuildAssets()
        {
            building++;
            return new Scope(() => building--);
        }

        sealed class Scope : IDisposable
        {
            readonly Action done;

            public Scope(Action done)
            {
                this.done = done;
            }

            public void Dispose()
            {
                done();
            }
        }

        internal static void Register(GameObject go)
        {
            Init();
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(o => !o.destroyed).ToArray();
        }

        /// <summary>
        /// Calls every [RuntimeInitializeOnLoadMethod] of the loaded assemblies once, as Unity does
        /// when the player starts.
        /// </summary>
        public static void Init()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            var seen = new HashSet<string>();
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var all = new List<Assembly>();
            while (pending.Count > 0)
            {
                var a = pending.Dequeue();
                if (!seen.Add(a.FullName))
                {
                    continue;
                }
                all.Add(a);
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name.StartsWith("xunit") || seen.Contains(r.FullName))
                    {
                        continue;
                    }
                    try
                    {
                        pending.Enqueue(Assembly.Load(r));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (var a in all.Where(x => x.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine") || x == typeof(Engine).Assembly))
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null && m.GetParameters().Length == 0)
                        {
                            m.Invoke(null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an input command (for plug-ins: click, joystick...).
        /// </summary>
        public static void RegisterCommand(string name, Action<string[]> handler)
        {
            commands[name] = handler;
        }

        /// <summary>
        /// Adds a section to what the `screen` command prints.
        /// </summary>
        public static void RegisterScreenReporter(Action<StringBuilder> reporter)
        {
            screenReporters.Add(reporter);
        }

        internal static void Schedule(float time, Action action)
        {
            scheduled.Add((time, action));
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!obj.destroyQueued)
            {
                obj.destroyQueued = true;
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                Lifecycle.DestroyGameObject(go);
            }
            else if (obj is Component c)
            {
                Lifecycle.DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Runs one frame: Start, FixedUpdate and physics, Update, coroutines and Invokes,
        /// LateUpdate, rendering, end of frame, then the objects destroyed during it.
        /// </summary>
        public static void Step()
        {
            Init();
            if (PendingRequests > 0)
            {
                System.Threading.Thread.Sleep((int)(FrameTime * 1000));
            }
            Time.Advance(FrameTime);
            Input.BeginFrame();

            Lifecycle.RunStarts();
            Time.inFixedTimeStep = true;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Lifecycle.Broadcast("FixedUpdate");
            }
            Time.inFixedTimeStep = false;
            // Physics is simulated once after all of the frame's FixedUpdate steps in this stub,
            // unlike Unity, which simulates after each FixedUpdate step.
            Physics.Simulate();

            Lifecycle.Broadcast("Update");
            RunScheduled();
            Invoker.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            Lifecycle.Broadcast("LateUpdate");
            FrameHooks?.Invoke();
            Render();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            Input.EndFrame();
            FlushDestroyed();
        }

        /// <summary>
        /// Per-frame work of the stand-ins (tweens, audio, animation, navigation).
        /// </summary>
        public static event Action FrameHooks;

        /// <summary>
        /// The render step: OnPostRender to the started scripts of each enabled camera; GL holds
        /// what they draw in this frame.
        /// </summary>
        static void Render()
        {
            // Only OnPostRender is sent; Unity's other render messages, such as OnPreRender,
            // OnRenderObject and OnGUI, are never called in this stub.
            GL.NewFrame();
            foreach (var cam in Camera.allCameras)
            {
                foreach (var mb in cam.GetComponents<MonoBehaviour>())
                {
                    if (mb.started && mb.isActiveAndEnabled)
                    {
                        Messages.Send(mb, "OnPostRender", null);
                    }
                }
            }
        }

        static void RunScheduled()
        {
            if (scheduled.Count == 0)
            {
                return;
            }
            var due = scheduled.Where(s => s.time <= Time.time).ToList();
            foreach (var d in due)
            {
                scheduled.Remove(d);
                d.action();
            }
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch)
                {
                    if (!o.destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>
        /// Runs frames for the given simulated (unscaled) time.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime - 0.001f));
            for (int i = 0; i < frames && !Quitting; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Runs the input commands, one a line, until `quit` or the end of input.
        /// </summary>
        public static void RunCommands(TextReader input)
        {
            Init();
            string line;
            while (!Quitting && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (!Quitting)
            {
                Application.Quit();
            }
        }

        public static void Execute(string line)
        {
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string[] args = parts.Skip(1).ToArray();
            switch (parts[0])
            {
                case "wait":
                    Run(ParseFloat(args[0]));
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true));
                    Step();
                    break;
                case "pause":
                    Lifecycle.BroadcastAll("OnApplicationPause", true);
                    Step();
                    break;
                case "resume":
                    Lifecycle.BroadcastAll("OnApplicationPause", false);
                    Step();
                    break;
                case "touch":
                    Touch(args);
                    break;
                case "screen":
                    Console.Write(Screen.Describe());
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    if (!commands.TryGetValue(parts[0], out var handler))
                    {
                        Debug.LogError("Unknown command: " + parts[0]);
                        return;
                    }
                    handler(args);
                    break;
            }
        }

        /// <summary>
        /// One finger: down at (x, y), moved to (x2, y2) over the seconds, then lifted.
        /// </summary>
        static void Touch(string[] args)
        {
            var from = new Vector2(ParseFloat(args[0]), ParseFloat(args[1]));
            var to = args.Length >= 5 ? new Vector2(ParseFloat(args[2]), ParseFloat(args[3])) : from;
            float seconds = ParseFloat(args[args.Length - 1]);
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime - 0.001f));
            Vector2 last = from;
            Input.SetTouch(new Touch { position = from, phase = TouchPhase.Began, tapCount = 1 });
            Step();
            for (int i = 1; i < frames && !Quitting; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / frames);
                Input.SetTouch(new Touch { position = p, deltaPosition = p - last, deltaTime = FrameTime, phase = p == last ? TouchPhase.Stationary : TouchPhase.Moved, tapCount = 1 });
                last = p;
                Step();
            }
            Input.SetTouch(new Touch { position = to, deltaPosition = to - last, phase = TouchPhase.Ended, tapCount = 1 });
            Step();
        }

        public static float ParseFloat(string s)
        {
            return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void DescribeScreen(StringBuilder sb)
        {
            foreach (var r in screenReporters)
            {
                r(sb);
            }
        }

        internal static void Quit()
        {
            if (Quitting)
            {
                return;
            }
            // Quitting sends OnApplicationQuit only; Unity then disables and destroys the scene's
            // objects, sending OnDisable and OnDestroy, which this stub does not.
            Lifecycle.BroadcastAll("OnApplicationQuit", null);
            Quitting = true;
        }

        /// <summary>
        /// Clears the scene, time and static engine state, for a fresh start in the same process.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            destroyQueue.Clear();
            scheduled.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            Lifecycle.Clear();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            Physics.Reset();
            PlayerPrefs.Reset();
            SceneManagement.SceneManager.Reset();
            Quitting = false;
            ResetHooks?.Invoke();
        }

        /// <summary>
        /// Resets of the stand-ins' own static state.
        /// </summary>
        public static event Action ResetHooks;
    }

    /// <summary>
    /// Awake, OnEnable, Start, the per-frame messages, OnDisable and OnDestroy.
    /// </summary>
    internal static class Lifecycle
    {
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly Dictionary<Type, int> orderCache = new Dictionary<Type, int>();

        public static void Clear()
        {
            behaviours.Clear();
            toStart.Clear();
        }

        static int Order(Type t)
        {
            if (!orderCache.TryGetValue(t, out int o))
            {
                var a = t.GetCustomAttribute<DefaultExecutionOrder>(true);
                o = a == null ? 0 : a.order;
                orderCache[t] = o;
            }
            return o;
        }

        public static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && go.GetComponent(req) == null)
                    {
                        AddComponent(go, req);
                    }
                }
            }
            if (type.GetCustomAttribute<DisallowMultipleComponent>(true) != null && go.GetComponent(type) != null)
            {
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (go.activeInHierarchy)
            {
                Awaken(c);
            }
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.components.Add(c);
            if (c is Behaviour b && !go.isAsset)
            {
                behaviours.Add(b);
            }
            if (c is Collider col)
            {
                Physics.Register(col);
            }
        }

        internal static void Track(Behaviour b)
        {
            behaviours.Add(b);
        }

        /// <summary>
        /// Awake then OnEnable, once, for a component of an active object.
        /// </summary>
        public static void Awaken(Component c)
        {
            if (c is Behaviour b)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    if (b is MonoBehaviour)
                    {
                        Messages.Send(b, "Awake", null);
                    }
                    else
                    {
                        (b as IEngineComponent)?.OnAwake();
                    }
                }
                if (b.destroyed || b.destroyQueued && b.m_GameObject.destroyed)
                {
                    return;
                }
                if (b.m_Enabled && b.m_GameObject.activeInHierarchy)
                {
                    Enable(b);
                }
            }
            else
            {
                (c as IEngineComponent)?.OnAwake();
            }
        }

        static void Enable(Behaviour b)
        {
            if (b.enabledCalled)
            {
                return;
            }
            b.enabledCalled = true;
            if (!b.started && !toStart.Contains(b))
            {
                toStart.Add(b);
            }
            if (b is MonoBehaviour)
            {
                Messages.Send(b, "OnEnable", null);
            }
            else
            {
                (b as IEngineComponent)?.OnEnabled();
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.enabledCalled)
            {
                return;
            }
            b.enabledCalled = false;
            if (b is MonoBehaviour)
            {
                Messages.Send(b, "OnDisable", null);
            }
            else
            {
                (b as IEngineComponent)?.OnDisabled();
            }
        }

        public static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null || b.m_GameObject.isAsset || b.destroyed)
            {
                return;
            }
            if (b.m_Enabled && b.m_GameObject.activeInHierarchy)
            {
                if (!b.awoken)
                {
                    Awaken(b);
                }
                else
                {
                    Enable(b);
                }
            }
            else if (!b.m_Enabled)
            {
                Disable(b);
            }
        }

        /// <summary>
        /// An object became active or inactive in the hierarchy: its components and its children's
        /// are woken and enabled, or disabled with their coroutines stopped.
        /// </summary>
        public static void HierarchyActiveChanged(GameObject go, bool active)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            if (active)
            {
                foreach (var g in all)
                {
                    if (!g.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (var c in g.components.ToArray())
                    {
                        if (!c.destroyed)
                        {
                            Awaken(c);
                        }
                    }
                }
            }
            else
            {
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is Behaviour b)
                        {
                            Disable(b);
                            if (b is MonoBehaviour mb)
                            {
                                Coroutines.Stop(mb, x => true);
                            }
                        }
                    }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var c in go.transform.children.ToArray())
            {
                Collect(c.m_GameObject, all);
            }
        }

        public static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            var all = new List<GameObject>();
            Collect(go, all);
            bool wasActive = go.activeInHierarchy;
            foreach (var g in all)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c is Behaviour b && wasActive)
                    {
                        Disable(b);
                    }
                }
            }
            foreach (var g in all)
            {
                foreach (var c in g.components.ToArray())
                {
                    FinishComponent(c);
                }
                g.destroyed = true;
            }
            var t = go.transform;
            if (t.parentInternal != null)
            {
                t.parentInternal.children.Remove(t);
                t.parentInternal = null;
            }
        }

        public static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is Behaviour b)
            {
                Disable(b);
            }
            FinishComponent(c);
            c.m_GameObject.components.Remove(c);
        }

        static void FinishComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, x => true);
                Invoker.Cancel(mb, null);
                if (mb.awoken)
                {
                    Messages.Send(mb, "OnDestroy", null);
                }
            }
            else
            {
                (c as IEngineComponent)?.OnDestroyed();
            }
            if (c is Collider col)
            {
                Physics.Unregister(col);
            }
            c.destroyed = true;
            if (c is Behaviour b)
            {
                behaviours.Remove(b);
                toStart.Remove(b);
            }
        }

        public static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                var batch = toStart.ToArray();
                toStart.Clear();
                foreach (var b in batch.OrderBy(x => Order(x.GetType())))
                {
                    if (b.destroyed || b.started)
                    {
                        continue;
                    }
                    if (!b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    b.started = true;
                    if (b is MonoBehaviour)
                    {
                        Messages.Send(b, "Start", null);
                    }
                    else
                    {
                        (b as IEngineComponent)?.OnStart();
                    }
                }
            }
        }

        /// <summary>
        /// A per-frame message to every started, enabled behaviour in execution order.
        /// </summary>
        public static void Broadcast(string message)
        {
            var list = behaviours.Where(b => b is MonoBehaviour && Messages.Has(b.GetType(), message)).OrderBy(b => Order(b.GetType())).ToArray();
            foreach (var b in list)
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, message, null);
                }
            }
        }

        /// <summary>
        /// A message to every behaviour of every object (OnApplicationQuit, OnApplicationPause).
        /// </summary>
        public static void BroadcastAll(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed && b is MonoBehaviour && b.awoken)
                {
                    Messages.Send(b, message, arg);
                }
            }
        }
    }

    /// <summary>
    /// Engine components (non-script) that take part in the life cycle.
    /// </summary>
    internal interface IEngineComponent
    {
        void OnAwake();
        void OnEnabled();
        void OnDisabled();
        void OnStart();
        void OnDestroyed();
    }

    /// <summary>
    /// Invoke and InvokeRepeating on scaled time.
    /// </summary>
    internal static class Invoker
    {
        class Entry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        static readonly List<Entry> entries = new List<Entry>();

        public static void Clear()
        {
            entries.Clear();
        }

        public static void Add(MonoBehaviour mb, string method, float time, float repeat)
        {
            entries.Add(new Entry { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }

        public static void Cancel(MonoBehaviour mb, string method)
        {
            entries.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
        }

        public static void Run()
        {
            foreach (var e in entries.ToArray())
            {
                if (!entries.Contains(e) || e.time > Time.time)
                {
                    continue;
                }
                if (e.target.destroyed)
                {
                    entries.Remove(e);
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.time += e.repeat;
                }
                else
                {
                    entries.Remove(e);
                }
                if (e.target.gameObject.activeInHierarchy)
                {
                    Messages.Send(e.target, e.method, null);
                }
            }
        }
    }
}
