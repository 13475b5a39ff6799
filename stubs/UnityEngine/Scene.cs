// Stand-in of the Unity engine: SceneManager. Engine scenes are not written, so a loaded scene is
// empty; what a level holds comes from its level data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }

        public bool IsValid()
        {
            return handle != 0;
        }

        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return Engine.LiveObjects().Where(g => g.transform.parentInternal == null && g.m_Scene.handle == self.handle).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object o)
        {
            return o is Scene s && s.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        static int nextHandle = 3;
        internal static readonly List<Scene> loaded = new List<Scene> { new Scene { handle = 1, m_Name = "Boot" } };
        static Scene active = loaded[0];
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { handle = 2, m_Name = "DontDestroyOnLoad" };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static Scene GetSceneByName(string name)
        {
            return loaded.FirstOrDefault(s => s.name == name);
        }

        /// <summary>
        /// Completes on the next frame. Single mode destroys the objects of the other scenes that
        /// are not kept by DontDestroyOnLoad.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.Schedule(Time.time, () =>
            {
                Load(sceneName, mode);
                op.Complete();
            });
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            var scene = new Scene { handle = nextHandle++, m_Name = sceneName };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray())
                {
                    Unload(s);
                }
                loaded.Add(scene);
                active = scene;
            }
            else
            {
                loaded.Add(scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Unload(Scene s)
        {
            foreach (var go in s.GetRootGameObjects())
            {
                Object.Destroy(go);
            }
            loaded.Remove(s);
            sceneUnloaded?.Invoke(s);
        }

        /// <summary>
        /// The root object then belongs to that scene and goes when it unloads.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // The scene is set with no check; Unity accepts only root objects here.
            go.scene = scene;
        }

        /// <summary>
        /// Unlike Unity, where an unload runs over later frames, here the scene goes at once and
        /// the returned operation is already complete, even when no scene has that name.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            var s = GetSceneByName(sceneName);
            if (s.IsValid())
            {
                if (active == s)
                {
                    active = loaded[0];
                }
                Unload(s);
            }
            op.Complete();
            return op;
        }

        internal static void Reset()
        {
            loaded.Clear();
            loaded.Add(new Scene { handle = 1, m_Name = "Boot" });
            active = loaded[0];
        }
    }
}
