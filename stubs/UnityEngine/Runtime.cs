// Stand-in for the Unity engine API: Time, Application, Debug, Input, Screen, PlayerPrefs (driven by the Engine loop and the host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledDeltaTime, s_RealtimeSinceStartup, s_FixedTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return s_RealtimeSinceStartup; } }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range."); s_TimeScale = value; }
        }
    }

    public static class Application
    {
        internal static string s_PersistentDataPath = "";
        internal static string s_DataPath = "";

        public static string persistentDataPath { get { Engine.EnsureInit(); return s_PersistentDataPath; } }
        public static string dataPath { get { Engine.EnsureInit(); return s_DataPath; } }
        /// <summary>
        /// Fixed to Android and to not running in the editor in this stub, whereas Unity reports
        /// the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return !Engine.HasQuit; } }
        /// <summary>
        /// A plain writable field with a fixed default here, whereas in Unity version is read-only
        /// and comes from the player settings.
        /// </summary>
        public static string version = "1.0.0";
        public static bool runInBackground;

        public static void Quit() { Engine.RequestQuit(); }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, string message)
        {
            Console.Out.WriteLine("[" + type + "] " + message);
        }
        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        /// <summary>
        /// The context object is ignored in this stub, whereas Unity uses it to link the message to
        /// that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, Str(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, Str(message)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Str(message)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 and writable in this stub, whereas Unity's read-only values report
        /// the actual screen or window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static GameObject s_TapTarget;
        static bool s_Mouse, s_MouseDown, s_MouseUp;
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();

        internal static void SetMouse(bool down)
        {
            if (down) { s_Mouse = true; s_MouseDown = true; }
            else { s_Mouse = false; s_MouseUp = true; }
        }
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down) { s_Keys.Add(key); s_KeysDown.Add(key); }
            else { s_Keys.Remove(key); s_KeysUp.Add(key); }
        }
        internal static void EndFrame()
        {
            s_MouseDown = s_MouseUp = false;
            s_KeysDown.Clear();
            s_KeysUp.Clear();
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false in this stub, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key) || (key == KeyCode.Mouse0 && s_Mouse); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key) || (key == KeyCode.Mouse0 && s_MouseDown); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key) || (key == KeyCode.Mouse0 && s_MouseUp); }
    }

    // Kept in a file under persistentDataPath; each change is written at once.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        s_Values[key] = p[0] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            if (s_Values == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_Values)
            {
                string kind = kv.Value is int ? "i" : "s";
                string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString());
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }
}
