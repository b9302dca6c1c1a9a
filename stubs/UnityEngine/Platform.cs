// A plain stand-in for the Unity engine: Application, PlayerPrefs, Screen, SystemInfo, Time, Input, Debug, IMGUI names and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    [Flags] public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    /// The device the stand-in plays: an Android phone on a local network that has granted every permission.
    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "";
        public static string streamingAssetsPath { get; internal set; } = "";
        /// <summary>
        /// Fixed at Android in this stub, unlike Unity, which reports the platform the player
        /// really runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// Only records and prints the URL, where Unity opens it in a browser or app.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (Engine.OpenedURLs) Engine.OpenedURLs.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Console.WriteLine("[Quit]");
            Engine.Quit();
        }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
        /// <summary>
        /// Always true in this stub, and RequestUserAuthorization asks nothing, unlike Unity, which
        /// reports what the user granted.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
    }

    /// Kept in the file Engine.Init names: one "key TAB kind (i or s) TAB value" a line, written at each change.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Open(string path)
        {
            lock (values)
            {
                file = path;
                values.Clear();
                if (!File.Exists(path)) return;
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] p = line.Split(new[] { '\t' }, 3);
                    if (p.Length < 3) continue;
                    string key = Unescape(p[0]);
                    if (p[1] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                    else values[key] = Unescape(p[2]);
                }
            }
        }

        static void Save()
        {
            lock (values)
            {
                if (file == null) return;
                var sb = new StringBuilder();
                foreach (var kv in values)
                {
                    if (kv.Value is int i) sb.Append(Escape(kv.Key)).Append("\ti\t").Append(i.ToString(CultureInfo.InvariantCulture)).Append('\n');
                    else sb.Append(Escape(kv.Key)).Append("\ts\t").Append(Escape((string)kv.Value)).Append('\n');
                }
                File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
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

        /// <summary>
        /// Rewrites the whole file at each change, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, object v) { lock (values) values[key] = v; Save(); }
        static T Get<T>(string key, T defaultValue) { lock (values) return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (values) return values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (values) values.Remove(key); Save(); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1125;
        public static int height { get; internal set; } = 2436;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return Engine.time; } }
        public static float timeScale = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// Fed by the start through Engine.SetTouches and Engine.SetMouse.
    public static class Input
    {
        public static int touchCount { get { return Engine.touches.Length; } }
        public static Touch GetTouch(int index) { return Engine.touches[index]; }
        public static Vector3 mousePosition { get { return Engine.mousePosition; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7, Layout = 8 }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    /// The frame's mouse event, made from what the start feeds through Engine.SetMouse (GUI coordinates: y down).
    public sealed class Event
    {
        /// <summary>
        /// Outside a fed frame this gives a new Layout event, where Unity's Event.current is null
        /// outside OnGUI.
        /// </summary>
        public static Event current { get { return Engine.currentEvent ?? new Event { type = EventType.Layout }; } }
        public EventType type;
        public Vector2 mousePosition;
    }

    public sealed class GUIStyle { }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing and is never clicked in this stub, unlike Unity, which returns true on the
        /// frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
