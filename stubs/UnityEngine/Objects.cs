// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

// A destroyed object equals null and is false in a test.
public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; } = "";

    static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    /// <summary>
    /// Equality is by reference here, so a destroyed object's Equals(null) is false; Unity's Equals
    /// treats a destroyed object as equal to null, as == does.
    /// </summary>
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();
    internal virtual void DestroyNow() => destroyed = true;

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj) Engine.pendingDestroys.Add(obj);
    }

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target is Component c ? c.gameObject : target as GameObject;
        // Any object is marked kept here, child or root, and a child also counts as kept through
        // Kept when an ancestor is; Unity accepts only root objects, or components on them, and
        // only warns for others.
        if (go) go.kept = true;
    }

    // The first component of that type on an active object.
    public static Object FindObjectOfType(Type type)
    {
        foreach (GameObject go in Engine.Objects)
            if (go.activeInHierarchy && go.GetComponent(type) is Component c) return c;
        return null;
    }
}

public sealed class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool kept, asleep = Engine.building;
    bool active = true;
    Transform t = new Transform();

    public GameObject(string name)
    {
        this.name = name;
        t.gameObject = this;
        components.Add(t);
        Engine.Objects.Add(this);
    }

    public Transform transform => t;
    /// <summary>
    /// Any int is stored here; Unity accepts only layers 0 to 31 and reports an error for others.
    /// </summary>
    public int layer { get; set; }
    public bool activeSelf => active;
    public bool activeInHierarchy => !destroyed && active && (t.parentT == null || t.parentT.gameObject.activeInHierarchy);
    public Collider collider => GetComponent<Collider>();
    public Renderer renderer => GetComponent<Renderer>();
    public AudioSource audio => GetComponent<AudioSource>();
    public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    internal bool Kept => kept || t.parentT != null && t.parentT.gameObject.Kept;

    public void SetActive(bool value)
    {
        if (active != value) ChangeHierarchy(() => active = value);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // On an active object (outside a scene build) a behaviour wakes at once.
    public Component AddComponent(Type componentType)
    {
        Component c = (Component)Activator.CreateInstance(componentType, true);
        c.gameObject = this;
        components.Add(c);
        if (c is MonoBehaviour mb && !asleep && activeInHierarchy) mb.Wake();
        return c;
    }

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
    public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
    public T[] GetComponents<T>() where T : Component => components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray();

    // On this object and its descendants, active ones only.
    public T[] GetComponentsInChildren<T>() where T : Component
    {
        List<T> list = new List<T>();
        foreach (GameObject go in ActiveTree()) list.AddRange(go.GetComponents<T>());
        return list.ToArray();
    }

    public Component GetComponentInChildren(Type type) => ActiveTree().ConvertAll(go => go.GetComponent(type)).Find(c => c != null);

    public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, false, methodName, null, options);
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
        Engine.Send(this, false, methodName, value, options);
    public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.Send(this, true, methodName, null, options);
    public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
        Engine.Send(this, true, methodName, parameter, options);

    // An active object by name or "Parent/Child" path ("/Root/Child": from a root).
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('/');
        return Engine.Objects.Find(go => go.activeInHierarchy && go.name == parts[parts.Length - 1] && go.PathMatches(parts));
    }

    bool PathMatches(string[] parts)
    {
        Transform at = t;
        for (int i = parts.Length - 2; i >= 0; i--)
        {
            at = at.parentT;
            if (i == 0 && parts[0].Length == 0) return at == null;
            if (at == null || at.name != parts[i]) return false;
        }
        return true;
    }

    internal void Collect(List<GameObject> list)
    {
        list.Add(this);
        foreach (Transform child in t.children.ToArray()) child.gameObject.Collect(list);
    }

    List<GameObject> ActiveTree()
    {
        List<GameObject> list = new List<GameObject>();
        Collect(list);
        return list.FindAll(go => go.activeInHierarchy);
    }

    // Applies a change of activity or parent, then wakes or puts to sleep the objects it changed.
    internal void ChangeHierarchy(Action change)
    {
        List<GameObject> tree = new List<GameObject>();
        Collect(tree);
        bool[] before = tree.ConvertAll(go => go.activeInHierarchy).ToArray();
        change();
        for (int i = 0; i < tree.Count; i++)
            if (tree[i].activeInHierarchy != before[i]) tree[i].Wake();
    }

    // Awake (the first time) then OnEnable for each behaviour; or OnDisable, and coroutines end.
    internal void Wake()
    {
        if (!asleep)
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Wake();
    }

    internal override void DestroyNow()
    {
        if (destroyed) return;
        foreach (Transform child in t.children.ToArray()) child.gameObject.DestroyNow();
        destroyed = true;
        foreach (Component c in components.ToArray()) c.Kill();
        t.parentT?.children.Remove(t);
        Engine.Objects.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public Collider collider => gameObject.collider;
    public Renderer renderer => gameObject.renderer;
    public AudioSource audio => gameObject.audio;
    public ParticleSystem particleSystem => gameObject.particleSystem;
    public Rigidbody rigidbody => gameObject.rigidbody;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();
    public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
    public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
    public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
        gameObject.SendMessage(methodName, value, options);
    public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
    public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
        gameObject.BroadcastMessage(methodName, parameter, options);

    // Destroy(component) removes it from its object; a Transform stays.
    internal override void DestroyNow()
    {
        // Destroying a Transform is silently ignored here; Unity refuses it and logs an error.
        if (destroyed || this is Transform) return;
        Kill();
        gameObject.components.Remove(this);
    }

    internal void Kill()
    {
        destroyed = true;
        (this as MonoBehaviour)?.Wake();
        if (this is MonoBehaviour mb && mb.awoken) Engine.Call(mb, "OnDestroy", null);
    }
}

