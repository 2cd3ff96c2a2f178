// Stand-in for the Unity engine: the members that the game's scripts call, and Engine, its own
// frame runner for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class RequireComponent : Attribute
{
    /// <summary>
    /// The type is ignored in this stub, so AddComponent adds no required component, unlike Unity,
    /// which adds it automatically.
    /// </summary>
    public RequireComponent(Type type)
    {
    }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z)
    {
        this.x = x; this.y = y; this.z = z;
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y)
    {
        this.x = x; this.y = y;
    }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a)
    {
        this.r = r; this.g = g; this.b = b; this.a = a;
    }
}

public static class Mathf
{
    public static float Round(float f) => (float)Math.Round(f);
}

public static class Time
{
    public static float deltaTime, time;
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

/// <summary>
/// Keeps its values in a small file beside the program, so they outlive the run.
/// </summary>
public static class PlayerPrefs
{
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
    static Dictionary<string, int> Load() => File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();
    public static bool HasKey(string key) => Load().ContainsKey(key);
    public static int GetInt(string key) => Load().GetValueOrDefault(key);
    public static void SetInt(string key, int value)
    {
        var values = Load();
        values[key] = value;
        File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }
    public static void DeleteAll() => File.Delete(file);
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original)
    {
        var copy = Copy(original);
        copy.activeSelf = false;
        copy.SetActive(original.activeSelf);
        return copy;
    }

    static GameObject Copy(GameObject original)
    {
        // The copy keeps the original's name in this stub, while Unity's Instantiate appends
        // "(Clone)" to it.
        var copy = new GameObject(original.name) { activeSelf = false };
        copy.transform.position = original.transform.position;
        foreach (var part in original.parts.Skip(1))
            copy.Attach(part.Clone());
        foreach (var child in original.transform.children)
            Copy(child.gameObject).transform.SetParent(copy.transform);
        copy.activeSelf = original.activeSelf;
        return copy;
    }

    public static T[] FindObjectsOfType<T>() =>
        Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.parts.OfType<T>()).ToArray();
}

public class Sprite : Object
{
}

public class GameObject : Object
{
    internal List<Component> parts = new List<Component>();
    public Transform transform;
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        this.name = name;
        transform = Attach(new Transform());
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => Attach(new T());

    internal T Attach<T>(T part) where T : Component
    {
        part.gameObject = this;
        parts.Add(part);
        if (part is MonoBehaviour behaviour && activeInHierarchy)
            behaviour.Enable();
        return part;
    }

    public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        activeSelf = value;
        if (was != activeInHierarchy)
            Engine.SetTreeActive(this, !was);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    public Vector3 position;
    public Transform parent;
    internal List<Transform> children = new List<Transform>();
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal bool awoken, started, enabledNow;

    internal void Call(string method) => GetType().GetMethod(method, Any)?.Invoke(this, null);

    internal void Enable()
    {
        if (enabledNow)
            return;
        enabledNow = true;
        if (!awoken)
        {
            awoken = true;
            Call("Awake");
        }
        Call("OnEnable");
    }

    public void StartCoroutine(IEnumerator routine) => Engine.Run(gameObject, routine);
    /// <summary>
    /// Stops every routine owned by this GameObject, including those of its other behaviours,
    /// whereas Unity stops only the coroutines started on this behaviour.
    /// </summary>
    public void StopAllCoroutines() => Engine.Stop(gameObject);
    public void StartCoroutine(string method) => StartCoroutine((IEnumerator)GetType().GetMethod(method, Any).Invoke(this, null));
}

public class Renderer : Component
{
    public string sortingLayerName;
    public int sortingOrder;
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
    public Color color = new Color(1f, 1f, 1f, 1f);
}

public class ParticleSystem : Component
{
    public float duration, startLifetime;
}

/// <summary>
/// The stand-in's own frame runner: Step plays one frame, Clear drops the scene.
/// </summary>
public static class Engine
{
    class Routine
    {
        public object owner;
        public IEnumerator body;
        public float until;
    }

    internal static List<GameObject> objects = new List<GameObject>();
    static List<Routine> routines = new List<Routine>();

    public static void Clear()
    {
        objects.Clear();
        routines.Clear();
        Time.time = 0f;
    }

    internal static void SetTreeActive(GameObject go, bool active)
    {
        foreach (var behaviour in go.parts.OfType<MonoBehaviour>().ToArray())
        {
            if (active)
                behaviour.Enable();
            else
                behaviour.enabledNow = false;
        }
        if (!active)
            Stop(go);
        foreach (var child in go.transform.children.ToArray())
            if (child.gameObject.activeSelf)
                SetTreeActive(child.gameObject, active);
    }

    // Runs the routine up to its first yield, then on the frames that it waits for.
    internal static void Run(object owner, IEnumerator body)
    {
        var routine = new Routine { owner = owner, body = body };
        if (Resume(routine))
            routines.Add(routine);
    }

    internal static void Stop(object owner) => routines.RemoveAll(r => r.owner == owner);

    static bool Resume(Routine routine)
    {
        if (!routine.body.MoveNext())
            return false;
        routine.until = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0f);
        return true;
    }

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        var live = objects.SelectMany(o => o.parts).OfType<MonoBehaviour>().Where(b => b.enabledNow).ToArray();
        foreach (var behaviour in live.Where(b => !b.started))
        {
            behaviour.started = true;
            behaviour.Call("Start");
        }
        foreach (var behaviour in live.Where(b => b.enabledNow))
            behaviour.Call("Update");
        foreach (var routine in routines.ToArray())
            if (routines.Contains(routine) && Time.time >= routine.until && !Resume(routine))
                routines.Remove(routine);
    }
}
