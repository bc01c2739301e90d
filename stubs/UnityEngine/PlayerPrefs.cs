// Stand-in for Unity's PlayerPrefs (UnityEngine): int, float and string values kept in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static string filePath;
        private static Store store;

        private static JsonSerializerOptions options;

        private static JsonSerializerOptions Options => options ??= new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>The file; Unity's Linux path by default. Setting it drops the cache so the next call reads that file.</summary>
        internal static string FilePath
        {
            get => filePath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                ".config", "unity3d", Application.companyName, Application.productName, "prefs");
            set
            {
                filePath = value;
                store = null;
            }
        }

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = Load();
                }
                return store;
            }
        }

        private static Store Load()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return new Store();
            }
            try
            {
                // The file is read as JSON. A prefs file that Unity wrote at the default path
                // fails to parse, the store starts empty after the warning, and the next write
                // replaces that file.
                Store loaded = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Options) ?? new Store();
                loaded.ints ??= new Dictionary<string, int>();
                loaded.floats ??= new Dictionary<string, float>();
                loaded.strings ??= new Dictionary<string, string>();
                return loaded;
            }
            catch (Exception e) when (e is JsonException || e is IOException)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                return new Store();
            }
        }

        private static void Write()
        {
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(Data, Options));
            File.Move(tmp, path, true);
        }

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            // Each set or delete writes the file at once. Unity keeps changes in memory and writes
            // them on Save or when the application quits.
            Write();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.floats[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value ?? "";
            Write();
        }

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Remove(key);
            Write();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Write();
        }

        public static void Save()
        {
            Write();
        }
    }
}
