// Stand-in for the Unity engine's Application: paths from settings, level loading through PlayerLoop.sceneLoader, Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "shooter-player", fallback);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", "persistent"); } }
        public static string temporaryCachePath { get { return Folder("UNITY_TEMPORARY_CACHE_PATH", "cache"); } }
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform it actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// Only sets a flag here, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() { PlayerLoop.quitRequested = true; }

        public static void LoadLevel(string name) { PlayerLoop.QueueLevel(name, false, null); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.QueueLevel(name, false, op);
            return op;
        }
    }
}
