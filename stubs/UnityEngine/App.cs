// Stand-in for the Unity engine (UnityEngine): application, time, logging, saved preferences, screen and quality settings, enums and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityEngine;

// Page calls, links and quitting are printed; scene loads go through the Engine.
public static class Application
{
    static string url = "";
    static int frameRate = -1;
    internal static int level = -1;
    internal static string levelName = "";

    public static int targetFrameRate { get => frameRate; set => frameRate = value; }
    /// <summary>
    /// Unity's absoluteURL is read-only; here the host sets it, a null becomes an empty string, and
    /// it stays empty until something sets it.
    /// </summary>
    public static string absoluteURL { get => url; set => url = value ?? ""; }
    /// <summary>
    /// Before the first scene load through Engine these give -1 and an empty name, whereas a Unity
    /// player always has a scene loaded.
    /// </summary>
    public static int loadedLevel => level;
    public static string loadedLevelName => levelName;

    // Always queued for the end of the current (or next) frame.
    public static AsyncOperation LoadLevelAsync(string levelName) => Engine.QueueLoad(levelName);
    public static AsyncOperation LoadLevelAsync(int index) => Engine.QueueLoad(Engine.SceneName(index));
    public static void OpenURL(string url) => Engine.Print("OpenURL: " + url);
    public static void Quit() => Engine.Print("Quit");
    public static void ExternalEval(string script) => Engine.Print("ExternalEval: " + Fold(script));

    public static void ExternalCall(string functionName, params object[] args)
    {
        string[] parts = Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a, CultureInfo.InvariantCulture));
        Engine.Print("ExternalCall: " + Fold(functionName) + (parts.Length > 0 ? "(" + string.Join(", ", parts) + ")" : ""));
    }

    static string Fold(string text) => Regex.Replace(text ?? "", @"\s+", " ").Trim();
}

// Game time (scaled) and real time, advanced by Engine.Frame.
public static class Time
{
    internal static double now = 0, unscaled = 0, levelLoad = 0;
    internal static float delta = 0f;
    static float scale = 1f;

    public static float time => (float)now;
    public static float deltaTime => delta;
    public static float timeSinceLevelLoad => (float)(now - levelLoad);
    public static float realtimeSinceStartup => (float)unscaled;
    public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
}

public static class Debug
{
    public static void Log(object message) => Engine.Print("Log: " + Text(message));
    public static void LogWarning(object message) => Engine.Print("Warning: " + Text(message));
    public static void LogError(object message) => Engine.Print("Error: " + Text(message));
    static string Text(object message) => message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
}

// Kept in memory for the run, and in a file when the start sets one, as Unity keeps them per user:
// read the first time a value is asked for or set, written on Save and when the run ends.
// Plain text, a line a key: type, key and value, split by tabs.
public static class PlayerPrefs
{
    static Dictionary<string, object> values = new Dictionary<string, object>();
    internal static string file = null;
    static bool loaded = false;

    public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
    public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
    public static void SetInt(string key, int value) => Loaded()[key] = value;
    public static void SetFloat(string key, float value) => Loaded()[key] = value;
    public static void SetString(string key, string value) => Loaded()[key] = value;
    public static bool HasKey(string key) => Loaded().ContainsKey(key);
    public static void DeleteKey(string key) => Loaded().Remove(key);
    public static void DeleteAll() => Loaded().Clear();
    static T Get<T>(string key, T defaultValue) => Loaded().TryGetValue(key, out object value) && value is T t ? t : defaultValue;

    public static void Save()
    {
        if (file == null)
            return;
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, object> pair in Loaded())
            lines.Add((pair.Value is int ? "int" : pair.Value is float ? "float" : "string") + "\t" + pair.Key + "\t"
                + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
        System.IO.File.WriteAllLines(file, lines);
    }

    static Dictionary<string, object> Loaded()
    {
        if (!loaded && file != null && System.IO.File.Exists(file))
            foreach (string line in System.IO.File.ReadAllLines(file)) {
                string[] parts = line.Split('\t', 3);
                values[parts[1]] = parts[0] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
            }
        loaded = true;
        return values;
    }
}

public static class Screen
{
    static bool locked = false;
    static int sleep = SleepTimeout.SystemSetting;

    public static bool lockCursor { get => locked; set => locked = value; }
    public static int sleepTimeout { get => sleep; set => sleep = value; }
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
}

public static class QualitySettings
{
    static int quality = 3;

    public static int GetQualityLevel() => quality;
    public static void SetQualityLevel(int index) => quality = index;
}

public static class RenderSettings
{
    static bool fogOn = false;
    static float fogEnd = 300f;

    public static bool fog { get => fogOn; set => fogOn = value; }
    public static float fogEndDistance { get => fogEnd; set => fogEnd = value; }
}

public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
public enum TextureFormat { RGB24 = 3, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute { }
