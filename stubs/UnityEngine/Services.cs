// Stand-in for Unity's Time, Screen, Debug, PlayerPrefs, SystemInfo, Application and Resources (the engine
// is not available here). Time runs on the frame loop's fixed step; PlayerPrefs live in a file in the data
// folder; scenes load through the builders registered with EngineLoop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This is the simulated game time, not wall-clock time as in Unity, so it only grows as
        /// the frame loop advances.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get { return EngineLoop.FrameCount; } }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += step;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// Plain fields with a fixed default size, while Unity's Screen.width and Screen.height are
        /// read-only and follow the real window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public interface ILogger
    {
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
    }

    /// <summary>Writes to standard output; errors are also kept in EngineLoop.Errors.</summary>
    public static partial class Debug
    {
        class Logger : ILogger
        {
            public void Log(string tag, object message) { Debug.Log(tag + ": " + message); }
            public void LogWarning(string tag, object message) { Debug.LogWarning(tag + ": " + message); }
            public void LogError(string tag, object message) { Debug.LogError(tag + ": " + message); }
        }

        public static readonly ILogger logger = new Logger();
        public static bool Quiet;

        static void Write(string prefix, object message)
        {
            if (!Quiet) Console.WriteLine(prefix + message);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message)
        {
            EngineLoop.Errors.Add(Convert.ToString(message));
            Write("Error: ", message);
        }
        public static void LogException(Exception e)
        {
            EngineLoop.Errors.Add(e.ToString());
            Write("Exception: ", e);
        }
    }

    /// <summary>Kept in the file "playerprefs.txt" of the data folder; written by Save and on quit.</summary>
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Settings.DataFolder, "playerprefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }

        /// <summary>Reads the file again, dropping unsaved changes.</summary>
        public static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom)) return;
            foreach (string line in File.ReadAllLines(loadedFrom))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                switch (parts[0])
                {
                    case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
                    case "f": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
                    default: values[key] = text; break;
                }
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>The stored keys (for the host's "prefs" command).</summary>
        public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(p => p.Key); }
    }

    public static partial class SystemInfo
    {
        /// <summary>An id made once for the data folder and kept in it.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Settings.DataFolder, "device-id.txt");
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English }

    public static partial class Application
    {
        /// <summary>
        /// Always reports LinuxPlayer, whatever the machine, while Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string loadedLevelName { get { return EngineLoop.LoadedScene; } }
        public static string persistentDataPath { get { return Settings.DataFolder; } }
        /// <summary>
        /// A settable field fixed to English here; in Unity systemLanguage is read-only and follows
        /// the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability
        {
            get { return Settings.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void LoadLevel(string name) { EngineLoop.LoadScene(name); }
        public static void LoadLevel(int index) { EngineLoop.LoadScene(EngineLoop.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.LoadScene(name); }
        public static void Quit() { EngineLoop.Quit(); }
        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it in the system browser.
            Debug.Log("OpenURL " + url);
        }
    }

    public partial class TextAsset : Object
    {
        public string text { get; private set; }
        /// <summary>
        /// The bytes are the UTF-8 encoding of the text read from the file, not the file's raw
        /// bytes as in Unity.
        /// </summary>
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Text files come from 004_AltaDor/Resources; prefabs from the builders the host registers.</summary>
    public static partial class Resources
    {
        /// <summary>The Resources folder (found upwards from the working folder, the program and this source file).</summary>
        public static string Folder
        {
            get
            {
                foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory, SourceFolder() })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "004_AltaDor", "Resources");
                        if (Directory.Exists(candidate)) return candidate;
                    }
                }
                return Path.Combine(Environment.CurrentDirectory, "004_AltaDor", "Resources");
            }
        }

        /// <summary>This file's folder at build time (for builds whose output lies outside the tree).</summary>
        static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

        public static Object Load(string path)
        {
            Object asset = EngineLoop.LoadResource(path);
            if (asset != null) return asset;
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            // Image files give an empty 1x1 texture named after the path, whereas Unity loads the
            // actual image.
            if (file.EndsWith(".png") || file.EndsWith(".jpg")) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
    }
}
