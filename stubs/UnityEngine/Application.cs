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
        // Every frame is one fixed step of 0.02 s.
        const float step = 0.02f;
        static double t;
        public static float time => (float)t;
        internal static bool Reached(float due) => t >= due - 1e-4;
        public static float deltaTime => step;
        public static float fixedDeltaTime => step;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Here this follows the same stepped game time as Time.time, whereas Unity's
        /// realtimeSinceStartup reports real elapsed time regardless of frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)t;
        internal static void Advance() { frameCount++; t += step; }
        internal static void Reset() { t = 0; frameCount = 0; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 x 720 here, whereas Unity reports the current window or display
        /// resolution.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.persistentDataPath); return Engine.persistentDataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL and Quit only log here; Unity opens the URL with the system handler, and Quit
        /// closes a built player.
        /// </summary>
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
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Math.Max(0, Math.Min(index, names.Length - 1));
        public static int GetQualityLevel() => level;
    }

    // Ints and strings in memory; Save writes persistentDataPath/playerprefs.txt, read back on first use after a start or Engine.Reset.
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
                        prefs[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }
        internal static void Unload() => prefs = null;
        public static void SetInt(string key, int value) => P[key] = value;
        public static void SetString(string key, string value) => P[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void Save()
        {
            var lines = P.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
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
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception)
        {
            Engine.exceptions.Add(exception);
            var line = "[Exception] " + exception.GetType().Name + ": " + exception.Message;
            Engine.log.Add(line);
            if (Engine.echo) Console.WriteLine("[Exception] " + exception);
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out var p) ? p : null;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max == min ? min : max > min ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        public static Vector2 insideUnitCircle
        {
            get { double a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
    }
}