public class Behaviour : Component
{
    bool on = true;

    // A behaviour gets OnEnable / OnDisable when this changes on an active object.
    public bool enabled
    {
        get => on;
        set
        {
            on = value;
            (this as MonoBehaviour)?.Wake();
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, onEnabled;

    internal bool Live => !destroyed && awoken && enabled && gameObject.activeInHierarchy;
    public static void print(object message) => Debug.Log(message);
    public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
    public void StopCoroutine(string methodName) => EndCoroutines(methodName);

    // Started by name (the method on the class or its bases), StopCoroutine(name) stops it.
    public Coroutine StartCoroutine(string methodName, object value = null)
    {
        System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName);
        if (m != null) return Begin(Engine.Invoke(this, m, value) as IEnumerator, methodName);
        Engine.Print("Error: Coroutine '" + methodName + "' couldn't be started!");
        return null;
    }

    // Runs the body at once up to its first yield.
    internal Coroutine Begin(IEnumerator routine, string method)
    {
        if (routine == null) return null;
        if (!gameObject.activeInHierarchy)
        {
            Engine.Print("Error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        Coroutine co = new Coroutine(this, routine, method);
        Engine.coroutines.Add(co);
        co.Step();
        return co;
    }

    internal void EndCoroutines(string method)
    {
        foreach (Coroutine co in Engine.coroutines)
            if (co.owner == (object)this && (method == null || co.method == method)) co.done = true;
    }

    // Brings the behaviour in line with its object: Awake the first time it is active, then
    // OnEnable; OnDisable when it stops being enabled and active (its coroutines end with the object).
    internal void Wake()
    {
        bool active = !destroyed && !gameObject.asleep && gameObject.activeInHierarchy;
        if (active && !awoken)
        {
            awoken = true;
            Engine.Call(this, "Awake", null);
            active = !destroyed && gameObject.activeInHierarchy;
        }
        if (!active) EndCoroutines(null);
        if (active && enabled == onEnabled || !active && !onEnabled) return;
        onEnabled = !onEnabled;
        Engine.Call(this, onEnabled ? "OnEnable" : "OnDisable", null);
    }
}

// World position and rotation; a child does not follow its parent. Enumerates the children.
public sealed class Transform : Component, IEnumerable
{
    internal List<Transform> children = new List<Transform>();
    internal Transform parentT;
    Quaternion rot = Quaternion.identity;

    public Vector3 position { get; set; }
    public Quaternion rotation { get => rot; set => rot = Quaternion.Normalize(value); }
    public Vector3 eulerAngles { get => rot.eulerAngles; set => rot = Quaternion.Euler(value); }
    public Vector3 forward => rot * Vector3.forward;
    public Vector3 right => rot * Vector3.right;
    public Vector3 up => rot * Vector3.up;
    public Transform root => parentT == null ? this : parentT.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    public void LookAt(Transform target) => LookAt(target.position);

    public Transform parent
    {
        get => parentT;
        set
        {
            if (parentT != (object)value)
                gameObject.ChangeHierarchy(() =>
                {
                    parentT?.children.Remove(this);
                    parentT = value;
                    value?.children.Add(this);
                });
        }
    }

    public void LookAt(Vector3 worldPosition)
    {
        if ((worldPosition - position).sqrMagnitude > 1e-12f) rot = Quaternion.LookRotation(worldPosition - position);
    }
}
