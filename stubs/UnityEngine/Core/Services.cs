// Stand-in for the Unity engine (not Unity's code): Time, Input, Screen, Application, SystemInfo,
// PlayerPrefs and Debug. The host example or a test sets what a device would (keys, touches,
// mouse, gyroscope, screen size, language, data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Time
    {
        /// <summary>Stand-in only: the fixed length of a frame.</summary>
        public static float frameStep = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Gives the scaled game time built from fixed frame steps; Unity's realtimeSinceStartup is
        /// real elapsed time and ignores timeScale.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Each frame lasts frameStep times timeScale; Unity measures deltaTime from the real time
        /// that passed.
        /// </summary>
        internal static void Advance() { deltaTime = frameStep * timeScale; time += deltaTime; frameCount++; }
        internal static void ResetTime() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; frameStep = 1f / 30f; }
    }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed partial class Gyroscope
    {
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
    }

    public static partial class Input
    {
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        private static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }

        /// <summary>Stand-in only: the key goes down for the next frame, then up.</summary>
        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); s_KeysHeld.Add(key); }
        /// <summary>Stand-in only: the mouse button state from the next frame on.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (s_Mouse[button] == pressed) return;
            s_Mouse[button] = pressed;
            if (pressed) s_MouseDown[button] = true; else s_MouseUp[button] = true;
        }
        /// <summary>Stand-in only: the touches the next frame sees.</summary>
        public static void SetTouches(params Touch[] value) { s_Touches = value ?? new Touch[0]; }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_KeysHeld.Clear();
            Array.Clear(s_MouseDown, 0, 3);
            Array.Clear(s_MouseUp, 0, 3);
        }
        internal static void ResetInput()
        {
            EndFrame();
            Array.Clear(s_Mouse, 0, 3);
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            gyro.attitude = Quaternion.identity;
            gyro.enabled = false;
        }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static partial class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 400f;
        public static bool fullScreen = true;
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English, French, German, Italian, Japanese, Spanish }

    public static partial class Application
    {
        private static string s_PersistentDataPath;

        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

        /// <summary>Stand-in: a folder the host or a test chooses (default: a folder under the
        /// system's temporary folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "photosphere-data");
                return s_PersistentDataPath;
            }
            set
            {
                s_PersistentDataPath = Path.GetFullPath(value);
                Directory.CreateDirectory(s_PersistentDataPath);
                PlayerPrefs.Reload();
            }
        }

        /// <summary>Stand-in only: every URL asked to open, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// Only records the URL; Unity opens it with the platform's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }

        /// <summary>Stand-in only: set once Quit was asked; the host ends its loop.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Unity closes the player here; this stub only raises a flag and writes PlayerPrefs, and
        /// the host stops its own loop.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public static partial class SystemInfo
    {
        public static bool supportsGyroscope = true;
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder; every change is written at once.</summary>
    public static partial class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload() { s_Values = null; }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    string path = FilePath;
                    s_Values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Every set rewrites the whole JSON file at once; Unity keeps changes in memory until Save
        /// or quit and stores them in a platform location such as the registry or a plist.
        /// </summary>
        private static void Set(string key, string value) { Values[key] = value; Save(); }
        private static string Get(string key, char kind)
        {
            return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save()
        {
            if (s_Values == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values));
        }
    }

    /// <summary>
    /// Only two kinds, with Warning at 1; Unity's LogType also has Assert, Log and Exception, and
    /// its Warning is 2.
    /// </summary>
    public enum LogType { Error, Warning}

    /// <summary>Writes to the standard error stream; the last messages are kept for a test to read.</summary>
    public static partial class Debug
    {
        /// <summary>Stand-in only: every message logged, with its kind.</summary>
        public static readonly List<KeyValuePair<LogType, string>> messages = new List<KeyValuePair<LogType, string>>();
        /// <summary>Stand-in only: print to the console (stderr) or not.</summary>
        public static bool printToConsole = true;

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            messages.Add(new KeyValuePair<LogType, string>(type, text));
            if (messages.Count > 1000) messages.RemoveAt(0);
            if (printToConsole) Console.Error.WriteLine("[" + type + "] " + text);
        }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        /// <summary>
        /// The context object is ignored; in Unity it is the object that the Console entry points
        /// at.
        /// </summary>
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
    }
}
