// Stand-in for the Unity engine (not rebuilt): PlayerPrefs (a JSON file), JsonUtility, Resources, Application, SystemInfo
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // Kept in <persistentDataPath>/PlayerPrefs.json, written on every change so a new process sees it.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static Store store;
        static string file;
        static Store S { get { if (store == null) Load(); return store; } }

        internal static void Load()
        {
            file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            try { store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), opts) : null; } catch (Exception) { store = null; }
            store = store ?? new Store();
        }
        static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(S, opts));

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { S.ints[key] = value; Save(); }
        public static bool HasKey(string key) => S.ints.ContainsKey(key);
        public static void DeleteKey(string key) { S.ints.Remove(key); Save(); }
    }

    // Unity's JsonUtility writes and reads the serialized fields only, never properties.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(opts) { WriteIndented = true };

        static void FieldsOnly(JsonTypeInfo ti)
        {
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            for (int i = ti.Properties.Count - 1; i >= 0; i--)
                if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) ti.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : opts);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, opts);
    }

    // Reads Resources/ beside the program: Load<Sprite>("Balls/03") finds Resources/Balls/03.* and names the Sprite "03".
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Reset() => cache.Clear();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files) if (!f.EndsWith(".meta") && Make(typeof(T), f) is T t) return t;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            var list = new List<T>();
            if (!Directory.Exists(dir)) return list.ToArray();
            var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            files.Sort((a, b) => string.CompareOrdinal(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b)));
            foreach (var f in files) if (!f.EndsWith(".meta") && Make(typeof(T), f) is T t) list.Add(t);
            return list.ToArray();
        }

        static Object Make(Type t, string file)
        {
            var key = t.Name + "|" + file;
            if (cache.TryGetValue(key, out var o)) return o;
            var name = Path.GetFileNameWithoutExtension(file);
            // No pixels are loaded: a PNG gives only its width and height from the header, and any
            // other file gives a 100 by 100 texture, while Unity loads the image itself.
            int w = 100, h = 100;
            var b = File.ReadAllBytes(file);
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            var tex = new Texture2D(w, h) { name = name };
            if (t == typeof(Sprite) || t == typeof(Object)) o = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Texture2D) || t == typeof(Texture)) o = tex;
            else if (t == typeof(AudioClip)) o = AudioClip.Create(name, 0, 1, 44100, false);
            if (o != null) o.name = name;
            return cache[key] = o;
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                if (d.Length > 1) d = d.TrimEnd('/', '\\');
                Directory.CreateDirectory(d);
                return d;
            }
        }
        public static NetworkReachability internetReachability => EngineHost.Reachability;
        /// <summary>
        /// Only prints the address through the host, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print("[url] " + url);
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => Runtime.memorySize;
        public static bool supportsImageEffects => Runtime.imageEffects;
    }
}
