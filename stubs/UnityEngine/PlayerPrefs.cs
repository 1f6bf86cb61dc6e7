// Stand-in for UnityEngine.PlayerPrefs: typed key/values kept in PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed partial class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static Store store;
        static string loadedFrom;
        static bool dirty;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // The store of the current persistentDataPath (reloaded when that path changes).
        static Store S
        {
            get
            {
                var path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    if (store != null && dirty) Write();
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store() : new Store();
                    loadedFrom = path;
                    dirty = false;
                }
                return store;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, options));
            dirty = false;
        }

        internal static void Flush() { lock (gate) if (store != null && dirty) Write(); }
        internal static void Unload() { lock (gate) { store = null; loadedFrom = null; dirty = false; } }

        static void Set<T>(string key, T value, Func<Store, Dictionary<string, T>> pick)
        {
            lock (gate)
            {
                var s = S;
                s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
                pick(s)[key] = value;
                dirty = true;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value, s => s.ints); }
        public static void SetFloat(string key, float value) { Set(key, value, s => s.floats); }
        public static void SetString(string key, string value) { Set(key, value ?? "", s => s.strings); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { lock (gate) return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { lock (gate) return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { lock (gate) return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { lock (gate) { var s = S; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); } }
        public static void DeleteKey(string key)
        {
            lock (gate) { var s = S; dirty |= s.ints.Remove(key) | s.floats.Remove(key) | s.strings.Remove(key); }
        }
        public static void DeleteAll() { lock (gate) { var s = S; s.ints.Clear(); s.floats.Clear(); s.strings.Clear(); dirty = true; } }
        public static void Save() { lock (gate) { var s = S; Write(); } }

        static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (o, e) => Flush(); }
    }
}
