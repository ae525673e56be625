// Stand-in for the Unity engine, which can't be had here: the members that src/ and host/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Drops the object and its children from the live list at once and leaves them usable. Unity
    /// destroys after the current Update loop, after which the object compares equal to null.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        GameObject.live.Remove(obj);
        obj.transform.children.ForEach(child => Destroy(child.gameObject));
    }
    public static void DontDestroyOnLoad(GameObject obj) => obj.kept = true;
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() =>
        GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    // The copy's references to the original's own parts point at the copy's parts.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        Copy((original as Component)?.gameObject ?? original as GameObject, map).transform.position = position;
        foreach (var (from, to) in map.Where(p => p.Key is Component && p.Key is not Transform))
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(from) is { } value)
                        field.SetValue(to, map.GetValueOrDefault(value, value));
        return (T)map[original];
    }

    static GameObject Copy(GameObject from, Dictionary<object, object> map)
    {
        var to = new GameObject(from.name) { tag = from.tag, activeSelf = from.activeSelf };
        map[from] = to;
        map[from.transform] = to.transform;
        to.transform.local = from.transform.local;
        foreach (var component in from.components.Skip(1))
            map[component] = to.Add((Component)Activator.CreateInstance(component.GetType()));
        foreach (var child in from.transform.children)
            Copy(child.gameObject, map).transform.parent = to.transform;
        return to;
    }
}

public class GameObject : Object
{
    internal static List<GameObject> live = new();
    internal List<Component> components = new();
    internal bool kept;
    public string tag = "Untagged";
    public bool activeSelf { get; internal set; } = true;
    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    public GameObject(string name) { this.name = name; Add(new Transform()); live.Add(this); }

    /// <summary>
    /// This stub only sets the flag. Unity calls Awake and OnEnable during the call itself, while
    /// here an object activated for the first time wakes on the next Frame.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public void SendMessage(string methodName, object value)
    {
        foreach (var component in components.ToArray())
            component.GetType().GetMethod(methodName, Engine.Flags)?.Invoke(component, new[] { value });
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component
{
    internal Vector3 local;
    internal List<Transform> children = new();
    Transform parentTransform;

    /// <summary>
    /// A new parent gets the transform added to its children, but the old parent's list keeps it
    /// too. Unity moves it instead.
    /// </summary>
    public Transform parent { get => parentTransform; set { parentTransform = value; value?.children.Add(this); } }

    public Vector3 position
    {
        get => parent == null ? local : parent.position + local;
        // The world position here is the parent's position plus the local offset, without the
        // rotation and scale that Unity applies.
        set => local = parent == null ? value : value + parent.position * -1;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool woke;
    internal List<(IEnumerator routine, float at)> routines = new();

    public void StartCoroutine(IEnumerator routine) => Step(routine);
    public static void print(object message) => Debug.Log(message);

    internal void Step(IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }
}

// The frame loop. A scene load builds scene 0 anew through buildScene.
public static class Engine
{
    internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public static Action buildScene;
    internal static bool loading;

    public static void Frame()
    {
        if (loading)
        {
            loading = false;
            GameObject.live.RemoveAll(g => !g.kept);
            buildScene();
        }
        MonoBehaviour[] waking;
        while ((waking = Live().Where(b => !b.woke).ToArray()).Length > 0)
        {
            foreach (var b in waking) { b.woke = true; Call(b, "Awake"); }
            foreach (var b in waking.Where(b => b.isActiveAndEnabled)) Call(b, "Start");
        }
        foreach (var b in Live().Where(b => b.enabled)) Call(b, "Update");
        foreach (var b in Live())
            foreach (var r in b.routines.ToArray().Where(r => r.at <= Time.time))
            {
                b.routines.Remove(r);
                b.Step(r.routine);
            }
        Time.time += Time.deltaTime;
        Input.pressed = null;
    }

    static MonoBehaviour[] Live() => Object.FindObjectsOfType<MonoBehaviour>();
    static void Call(MonoBehaviour b, string method) => b.GetType().GetMethod(method, Flags)?.Invoke(b, null);
}

public class Animator : Behaviour
{
    public List<string> triggers { get; } = new();
    public void SetTrigger(string name) => triggers.Add(name);
}

public class Collider : Component { }
public class ParticleSystem : Component { }
public class AudioClip : Object { }
public class ScriptableObject : Object { }
public class Material : Object { public Color color; }

public class AudioSource : Behaviour { public void PlayOneShot(AudioClip clip) => Console.WriteLine("(sound) " + clip.name); }

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion { public static Quaternion identity => default; }

public record struct Color(float r, float g, float b, float a = 1) { public static Color white => new(1, 1, 1); }

public static class Random
{
    public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
}

public record WaitForSeconds(float seconds);

/// <summary>
/// A fixed step of 0.02 seconds per frame, where Unity measures each frame's real duration.
/// </summary>
public static class Time { public static float time, deltaTime = 0.02f; }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Ints only, kept in memory, where Unity also stores floats and strings and saves them to
    /// disk.
    /// </summary>
    static Dictionary<string, int> ints = new();
    public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

public enum KeyCode { Escape }

public static class Input
{
    internal static KeyCode? pressed;
    public static bool GetKeyDown(KeyCode key) => pressed == key;
}

public static class Screen { public static int sleepTimeout; }
public static class SleepTimeout { public const int NeverSleep = -1; }

public class HeaderAttribute(string header) : Attribute { }
public class SpaceAttribute : Attribute { }
public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
