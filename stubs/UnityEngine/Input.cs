// Stand-in for the Unity engine's Input: mouse buttons and keys set by the Player's commands; no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] mouseSet = new bool[3], mouseNow = new bool[3], mousePrev = new bool[3];
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }

        /// <summary>The Player's hook: the button is held (or released) from the next frame on.</summary>
        public static void SetMouseButton(int button, bool down) { mouseSet[button] = down; }
        /// <summary>The Player's hook: the key goes down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key) { pending.Add(key); }

        internal static void NextFrame()
        {
            for (int i = 0; i < 3; i++) { mousePrev[i] = mouseNow[i]; mouseNow[i] = mouseSet[i]; }
            keysPrev.Clear(); keysPrev.UnionWith(keysNow);
            keysNow.Clear(); keysNow.UnionWith(pending);
            pending.Clear();
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) mouseSet[i] = mouseNow[i] = mousePrev[i] = false;
            pending.Clear(); keysNow.Clear(); keysPrev.Clear(); touchList.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetMouseButton(int button) { return mouseNow[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseNow[button] && !mousePrev[button]; }
        public static bool GetMouseButtonUp(int button) { return !mouseNow[button] && mousePrev[button]; }
        public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysPrev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysPrev.Contains(key) && !keysNow.Contains(key); }
        public static bool anyKeyDown { get { return keysNow.Count > 0 || GetMouseButtonDown(0); } }
        public static float GetAxis(string axisName) { return 0f; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2, Menu = 319
    }
}
