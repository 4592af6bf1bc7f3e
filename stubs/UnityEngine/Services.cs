// Stand-in for the Unity engine (UnityEngine): Time, Application, Resources, PlayerPrefs, Debug, Screen, SystemInfo, Social, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 0.02f;
        internal static float now, unscaledNow, scale = 1f;
        internal static int frames;
        internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// deltaTime is a fixed 0.02-second step times timeScale in this stub, where Unity measures
        /// the real time of the last frame; unscaledDeltaTime likewise stays at 0.02.
        /// </summary>
        public static float deltaTime => Step * scale;
        public static float unscaledDeltaTime => Step;
        public static float fixedDeltaTime => Step;
        public static float time => now;
        public static float unscaledTime => unscaledNow;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount => frames;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>
        /// platform is always WindowsEditor and systemLanguage always English here, where Unity
        /// reports the device the game runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static bool isPlaying => true;
        public static string loadedLevelName => Engine.loadedScene ?? "";
        public static void LoadLevel(string name) => Engine.RequestScene(name, false);
        public static void LoadLevel(int index) => Engine.RequestScene(Engine.SceneName(index), false);
        public static void LoadLevelAdditive(string name) => Engine.RequestScene(name, true);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Engine.RequestScene(levelName, true);
        /// <summary>
        /// OpenURL only writes the address to the log here; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
    }

    public static class Resources
    {
        static readonly string[] TextExts = { ".txt", ".json", ".csv", ".bytes", ".xml" };
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + "|" + path;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            Object res = null;
            string leaf = path.Replace('\\', '/').TrimEnd('/');
            leaf = leaf.Substring(leaf.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null) res = new TextAsset { data = File.ReadAllBytes(file), objName = leaf };
            }
            if (res == null && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                // A prefab is a ".prefab" file: JSON naming the components of the object and its children.
                var spec = Spec(path);
                if (spec.HasValue)
                {
                    var go = Engine.BuildPrefab(leaf, spec.Value, null);
                    res = type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
                }
            }
            // When nothing was found, this stub still makes a new GameObject or asset named after
            // the last path segment (never for TextAsset or component types), where Unity returns
            // null.
            if (res == null)
            {
                if (type == typeof(TextAsset)) return null;
                if (type == typeof(Object) || type == typeof(GameObject)) res = new GameObject(leaf, true);
                else if (!typeof(Component).IsAssignableFrom(type)) res = Engine.CreateAsset(type, leaf);
            }
            if (res != null) cache[key] = res;
            return res;
        }

        // The JSON of a ".prefab" file, if there is one at path.
        internal static System.Text.Json.JsonElement? Spec(string path)
        {
            string file = FindFile(path, ".prefab");
            if (file == null) return null;
            return System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)).RootElement;
        }

        // Resources paths are case-insensitive in Unity; resolve each segment ignoring case.
        internal static string FindFile(string path, params string[] exts)
        {
            if (exts.Length == 0) exts = TextExts;
            string dir = Runner.ResourcesPath;
            var parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !Directory.Exists(dir)) return null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string d = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(d))
                {
                    d = null;
                    foreach (var c in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(c), parts[i], StringComparison.OrdinalIgnoreCase)) { d = c; break; }
                    if (d == null) return null;
                }
                dir = d;
            }
            string leaf = parts[parts.Length - 1];
            foreach (var ext in exts)
                if (File.Exists(Path.Combine(dir, leaf + ext))) return Path.Combine(dir, leaf + ext);
            foreach (var f in Directory.GetFiles(dir))
                foreach (var ext in exts)
                    if (string.Equals(Path.GetFileName(f), leaf + ext, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }
    }

    /// <summary>
    /// Values live only in this in-memory dictionary and Save does nothing, so nothing outlives the
    /// process, unlike Unity, which stores them on the device.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value ?? "";
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() { }
    }

    public static class Debug
    {
        /// <summary>
        /// Every level goes to standard output behind a text prefix, and the context object is
        /// ignored.
        /// </summary>
        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        public static void Log(object message) => Write("[Log] ", message);
        public static void Log(object message, Object context) => Write("[Log] ", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogWarning(object message, Object context) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogError(object message, Object context) => Write("[Error] ", message);
        public static void LogException(Exception exception) => Write("[Error] ", exception);
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
    }

    public static class Social
    {
        internal static LocalUser user = new LocalUser();
        public static ILocalUser localUser => user;
        public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");

        internal sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id => "local";
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }
    }

    // No Java here: an object logs what it is asked to do, as "class.field" for one got from a static field.
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) => Debug.Log("AndroidJavaObject.Call: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        /// <summary>
        /// Call&lt;T&gt; always returns default(T) here without reaching any Java code.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(System.Action<bool> callback);
        bool authenticated { get; }
        string id { get; }
    }
    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }
}
