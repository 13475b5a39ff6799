// Stand-in of the Unity engine and the phone's screen: Input fed by the input commands (`key`,
// `touch`).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<KeyCode> releaseNext = new List<KeyCode>();
        static Touch[] current = new Touch[0];
        static Touch? nextTouch;

        public static bool touchSupported
        {
            get { return true; }
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static Vector3 mousePosition { get; private set; }

        internal static void PressKey(KeyCode key)
        {
            down.Add(key);
            held.Add(key);
            releaseNext.Add(key);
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
                if (t.phase == TouchPhase.Began)
                {
                    down.Add(KeyCode.Mouse0);
                    held.Add(KeyCode.Mouse0);
                }
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    up.Add(KeyCode.Mouse0);
                    held.Remove(KeyCode.Mouse0);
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
            up.Clear();
            foreach (var k in releaseNext)
            {
                held.Remove(k);
                up.Add(k);
            }
            releaseNext.Clear();
            if (nextTouch.HasValue && (nextTouch.Value.phase == TouchPhase.Ended || nextTouch.Value.phase == TouchPhase.Canceled))
            {
                nextTouch = null;
            }
        }

        internal static void Reset()
        {
            down.Clear();
            held.Clear();
            up.Clear();
            releaseNext.Clear();
            current = new Touch[0];
            nextTouch = null;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetButtonDown(string name) { return false; }
        public static float GetAxis(string name) { return 0f; }

        static KeyCode Parse(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
        }

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch[] touches
        {
            get { return current.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }
    }
}
