// Stand-in of the Unity engine and the phone's screen: Input fed by the input commands (`key`,
// `touch`).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27, A = 97, Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static Touch? nextTouch;

        public static Vector3 mousePosition { get; private set; }

        internal static void PressKey(KeyCode key)
        {
            down.Add(key);
        }

        /// <summary>
        /// The finger of the `touch` command for the next frame (null lifts it).
        /// </summary>
        public static void SetTouch(Touch? touch)
        {
            nextTouch = touch;
        }

        internal static void BeginFrame()
        {
            if (nextTouch.HasValue)
            {
                var t = nextTouch.Value;
                current = new[] { t };
                mousePosition = t.position;
                // A set touch repeats with the same phase each frame until an Ended or Canceled
                // one is set, so Began keeps Mouse0 down each frame; Unity reports Began for one
                // frame only.
                if (t.phase == TouchPhase.Began)
                {
                    down.Add(KeyCode.Mouse0);
                }
            }
            else
            {
                current = new Touch[0];
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            if (nextTouch.HasValue && (nextTouch.Value.phase == TouchPhase.Ended || nextTouch.Value.phase == TouchPhase.Canceled))
            {
                nextTouch = null;
            }
        }

        internal static void Reset()
        {
            down.Clear();
            current = new Touch[0];
            nextTouch = null;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }
    }
}
