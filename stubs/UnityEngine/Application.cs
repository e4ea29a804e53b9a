// Stand-in for Unity's engine: Time, Screen, Application, SystemInfo, QualitySettings, PlayerPrefs, Debug, Resources, Random.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float _fixed = 0.02f, _scale = 1f;
        static double t, ut;
        public static float time => (float)t;
        internal static bool Reached(float due) => t >= due - 1e-4;
        public static float deltaTime => _fixed * _scale;
        public static float fixedDeltaTime { get => _fixed; set => _fixed = Math.Max(0.0001f, value); }
        public static float timeScale { get => _scale; set => _scale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)ut;
        internal static void Advance() { frameCount++; t += deltaTime; ut += _fixed; }
        internal static void Reset() { t = ut = 0; frameCount = 0; _fixed = 0.02f; _scale = 1f; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.persistentDataPath); return Engine.persistentDataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(f)) return File.ReadAllText(f).Trim();
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(f, id);
                return id;
            }
        }
    }

    public static class QualitySettings
    {
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Math.Max(0, Math.Min(index, names.Length - 1));
        public static int GetQualityLevel() => level;
    }

    // In memory; Save writes persistentDataPath/playerprefs.txt, read back on first use after a start or Engine.Reset.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, object> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length < 3) continue;
                        var key = Uri.UnescapeDataString(p[1]); var v = Uri.UnescapeDataString(p[2]);
                        prefs[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }
        internal static void Unload() => prefs = null;
        public static void SetInt(string key, int value) => P[key] = value;
        public static void SetFloat(string key, float value) => P[key] = value;
        public static void SetString(string key, string value) => P[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => P.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteKey(string key) => P.Remove(key);
        public static void DeleteAll() => P.Clear();
        public static void Save()
        {
            var lines = P.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                                       Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            var line = "[" + kind + "] " + (message ?? "Null");
            Engine.log.Add(line);
            if (Engine.echo) Console.WriteLine(line);
        }
        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            Engine.exceptions.Add(exception);
            var line = "[Exception] " + exception.GetType().Name + ": " + exception.Message;
            Engine.log.Add(line);
            if (Engine.echo) Console.WriteLine("[Exception] " + exception);
        }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out var p) ? p : null;
        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is T t) return t;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(Object)g.GetComponent(typeof(T));
            return null;
        }
        public static Object Load(string path, Type type)
        {
            var o = Load(path);
            if (o == null || type.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }
        public static T[] LoadAll<T>(string path) where T : Object =>
            Engine.prefabs.Where(kv => kv.Key.StartsWith(path.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase) || path == "")
                .Select(kv => Load<T>(kv.Key)).Where(x => x != null).ToArray();
        public static void UnloadUnusedAssets() { }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        static int _seed;
        public static void InitState(int seed) { _seed = seed; rng = new System.Random(seed); }
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max == min ? min : max > min ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        public static Vector2 insideUnitCircle
        {
            get { double a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
    }
}
