// Stand-in for the Unity engine (UnityEngine): time, screen, application, saved preferences,
// JsonUtility, the log, input and the yield instructions. Time advances by a fixed 1/60 s per frame
// of the host's loop, so runs are repeatable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float timeScale { get; set; } = 1;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime => FrameTime * timeScale;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += FrameTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 720 by 1280 unless the host sets it; Unity reports the device's
        /// real size and offers no setter.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>The saved-data folder; the setting UNITY_PERSISTENT_DATA_PATH points it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "puzzle-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; }
        /// <summary>
        /// A fixed string, whereas Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static bool isPlaying => true;

        /// <summary>The device language; the setting UNITY_SYSTEM_LANGUAGE names another.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;

        /// <summary>
        /// Only reports the address to the host and opens nothing, unlike Unity, which opens it in
        /// the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => StandIn.Host.Report("open url: " + url);

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        public static void Quit() => StandIn.Host.Quit();

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Logged(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }

    /// <summary>Saved preferences, kept as JSON in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static bool dirty;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                                : p.Value.TryGetInt32(out int i) ? i : (object)p.Value.GetSingle();
                return values;
            }
        }

        static void Set(string key, object value) { Values[key] = value; dirty = true; }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }

        public static void Save()
        {
            if (!dirty) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
            dirty = false;
        }

        /// <summary>Forgets what is held in memory, so the next read loads the file (a new start).</summary>
        internal static void Reload() { values = null; dirty = false; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Serialization.ReadValue(doc.RootElement, type, null);
        }

        /// <summary>
        /// prettyPrint is ignored here, so the output is never indented, while Unity indents the
        /// JSON when it is true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Serialization.Write(sb, obj, obj.GetType());
            return sb.ToString();
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>The log goes to standard error, so that standard output holds the screen.</summary>
    public static class Debug
    {
        public static bool quiet = Environment.GetEnvironmentVariable("UNITY_LOG") != "1";

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Application.Logged(text, type);
            if (!quiet || type == LogType.Error || type == LogType.Exception) Console.Error.WriteLine("[" + type + "] " + text);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>A touch screen with one finger, fed by the host; the mouse mirrors the finger.</summary>
    public static class Input
    {
        internal static Touch? finger;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches => finger.HasValue ? new[] { finger.Value } : new Touch[0];
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until - 1e-4f;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public event Action<AsyncOperation> completed;
        internal void Complete() => completed?.Invoke(this);
        public bool isDone => done();
    }
}
