// Stand-in for the Unity engine (UnityEngine): the player loop the host drives - scenes, frames, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

// Some game classes are internal (GameManager); the host and its tests use them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("host")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("tests")]

namespace UnityEngine;

public static class Engine
{
    public static TextWriter Out = Console.Out;
    public static float FrameTime = 1f / 30f;
    public static List<GameObject> Objects = new List<GameObject>();

    static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static List<string> sceneNames = new List<string>();
    static List<(string, AsyncOperation)> pendingLoads = new List<(string, AsyncOperation)>();
    static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
    internal static List<Object> pendingDestroys = new List<Object>();
    internal static List<Coroutine> coroutines = new List<Coroutine>();
    internal static bool building = false;
    internal static int frameCount = 0;

    public static void Print(string line) => Out.WriteLine(line);
    public static void LoadScene(string name) => Load(name, null);

    // A scene's index is its registration order.
    public static void RegisterScene(string name, Action build)
    {
        if (!scenes.ContainsKey(name)) sceneNames.Add(name);
        scenes[name] = build;
    }

    // One frame: times, Start, Update, coroutines, then pending destroys and a pending scene load.
    public static void Frame()
    {
        frameCount++;
        // Both clocks move by the fixed FrameTime each frame, so realtimeSinceStartup counts
        // frames rather than following the wall clock as in Unity, and deltaTime changes only
        // through timeScale.
        Time.unscaled += FrameTime;
        Time.delta = FrameTime * Time.timeScale;
        Time.now += Time.delta;
        foreach (MonoBehaviour mb in Running())
            if (!mb.started && mb.Live)
            {
                mb.started = true;
                Call(mb, "Start", null);
            }
        foreach (MonoBehaviour mb in Running())
            if (mb.started && mb.Live) Call(mb, "Update", null);
        foreach (Coroutine co in coroutines.ToArray())
            if (co.Ready()) co.Step();
        coroutines.RemoveAll(c => c.done);
        while (pendingDestroys.Count > 0)
        {
            Object[] batch = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object obj in batch) obj.DestroyNow();
        }
        var loads = pendingLoads.ToArray();
        pendingLoads.Clear();
        foreach (var (name, op) in loads) Load(name, op);
    }

    internal static AsyncOperation QueueLoad(string name)
    {
        AsyncOperation op = new AsyncOperation();
        pendingLoads.Add((name, op));
        return op;
    }

    internal static string SceneName(int index) =>
        index >= 0 && index < sceneNames.Count ? sceneNames[index] : index.ToString(CultureInfo.InvariantCulture);

    static void Load(string name, AsyncOperation op)
    {
        if (name == null || !scenes.TryGetValue(name, out Action build))
        {
            Print("Error: Level '" + name + "' couldn't be loaded");
            return;
        }
        foreach (GameObject go in Objects.ToArray())
            if (!go.Kept) go.DestroyNow();
        building = true;
        try { build(); }
        catch (Exception e) { Error(e); }
        finally { building = false; }
        Application.level = sceneNames.IndexOf(name);
        Application.levelName = name;
        Time.levelLoad = Time.now;
        foreach (GameObject go in Objects.ToArray())
            if (go.asleep)
            {
                go.asleep = false;
                go.Wake();
            }
        Print("Scene loaded: " + name);
        if (op != null) op.done = true;
    }

    static List<MonoBehaviour> Running()
    {
        List<MonoBehaviour> list = new List<MonoBehaviour>();
        foreach (GameObject go in Objects.ToArray())
            if (go.activeInHierarchy) list.AddRange(go.GetComponents<MonoBehaviour>());
        return list;
    }

    internal static void Error(Exception e)
    {
        while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
        Print("Error: " + e.Message);
    }

    // The method on the class or its bases, any visibility, taking no argument or one (others optional).
    internal static MethodInfo FindMethod(Type type, string name)
    {
        string key = type.AssemblyQualifiedName + ":" + name;
        if (methods.TryGetValue(key, out MethodInfo found)) return found;
        for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                ParameterInfo[] ps = m.GetParameters();
                bool callable = m.Name == name && !m.IsGenericMethodDefinition && found == null;
                for (int i = 1; i < ps.Length; i++) callable &= ps[i].IsOptional;
                if (callable) found = m;
            }
        return methods[key] = found;
    }

    // Calls with value as the argument (converted from a string, or the default for null);
    // an exception is printed and gives null.
    internal static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
    {
        try
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                object v = i == 0 ? value : null;
                if (v == null)
                    args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : t.IsValueType ? Activator.CreateInstance(t) : null;
                else if (!t.IsInstanceOfType(v) && v is IConvertible && typeof(IConvertible).IsAssignableFrom(t))
                    args[i] = Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
                else
                    args[i] = v;
            }
            return m.Invoke(mb, args);
        }
        catch (Exception e)
        {
            Error(e);
            return null;
        }
    }

    // A message to one behaviour; a returned IEnumerator runs as a coroutine.
    internal static bool Call(MonoBehaviour mb, string name, object value)
    {
        MethodInfo m = FindMethod(mb.GetType(), name);
        if (m != null && Invoke(mb, m, value) is IEnumerator routine) mb.Begin(routine, null);
        return m != null;
    }

    internal static void Send(GameObject go, bool broadcast, string name, object value, SendMessageOptions options)
    {
        List<GameObject> targets = new List<GameObject> { go };
        if (broadcast)
        {
            go.Collect(targets = new List<GameObject>());
            targets.RemoveAll(o => o != go && !o.activeInHierarchy);
        }
        bool found = false;
        foreach (GameObject target in targets)
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                found |= Call(mb, name, value);
        if (!found && options == SendMessageOptions.RequireReceiver) Print("Error: SendMessage " + name + " has no receiver!");
    }
}
