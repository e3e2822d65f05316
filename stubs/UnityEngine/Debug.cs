// Stand-in for UnityEngine.Debug, Application and PlayerPrefs: logging to the console, a settable
// data path, Quit, and PlayerPrefs persisted to a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.RaiseLog(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        /// <summary>
        /// Both draw methods do nothing here, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    public enum RuntimePlatform { WindowsPlayer, WindowsEditor, LinuxPlayer, WebGLPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>The project's Assets folder; the host sets it (Data/ lives beside it).</summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "LabApp");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isQuitting { get; private set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string productName { get; set; } = "LabApp";
        public static string version => "1.0";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event System.Action quitting;
        /// <summary>
        /// The stack trace handed to handlers is always empty here, while Unity passes the trace of
        /// the logging call.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        /// <summary>
        /// Quit here only sets isQuitting, logs and raises quitting, and the process keeps running,
        /// unlike a Unity player, which closes.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var i = line.IndexOf('=');
                        if (i > 0) values[Uri.UnescapeDataString(line[..i])] = Uri.UnescapeDataString(line[(i + 1)..]);
                    }
                return values;
            }
        }

        /// <summary>
        /// Each Set, DeleteKey and DeleteAll rewrites the whole file at once here, unlike Unity,
        /// which writes PlayerPrefs to disk on Save or on quit.
        /// </summary>
        static void Put(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetFloat(string key, float v) => Put(key, v.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetInt(string key, int v) => Put(key, v.ToString());
        public static void SetString(string key, string v) => Put(key, v);
        public static float GetFloat(string key, float def = 0f) => Values.TryGetValue(key, out var s) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : def;
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var s) && int.TryParse(s, out var i) ? i : def;
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var s) ? s : def;
    }
}
