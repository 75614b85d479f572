// Stand-in for the Unity engine's services the game calls: Time, Application, Handheld, Screen,
// PlayerPrefs (kept in a file), Resources (the start's prefab table, JSON data, blank placeholder
// art), JsonUtility, SceneManager, WWW/WWWForm, and Unity Analytics (printed, not sent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        private static Assembly Game => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");

        public static string version => Game?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? string.Empty;

        public static string productName => Game?.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty;

        /// <summary>
        /// Only prints the address; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("URL opened: " + url);
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // Prints the path and returns at once; no movie plays.
            Engine.Print("movie played: " + path);
            return true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, unlike Unity, which reports the real display.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> values;

        /// <summary>The file the prefs live in: the working folder by default.</summary>
        public static string FilePath { get; set; } = "SickGod.prefs";

        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return values;
            }
        }

        /// <summary>Forgets what was read, so the next call reads FilePath again.</summary>
        public static void Reload() => values = null;

        private static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            // Each set writes the whole file at once, whereas Unity writes to disk on Save or on
            // quit.
            Save();
        }

        private static string Get(string key, string type) =>
            Values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString());
        public static void SetString(string key, string value) => Set(key, "string", value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The Resources folder the game's data was copied to.</summary>
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject)) return prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(DataFolder, path + ".json");
                if (!File.Exists(file)) return null;
                // Each call builds a new instance from the JSON file, unlike Unity, which hands
                // back the same loaded asset.
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = last;
                return so;
            }
            // Sprites and clips are blank placeholders named after the last path part, not loaded
            // art or sound.
            if (type == typeof(Sprite)) return Sprite.Create(last);
            if (type == typeof(AudioClip)) return AudioClip.Create(last, 44100, 1, 44100, false);
            return null;
        }

        /// <summary>
        /// Returns an empty operation and unloads nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            Read(doc.RootElement, objectToOverwrite.GetType(), objectToOverwrite);
        }

        private static object Read(JsonElement e, Type type, object target)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.Null ? null : e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt32());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(elementType, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Read(items[i], elementType, null), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, type.GetGenericArguments()[0], null));
                return list;
            }
            object obj = target ?? (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
                    if (serialized && e.TryGetProperty(f.Name, out JsonElement value)) f.SetValue(obj, Read(value, f.FieldType, null));
                }
            }
            return obj;
        }
    }

    public static class WWW
    {
        /// <summary>
        /// The encoding argument is ignored; the text is always encoded as UTF-8.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => System.Net.WebUtility.UrlEncode(s);
    }

    public class WWWForm
    {
        /// <summary>The form's fields in order, with their contents.</summary>
        public readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value)));

        /// <summary>
        /// The file name is dropped, unlike Unity's form, which sends it with the data.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => Engine.SceneName(buildIndex);
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            // The event is printed and always reported as Ok; nothing is sent.
            Engine.Print("analytics: " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}
