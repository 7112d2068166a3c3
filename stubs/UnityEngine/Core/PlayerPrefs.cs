// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.DataRoot.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, JToken> _values;

        static string FilePath => Path.Combine(Application.DataRoot, "playerprefs.json");

        internal static void Reload() { lock (gate) _values = null; }

        static Dictionary<string, JToken> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, JToken>();
                if (File.Exists(FilePath))
                {
                    try { _values = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) ?? _values; }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
                }
                return _values;
            }
        }

        /// <summary>
        /// Every set, DeleteKey and DeleteAll writes the whole file at once, where Unity keeps
        /// changes in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, JToken value) { lock (gate) { Values[key] = value; Save(); } }
        static JToken Get(string key) { lock (gate) return Values.TryGetValue(key, out var v) ? v : null; }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { var v = Get(key); return v != null && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { var v = Get(key); return v != null && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? v.Value<float>() : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { var v = Get(key); return v != null && v.Type == JTokenType.String ? v.Value<string>() : defaultValue; }
        public static bool HasKey(string key) => Get(key) != null;
        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Application.DataRoot);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }
    }
}
