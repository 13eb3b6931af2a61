// Stand-in for the game engine (UnityEngine), not the engine: objects, components, messages,
// coroutines and the frame loop, written from what src/ calls. See shared/engine-standin.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Reimplements the engine's object model: a static scene list of game objects, components,
/// name-based messages, coroutines and a frame loop. Unlike Unity, time passes only when the host
/// calls Time.RunFrame, and transforms carry position and scale but no rotation.
/// </summary>
public class Object
{
    public virtual string name { get; set; }
    internal virtual bool alive => true;

    public static implicit operator bool(Object o) => o is not null && o.alive;

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj) => GameObject.doomed.Add((GameObject)obj);

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.scene.Where(g => g.running).SelectMany(g => g.components).OfType<T>().ToArray();

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>
    /// The rotation argument is ignored in this stub, unlike Unity, which applies it to the clone.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = Instantiate(original, null, false);
        clone.transform.localPosition = position;
        return clone;
    }

    // Clones the whole tree, points references inside it at the clones, then wakes the clone.
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        (original as GameObject ?? (original as Component).gameObject).Copy(map).transform.SetParent(parent, worldPositionStays);
        foreach(var c in map.Values.OfType<Component>())
            foreach(var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if(f.GetValue(c) is Object o && map.TryGetValue(o, out var n))
                    f.SetValue(c, n);
        foreach(var g in map.Values.OfType<GameObject>().Where(g => g.running))
            g.Wake();
        return (T)map[original];
    }
}

public class GameObject : Object
{
    internal static List<GameObject> scene = new List<GameObject>(), doomed = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool destroyed;
    // Host side: a template that doesn't run itself; its clones do.
    public bool prefab;
    public int layer;
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    internal bool running => !destroyed && activeInHierarchy && !transform.root.gameObject.prefab;
    internal override bool alive => !destroyed;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if(running)
            c.Wake();
        return c;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// This stub also searches inactive children, unlike Unity, whose default skips components on
    /// inactive objects.
    /// </summary>
    public T GetComponentInChildren<T>() where T : class => Tree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

    public T GetComponentInParent<T>() where T : class =>
        GetComponent<T>() ?? (transform.parent ? transform.parent.GetComponentInParent<T>() : null);

    public void SetActive(bool value)
    {
        if(activeSelf == value)
            return;
        if(!value)
            Tree().Where(g => g.running).ToList().ForEach(g => g.Sleep());
        activeSelf = value;
        if(value)
            Tree().Where(g => g.running).ToList().ForEach(g => g.Wake());
    }

    // Calls the named method on every script of this object.
    public void SendMessage(string methodName, object value = null)
    {
        // A message that no script handles is dropped silently in this stub. Unity's SendMessage,
        // by default, logs an error when there is no receiver.
        foreach(var s in components.OfType<MonoBehaviour>().ToList())
            s.Send(methodName, value == null ? new object[0] : new[] { value });
    }

    internal List<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this).ToList();

    internal void Wake() => components.ToList().ForEach(c => c.Wake());

    void Sleep() => components.OfType<Behaviour>().Where(b => b.enabled).ToList().ForEach(b => b.Send("OnDisable"));

    internal GameObject Copy(Dictionary<Object, Object> map)
    {
        var copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
        map[this] = copy;
        map[transform] = copy.transform;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localScale = transform.localScale;
        foreach(var c in components.Skip(1))
            map[c] = c.CopyTo(copy);
        foreach(var child in transform.children.ToList())
            child.gameObject.Copy(map).transform.SetParent(copy.transform, false);
        return copy;
    }

    void Kill()
    {
        if(destroyed)
            return;
        Tree().Where(g => g.running).ToList().ForEach(g => g.Sleep());
        foreach(var g in Tree())
        {
            g.destroyed = true;
            scene.Remove(g);
        }
        transform.SetParent(null, false);
    }

    internal static void DestroyDoomed()
    {
        doomed.ToList().ForEach(g => g.Kill());
        doomed.Clear();
    }

    // Host side: destroys every object and starts time and input anew, as a new scene.
    public static void ClearScene()
    {
        scene.Where(g => !g.transform.parent).ToList().ForEach(g => g.Kill());
        doomed.Clear();
        Coroutine.all.Clear();
        Time.frameCount = 0;
        Input.mousePosition = default;
        Input.mouseButtons = new bool[3];
    }
}

