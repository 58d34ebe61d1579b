// Stand-in for the Unity engine: PlayerPrefs, the player's saved settings, kept in the file
// PlayerPrefs.json under Application.persistentDataPath (written at each change and at Save).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, string[]> s_Values;   // key -> { "int"|"float"|"string", value }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string[]>();
                    if (File.Exists(FilePath))
                    {
                        try { s_Values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? s_Values; }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
                return s_Values;
            }
        }

        static void Set(string key, string type, string value)
        {
            lock (s_Lock)
            {
                Values[key] = new[] { type, value };
                // Each change rewrites the whole file at once, unlike Unity, which keeps changes
                // in memory and writes them to disk only at Save or when the application quits.
                Write();
            }
        }

        static string Get(string key, string type)
        {
            lock (s_Lock)
            {
                string[] v;
                return Values.TryGetValue(key, out v) && v.Length == 2 && v[0] == type ? v[1] : null;
            }
        }

        static void Write() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }

        public static void Save() { lock (s_Lock) Write(); }
    }
}
