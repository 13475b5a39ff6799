// Stand-in of the Unity engine and the phone: Application reporting an Android phone (names and
// version from ProjectSettings/), Screen, SystemInfo, PlayerPrefs, Debug, and the attributes that
// scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41
    }

    public enum ThreadPriority { Low = 0, Normal = 2, High = 4 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        static Dictionary<string, string> settings;

        /// <summary>
        /// The project folder: the one holding Assets/ and ProjectSettings/, found from the
        /// UNITY_PROJECT_PATH variable, the working folder or the program's folder upwards.
        /// </summary>
        public static string ProjectPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PROJECT_PATH");
                if (!string.IsNullOrEmpty(env))
                {
                    return Path.GetFullPath(env);
                }
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets")) && Directory.Exists(Path.Combine(d.FullName, "ProjectSettings")))
                        {
                            return d.FullName;
                        }
                    }
                }
                return Directory.GetCurrentDirectory();
            }
        }

        static string Setting(string key, string fallback)
        {
            if (settings == null)
            {
                settings = new Dictionary<string, string>();
                string file = Path.Combine(ProjectPath, "ProjectSettings", "ProjectSettings.asset");
                if (File.Exists(file))
                {
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int i = line.IndexOf(':');
                        if (i > 0)
                        {
                            settings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                        }
                    }
                }
            }
            return settings.TryGetValue(key, out var v) ? v : fallback;
        }

        public static RuntimePlatform platform
        {
            // Always Android in this stub, unlike Unity, which reports the platform the player
            // actually runs on.
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            // Always false here, even though Unity returns true inside the Editor.
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static SystemLanguage systemLanguage
        {
            // Fixed to ChineseSimplified, unlike Unity, which reports the language of the
            // operating system.
            get { return SystemLanguage.ChineseSimplified; }
        }

        public static string productName
        {
            get { return Setting("productName", "Game"); }
        }

        public static string companyName
        {
            get { return Setting("companyName", "Company"); }
        }

        public static string version
        {
            get { return Setting("bundleVersion", "1.0"); }
        }

        public static string identifier
        {
            get { return Setting("applicationIdentifier", "com.company.game"); }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The installed package, as Android reports it.
        /// </summary>
        public static string dataPath
        {
            // This is only a built string and no such file exists on the host; in Unity, on
            // Android, it is the path of the installed package.
            get { return "/data/app/" + identifier + "-1/base.apk"; }
        }

        public static string streamingAssetsPath
        {
            get { return "jar:file://" + dataPath + "!/assets"; }
        }

        /// <summary>
        /// The folder given by UNITY_PERSISTENT_DATA_PATH, else one under the user's home.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity3d", companyName, productName);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string dir = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// The folder that Assets/StreamingAssets/ and the APK form of streamingAssetsPath name.
        /// </summary>
        public static string StreamingAssetsFolder
        {
            get { return Path.Combine(ProjectPath, "Assets", "StreamingAssets"); }
        }

        public static void OpenURL(string url)
        {
            // Only prints the URL to the console, unlike Unity, which hands it to the system to
            // open, for example in a browser.
            Console.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        [Obsolete]
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Single);
        }

        [Obsolete]
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with a fixed 1920×1080 default, unlike Unity, where Screen.width and
        /// Screen.height are read-only and report the real display size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// The renderer stand-in: what the screen shows, as text.
        /// </summary>
        public static string Describe()
        {
            var sb = new StringBuilder();
            sb.AppendLine("=== screen (t=" + Time.time.ToString("F2") + "s) ===");
            Engine.DescribeScreen(sb);
            var cam = Camera.main;
            if (cam != null)
            {
                sb.AppendLine("camera: " + cam.name + " at " + cam.transform.position + " rot " + cam.transform.eulerAngles + (cam.orthographic ? " ortho size " + cam.orthographicSize.ToString("F1") : " fov " + cam.fieldOfView.ToString("F0")));
                foreach (var c in cam.transform.children.Where(c => c.gameObject.activeSelf))
                {
                    DescribeObject(c.gameObject, sb, 1);
                }
                if (GL.LastVertices.Length > 0)
                {
                    sb.AppendLine("lines drawn: " + GL.LastVertices.Length / 2);
                }
            }
            else
            {
                sb.AppendLine("camera: none");
            }
            sb.AppendLine("objects:");
            foreach (var go in Engine.LiveObjects())
            {
                if (go.transform.parentInternal != null || !go.activeInHierarchy || go.layer == 5 || go.name.StartsWith("Singleton of ") || go.GetComponent<Camera>() != null)
                {
                    continue;
                }
                DescribeObject(go, sb, 1);
            }
            return sb.ToString();
        }

        static void DescribeObject(GameObject go, StringBuilder sb, int depth)
        {
            bool shown = go.GetComponent<Renderer>() != null || go.GetComponent<Collider>() != null || go.GetComponent<Light>() != null || go.GetComponents<MonoBehaviour>().Length > 0;
            if (shown)
            {
                string comps = string.Join(",", go.GetComponents<MonoBehaviour>().Select(c => c.GetType().Name));
                var light = go.GetComponent<Light>();
                sb.AppendLine(new string(' ', depth * 2) + go.name + " at " + go.transform.position + (comps.Length > 0 ? " [" + comps + "]" : "") + (light != null ? " light, shadow strength " + light.shadowStrength.ToString("0.###") : "") + (go.layer != 0 ? " layer " + LayerMask.LayerToName(go.layer) : "") + (go.tag != "Untagged" ? " tag " + go.tag : "") + DescribeRenderer(go.GetComponent<Renderer>()) + DescribeAnimation(go.GetComponent<Animation>()));
            }
            if (depth > 3)
            {
                return;
            }
            foreach (var c in go.transform.children)
            {
                if (c.gameObject.activeSelf)
                {
                    DescribeObject(c.gameObject, sb, shown ? depth + 1 : depth);
                }
            }
        }

        /// <summary>
        /// " not drawn" for a disabled renderer, then the properties that code set on its material.
        /// </summary>
        static string DescribeRenderer(Renderer r)
        {
            if (r == null)
            {
                return "";
            }
            var m = r.m_Materials.Length > 0 ? r.m_Materials[0] : null;
            string s = r.enabled ? "" : " not drawn";
            if (m != null && m.properties.Count > 0)
            {
                s += " material " + string.Join(", ", m.properties.Select(kv => kv.Key.Replace("_ST_", " ") + " " + (kv.Value is float f ? f.ToString("0.##") : kv.Value is Vector2 v ? "(" + v.x.ToString("F2") + ", " + v.y.ToString("F2") + ")" : kv.Value)));
            }
            return s;
        }

        /// <summary>
        /// " playing " and the states that play.
        /// </summary>
        static string DescribeAnimation(Animation a)
        {
            var on = a == null ? new string[0] : a.Cast<AnimationState>().Where(st => st.enabled).Select(st => st.name).ToArray();
            return on.Length > 0 ? " playing " + string.Join(", ", on) : "";
        }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName
        {
            // A fixed name, unlike Unity, which reports the GPU of the running device.
            get { return "Adreno (TM) 640"; }
        }

        /// <summary>
        /// Stable for this data folder: a hash of persistentDataPath.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    var h = md5.ComputeHash(Encoding.UTF8.GetBytes(Application.persistentDataPath));
                    return string.Concat(h.Select(b => b.ToString("x2")));
                }
            }
        }
    }

    /// <summary>
    /// Kept in memory, written to persistentDataPath/PlayerPrefs.json on Save and on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        var jo = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(FilePath));
                        foreach (var p in jo.Properties())
                        {
                            prefs[p.Name] = ((Newtonsoft.Json.Linq.JValue)p.Value).Value;
                        }
                    }
                }
                return prefs;
            }
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(Prefs));
        }

        internal static void Reset()
        {
            prefs = null;
        }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Always false, unlike Unity, which returns true in development builds and in the
            // Editor.
            get { return false; }
        }

        public static event Action<string, LogType> LogWritten;

        static void Write(string prefix, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            LogWritten?.Invoke(text, type);
        }

        public static void Log(object message) { Write("", message, LogType.Log); }
        public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }
        public static void LogError(object message) { Write("Error: ", message, LogType.Error); }
        public static void LogException(Exception e) { Write("Exception: ", e, LogType.Exception); }

        /// <summary>
        /// No pixels are drawn; debug lines are dropped.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public int order { get; private set; }

        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute
    {
    }
}
