// Stand-in for the Unity engine: Resources, the assets shipped inside the player. Text files under
// Application.dataPath/Resources load as TextAssets ("x" finds x.txt, .csv, .bytes, .xml or .json); any
// other asset is missing art and loads as a blank placeholder (see Placeholders); a prefab whose view
// ships as x.prefab (the names of its root's components, one a line) carries those components. A path loads the same
// asset each time while that asset lives.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".csv", ".bytes", ".xml", ".json" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static string LastSegment(string path)
        {
            path = path.Replace('\\', '/');
            string last = path.Substring(path.LastIndexOf('/') + 1);
            int dot = last.LastIndexOf('.');
            return dot > 0 ? last.Substring(0, dot) : last;
        }

        static string FindTextFile(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            if (Path.HasExtension(basePath) && File.Exists(basePath)) return basePath;
            foreach (string ext in s_TextExtensions)
                if (File.Exists(basePath + ext)) return basePath + ext;
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + "|" + path;
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found) return found;
            string file = type.IsAssignableFrom(typeof(TextAsset)) ? FindTextFile(path) : null;
            if (file != null) found = new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) };
            else if (type == typeof(TextAsset)) found = null;
            else found = Placeholders.Asset(type, LastSegment(path), Path.Combine(Application.dataPath, "Resources", path + ".prefab"));
            if (found != null) s_Loaded[key] = found;
            return found;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.AllLive(type).ToArray(); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<Object> list = Object.AllLive(typeof(T));
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)list[i];
            return result;
        }
    }
}
