// Stands in for Unity's Time, Input, Screen, Application, PlayerPrefs and Debug: a fixed frame time,
// input the host sets for one frame, a 2048x1536 screen, and PlayerPrefs kept in a file the host names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        private static int _frame;
        public static float deltaTime => FrameTime;
        public static float unscaledDeltaTime => FrameTime;
        public static float time => _frame * FrameTime;
        public static int frameCount => _frame;
        internal static void Reset() { _frame = 0; }
        internal static void Advance() { _frame++; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        private static bool _mouseDown;
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        /// <summary>The host's touch at pixel x, y (origin bottom-left) for the next frame.</summary>
        public static void SetTouch(float x, float y) { mousePosition = new Vector3(x, y, 0); _mouseDown = true; }
        /// <summary>The host's key press for the next frame.</summary>
        public static void SetKeyDown(KeyCode key) => _keysDown.Add(key);
        internal static void EndFrame() { _mouseDown = false; _keysDown.Clear(); }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width => 2048;
        public static int height => 1536;
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, tvOS = 31 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        /// <summary>The system's language, read from the machine's UI culture (LANG); tests may set it.</summary>
        public static SystemLanguage systemLanguage { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "en" => SystemLanguage.English, "fr" => SystemLanguage.French, "it" => SystemLanguage.Italian,
            "de" => SystemLanguage.German, "es" => SystemLanguage.Spanish, "zh" => SystemLanguage.Chinese, _ => SystemLanguage.Unknown
        };
        /// <summary>
        /// This is always LinuxPlayer, whatever machine runs the code, unlike Unity, which reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();
        private static string _file;

        /// <summary>Names the file that keeps the prefs from one run to the next (the host's --prefs), and reads it.</summary>
        public static void UseFile(string path)
        {
            _file = path;
            _values = path != null && File.Exists(path) && new FileInfo(path).Length > 0
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }

        private static void Set(string key, object value) => _values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            _values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        public static void DeleteAll() => _values.Clear();
        public static void Save()
        {
            // With no file named, Save keeps nothing, unlike Unity, which writes the prefs to the
            // platform's own store.
            if (_file != null) File.WriteAllText(_file, JsonSerializer.Serialize(_values));
        }
    }

    public static class Debug
    {
        /// <summary>Where the game's log lines go; the host keeps them off the player's screen unless asked.</summary>
        public static TextWriter Output { get; set; } = TextWriter.Null;
        public static readonly List<string> Errors = new List<string>();
        public static void Log(object message) => Output.WriteLine(message);
        public static void LogWarning(object message) => Output.WriteLine("warning: " + message);
        public static void LogError(object message) { Errors.Add(message?.ToString()); Console.Error.WriteLine("error: " + message); }
    }
}

namespace UnityEngine
{
    public enum CursorMode { Auto, ForceSoftware }

    /// <summary>No pointer is drawn here: the cursor the game asks for is only kept.</summary>
    public static class Cursor
    {
        public static Texture2D Texture { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Texture = texture; }
    }

    /// <summary>The editor's guide lines: nothing is drawn outside the editor.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