public class Component : Object
{
    internal bool awoken, started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    internal override bool alive => gameObject.alive;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();

    // Messages are found by name, public or private; what they throw is logged, as the engine does.
    internal object Send(string message, params object[] args)
    {
        try
        {
            return GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
        catch(TargetInvocationException e)
        {
            Debug.LogException(e.InnerException, this);
            return null;
        }
    }

    internal void Wake()
    {
        if(!awoken)
            Send("Awake");
        awoken = true;
        if(this is Behaviour b && b.enabled)
            Send("OnEnable");
    }

    internal Component CopyTo(GameObject go)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = go;
        c.awoken = c.started = false;
        go.components.Add(c);
        return c;
    }
}

public class Behaviour : Component
{
    bool isEnabled = true;

    public bool enabled
    {
        get => isEnabled;
        set
        {
            var changed = isEnabled != value;
            isEnabled = value;
            if(changed && gameObject.running)
                Send(value ? "OnEnable" : "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { owner = this, routine = routine };
        if(c.Step())
            Coroutine.all.Add(c);
        return c;
    }

    public void StopAllCoroutines() => Coroutine.all.RemoveAll(c => c.owner == this);
}

public record WaitForSeconds(float seconds);

public class Coroutine
{
    internal static List<Coroutine> all = new List<Coroutine>();
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    float until;

    // Runs to the next yield: null waits a frame, WaitForSeconds until Time.time reaches it.
    internal bool Step()
    {
        try
        {
            if(!routine.MoveNext())
                return false;
        }
        catch(Exception e)
        {
            Debug.LogException(e, owner);
            return false;
        }
        until = Time.time + Math.Max((routine.Current as WaitForSeconds)?.seconds ?? 0, 0.01f) - 0.0001f;
        return true;
    }

    // Those of an inactive or destroyed object stop, and one stopped earlier in the frame steps no
    // more; a disabled behaviour's go on.
    internal static void RunAll()
    {
        foreach(var c in all.ToList().Where(all.Contains))
            if(!c.owner.gameObject.running || Time.time >= c.until && !c.Step())
                all.Remove(c);
    }
}

public static class Time
{
    /// <summary>
    /// Every frame lasts exactly 0.02 s in this stub, so Time.time equals frameCount × 0.02. In
    /// Unity, deltaTime is the measured length of the last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static int frameCount { get; internal set; }
    public static float time => frameCount * deltaTime;

    // Host side: runs one frame.
    public static void RunFrame()
    {
        frameCount++;
        Collider2D.Aim();
        foreach(var b in Object.FindObjectsOfType<MonoBehaviour>())
            if(!b.started && b.enabled && b.gameObject.running)
            {
                b.started = true;
                if(b.Send("Start") is IEnumerator e)
                    b.StartCoroutine(e);
            }
        foreach(var b in Object.FindObjectsOfType<MonoBehaviour>())
            if(b.started && b.enabled && b.gameObject.running)
                b.Send("Update");
        Coroutine.RunAll();
        Collider2D.Step();
        Collider2D.Click();
        GameObject.DestroyDoomed();
    }
}

public class Transform : Component
{
    public Vector3 localPosition, localScale = Vector3.one;
    public Transform parent { get; private set; }
    internal List<Transform> children = new List<Transform>();
    public Transform root => parent ? parent.root : this;
    public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
    public Vector3 position => parent ? parent.position + Vector3.Scale(parent.lossyScale, localPosition) : localPosition;
    public Matrix4x4 worldToLocalMatrix => new Matrix4x4 { position = position, scale = lossyScale };

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        var world = new Matrix4x4 { position = position, scale = lossyScale };
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
        var m = p ? p.worldToLocalMatrix : new Matrix4x4 { scale = Vector3.one };
        if(worldPositionStays)
            (localPosition, localScale) = (m.MultiplyPoint(world.position), m.MultiplyVector(world.scale));
    }
}
