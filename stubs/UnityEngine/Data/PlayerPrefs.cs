// A stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath() { return Path.Combine(Application.DataPath(), "PlayerPrefs.json"); }

        static Dictionary<string, object> Values()
        {
            string file = FilePath();
            if (values != null && loadedFrom == file) return values;
            values = new Dictionary<string, object>();
            loadedFrom = file;
            if (File.Exists(file))
            {
                try
                {
                    foreach (var pair in JObject.Parse(File.ReadAllText(file)))
                    {
                        switch (pair.Value.Type)
                        {
                            case JTokenType.Integer: values[pair.Key] = (int)pair.Value; break;
                            case JTokenType.Float: values[pair.Key] = (float)pair.Value; break;
                            case JTokenType.String: values[pair.Key] = (string)pair.Value; break;
                        }
                    }
                }
                catch (JsonException e) { Debug.LogWarning("PlayerPrefs: " + file + ": " + e.Message); }
            }
            return values;
        }

        static void Set(string key, object value)
        {
            lock (gate)
            {
                Values()[key] = value;
                // Every set and delete rewrites the whole file at once. Unity instead keeps
                // changes in memory until Save is called or the application quits, so here a
                // failing write surfaces straight from SetInt, SetFloat, SetString, DeleteKey or
                // DeleteAll.
                Write();
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Values().TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static void Write()
        {
            var obj = new JObject();
            foreach (var pair in Values())
            {
                if (pair.Value is float f) obj[pair.Key] = new JValue((double)f);
                else obj[pair.Key] = JToken.FromObject(pair.Value);
            }
            string file = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, obj.ToString());
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }

        public static bool HasKey(string key)
        {
            lock (gate) return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values().Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values().Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (gate) Write();
        }
    }
}
