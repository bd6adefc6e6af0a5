// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a JSON file so progress lasts between runs.
// File: PlayerPrefs.FilePath (host/tests may set it; setting reloads), else env UNITY_PLAYERPREFS, else ./playerprefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
        static string filePath;
        static Store store;

        // Engine.Reset: read the file again on next use, as a new process would.
        static PlayerPrefs() { Engine.Resetting += () => { lock (gate) store = null; }; }

        public static string FilePath
        {
            get { lock (gate) { EnsureLoaded(); return filePath; } }
            set { lock (gate) { filePath = Path.GetFullPath(value); Load(); } }
        }

        static void EnsureLoaded()
        {
            if (store != null) return;
            if (filePath == null)
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                filePath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "playerprefs.json" : env);
            }
            Load();
        }

        static void Load()
        {
            store = null;
            if (File.Exists(filePath))
            {
                try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(filePath), jsonOptions); }
                catch (Exception e) { Console.Out.WriteLine("[Warning] PlayerPrefs: cannot read " + filePath + ": " + e.Message); }
            }
            store ??= new Store();
            store.ints ??= new Dictionary<string, int>();
            store.strings ??= new Dictionary<string, string>();
        }

        /// <summary>
        /// Set, DeleteKey and DeleteAll call this after each change, so every change reaches the
        /// file at once. Unity instead keeps changes in memory until PlayerPrefs.Save is called or
        /// the application quits.
        /// </summary>
        static void Write()
        {
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string tmp = filePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(store, jsonOptions));
            File.Move(tmp, filePath, true);
        }

        static void Set<T>(string key, T value, Func<Store, Dictionary<string, T>> into)
        {
            lock (gate)
            {
                EnsureLoaded();
                store.ints.Remove(key);
                store.strings.Remove(key);
                into(store)[key] = value;
                Write();
            }
        }

        static T Get<T>(string key, T fallback, Func<Store, Dictionary<string, T>> from)
        {
            lock (gate)
            {
                EnsureLoaded();
                return from(store).TryGetValue(key, out T v) ? v : fallback;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value, s => s.ints);
        public static void SetString(string key, string value) => Set(key, value ?? "", s => s.strings);

        public static int GetInt(string key) => Get(key, 0, s => s.ints);
        public static int GetInt(string key, int fallback) => Get(key, fallback, s => s.ints);
        public static string GetString(string key) => Get(key, "", s => s.strings);
        public static string GetString(string key, string fallback) => Get(key, fallback, s => s.strings);

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                EnsureLoaded();
                return store.ints.ContainsKey(key) || store.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                EnsureLoaded();
                bool removed = store.ints.Remove(key) | store.strings.Remove(key);
                if (removed) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                EnsureLoaded();
                store = new Store();
                Write();
            }
        }
    }
}
