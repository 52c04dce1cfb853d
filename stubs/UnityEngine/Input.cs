// Stand-in for the Unity engine's Input: mouse buttons and keys set by the Player's commands; no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Moved }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] mouseSet = new bool[3], mouseNow = new bool[3], mousePrev = new bool[3];
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();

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

        public static bool GetMouseButton(int button) { return mouseNow[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseNow[button] && !mousePrev[button]; }
        public static bool GetKeyUp(KeyCode key) { return keysPrev.Contains(key) && !keysNow.Contains(key); }
        public static float GetAxis(string axisName) { return 0f; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
