// Stand-in for the Unity engine: the members the scripts call, and a frame loop for the host.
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
    /// Removal happens at once here; Unity delays destruction until after the current Update loop.
    /// </summary>
    public static void Destroy(Object obj)
    {
        (obj as Component)?.gameObject.components.Remove((Component)obj);
        Engine.objects.Remove(obj as GameObject);
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The clone always starts active here, even from an inactive original; Unity gives the
        // clone the original's active state.
        var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.position = position;
        copy.components.AddRange(original.components.Select(c => c.CopyTo(copy)));
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    public static GameObject Find(string name) => Engine.objects.Find(o => o.activeSelf && o.name == name);
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        components.Add(new T { gameObject = this });
        return (T)components.Last();
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
}

public class Transform : Component
{
    public Vector3 position, eulerAngles, localScale = new(1, 1, 1);
    public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
}

public class Rigidbody : Component { public Vector3 velocity; }

public class BoxCollider : Component { }

public class Renderer : Component { public Material material; }

public class Material : Object
{
    /// <summary>
    /// The body is empty here, while Unity sets the shader property.
    /// </summary>
    public void SetFloat(string name, float value) { }
}

public class Sprite : Object { }

public class AudioClip : Object { }

public class AudioSource : Component
{
    /// <summary>
    /// Only logs the clip name; Unity plays the clip.
    /// </summary>
    public void PlayOneShot(AudioClip clip, float volumeScale) => Debug.Log("Audio: " + clip.name);
}

public record Collision(GameObject gameObject);

public record WaitForSeconds(float seconds);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up = new(0, 1, 0), left = new(-1, 0, 0);
    public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
}

public struct Quaternion { public static Quaternion identity; }

public record struct Color(float r, float g, float b, float a);

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public static class Random
{
    static System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time { public static float timeScale = 1, time, deltaTime; }

public static class Input
{
    internal static bool tapped, down;
    public static void Tap() => tapped = true;
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory here; Unity keeps them between runs.
    /// </summary>
    static Dictionary<string, int> values = new();
    public static int GetInt(string key, int defaultValue) => values.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => values[key] = value;
}

public static class Debug { public static void Log(object message) => Console.Error.WriteLine(message); }

public static class RenderSettings { public static Material skybox; }

public static class Engine
{
    public static List<GameObject> objects = new();
    internal static List<(IEnumerator routine, float at, int frame)> routines = new();
    static HashSet<(GameObject, GameObject)> contacts = new();
    static int frame;

    internal static void Run(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
        }
    }

    static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> owners) =>
        owners.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static void Send(List<MonoBehaviour> behaviours, string message, params object[] args) => behaviours.ForEach(b =>
        b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args));

    static bool Touch(Transform a, Transform b)
    {
        var gap = a.position + b.position * -1;
        var reach = (a.localScale + b.localScale) * 0.5f;
        return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
    }

    public static void Frame(float seconds)
    {
        frame++;
        var fresh = Behaviours(objects).Where(b => !b.started).ToList();
        fresh.ForEach(b => b.started = true);
        Send(fresh, "Awake");
        Send(fresh, "Start");
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        (Input.down, Input.tapped) = (Input.tapped, false);
        var active = objects.Where(o => o.activeSelf).ToList();
        foreach (var body in active.SelectMany(o => o.components.OfType<Rigidbody>()))
        {
            body.velocity.y -= 9.81f * Time.deltaTime;
            body.transform.position += body.velocity * Time.deltaTime;
        }
        var boxes = active.Where(o => o.GetComponent<BoxCollider>() != null).ToList();
        var touching = (from a in boxes from b in boxes where a != b && Touch(a.transform, b.transform) select (a, b)).ToHashSet();
        foreach (var (a, b) in touching.Except(contacts))
        {
            Send(Behaviours(new[] { a }), "OnCollisionEnter", new Collision(b));
        }
        contacts = touching;
        Send(Behaviours(objects), "Update");
        foreach (var entry in routines.Where(r => r.frame < frame && Time.time >= r.at).ToList())
        {
            routines.Remove(entry);
            Run(entry.routine);
        }
    }
}
