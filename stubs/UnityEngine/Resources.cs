// Stand-in for the Unity engine's Resources: assets read from the Resources folder next to the program, placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".prefab", ".json", ".txt", ".bytes" };
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object asset;
            if (cache.TryGetValue(key, out asset) && !Object.IsNull(asset)) return asset;
            asset = null;
            foreach (string ext in extensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) { asset = Make(Path.GetFileName(path), ext, File.ReadAllBytes(file), systemTypeInstance); break; }
            }
            // Unity returns null for a missing asset, but here most concrete types get a
            // placeholder, which is cached like a loaded asset.
            if (asset == null && systemTypeInstance != typeof(GameObject) && systemTypeInstance != typeof(Object) && systemTypeInstance != typeof(TextAsset) && !systemTypeInstance.IsAbstract)
                asset = Placeholder(Path.GetFileName(path), systemTypeInstance);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        /// <summary>Turns a file's bytes into the asset asked for: a prefab template, a TextAsset, else a placeholder of the type.</summary>
        internal static Object Make(string name, string extension, byte[] bytes, Type type)
        {
            Object asset;
            if (extension == ".prefab")
            {
                GameObject template = Prefab.Build(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'));
                asset = typeof(Component).IsAssignableFrom(type) ? template.GetComponent(type) : template;
            }
            else asset = new TextAsset { name = name, data = bytes };
            // A file that does not match the requested type gives a placeholder here, while Unity
            // gives null.
            return type.IsInstanceOfType(asset) ? asset : Placeholder(name, type);
        }

        static Object Placeholder(string name, Type type)
        {
            if (type.IsAbstract || type == typeof(GameObject)) return null;
            if (!typeof(Component).IsAssignableFrom(type)) { Object o = (Object)Activator.CreateInstance(type, true); o.name = name; return o; }
            Prefab.building++;
            try { return new GameObject(name).AddComponent(type); }
            finally { Prefab.building--; }
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
