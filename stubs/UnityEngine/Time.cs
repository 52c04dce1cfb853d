// Stand-in for the Unity engine's Time: frame times advanced by PlayerLoop, one fixed step per frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get { return PlayerLoop.fixedStep * scale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return PlayerLoop.fixedStep; } }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// Setting this has no effect here, unlike Unity, where it changes the physics step.
        /// </summary>
        public static float fixedDeltaTime { get { return PlayerLoop.fixedStep; } set { } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
    }
}
