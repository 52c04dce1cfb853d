// Stands in for the engine's asset bundles: a bundle file is a zip of the files Resources would hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    // the engine's download cache; WWW keeps no cache here
    public static class Caching
    {
        public static long maximumAvailableDiskSpace = long.MaxValue;
        public static bool CleanCache() { return true; }
    }

    public class AssetBundle : Object
    {
        // entry path without extension -> (extension, bytes)
        readonly List<KeyValuePair<string, KeyValuePair<string, byte[]>>> entries = new List<KeyValuePair<string, KeyValuePair<string, byte[]>>>();
        readonly Dictionary<string, Object> made = new Dictionary<string, Object>();

        // null when the bytes are not a zip, as the engine answers for data that is no bundle
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            try
            {
                AssetBundle bundle = new AssetBundle();
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        MemoryStream data = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(data);
                        string path = e.FullName.Replace('\\', '/');
                        string ext = Path.GetExtension(path);
                        bundle.entries.Add(new KeyValuePair<string, KeyValuePair<string, byte[]>>(path.Substring(0, path.Length - ext.Length),
                            new KeyValuePair<string, byte[]>(ext, data.ToArray())));
                    }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The data is not an asset bundle.");
                return null;
            }
        }
        // an entry matches by its path or its file name, without extension, ignoring case
        static bool Matches(string entry, string name)
        {
            name = name.Replace('\\', '/');
            string ext = Path.GetExtension(name);
            if (ext.Length > 0 && name.Length > ext.Length) name = name.Substring(0, name.Length - ext.Length);
            return string.Equals(entry, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(entry.Substring(entry.LastIndexOf('/') + 1), name, StringComparison.OrdinalIgnoreCase);
        }

        public bool Contains(string name)
        {
            foreach (var e in entries) if (Matches(e.Key, name)) return true;
            return false;
        }
        // the first matching entry that makes an asset of the type; the same asset on each load
        public Object Load(string name, Type type)
        {
            foreach (var e in entries)
            {
                if (!Matches(e.Key, name)) continue;
                string key = e.Key + e.Value.Key + "|" + type.FullName;
                Object asset;
                if (!made.TryGetValue(key, out asset))
                    made[key] = asset = Resources.Make(e.Key.Substring(e.Key.LastIndexOf('/') + 1), e.Value.Key, e.Value.Value, type);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            entries.Clear();
            if (unloadAllLoadedObjects) made.Clear();
        }
    }
}
