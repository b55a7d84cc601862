// Stand-in for the Unity engine's core (UnityEngine): scene objects, transforms, maths, the
// components the scripts use and the frame loop (Engine) that the host's part drives. Plain, with
// only what src/ calls; it is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The host's part: the scene, one frame a call with a fixed step, and the screen.
public static class Engine
{
    public const float Step = 0.02f;
    public static RenderTexture Screen = new RenderTexture(4);
    internal static List<GameObject> objects = new();
    static List<GameObject> doomed = new();
    static List<(MonoBehaviour owner, string method, float due, float rate)> invokes = new();
    static List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new();

    public static void NewScene()
    {
        objects.Clear(); doomed.Clear(); invokes.Clear(); coroutines.Clear(); Physics.touching.Clear();
    }

    // Takes an object out of the scene, as a prefab that Instantiate copies.
    public static GameObject Prefab(GameObject asset)
    {
        Leave(asset);
        return asset;
    }

    public static void Frame()
    {
        // FixedUpdate runs exactly once a frame with physics stepped once after it, always by
        // Step; Unity runs FixedUpdate zero or more times a frame and lets deltaTime vary with the
        // frame rate.
        Broadcast("FixedUpdate");
        Physics.Simulate();
        for (int i = 0; i < invokes.Count; i++)
        {
            var (owner, method, due, rate) = invokes[i];
            if (due > Time.time || owner.gameObject.destroyed) continue;
            invokes[i] = (owner, method, due + rate, rate);
            Call(owner, method);
        }
        Broadcast("Update");
        // A coroutine resumes once each frame after Update whatever it yielded, as the yielded
        // value is never read, and not in the frame it started; Unity resumes according to the
        // yield instruction, such as at the frame's end for WaitForEndOfFrame.
        foreach (var co in coroutines.ToArray())
            if (co.frame != Time.frameCount && (co.owner.gameObject.destroyed || !Guard(co.owner, "coroutine", co.routine.MoveNext))) coroutines.Remove(co);
        var frame = new RenderTexture(Screen.pixels.Length);
        Array.Fill(frame.pixels, Color.white);
        // OnRenderImage goes to every enabled script of every active object, from a fresh white
        // frame into Screen, where Unity sends it only to scripts on a camera's object.
        Broadcast("OnRenderImage", frame, Screen);
        doomed.ForEach(o => Leave(o));
        doomed.Clear();
        Time.time += Step;
        Time.frameCount++;
    }

    internal static void Destroy(GameObject obj) => doomed.Add(obj);
    internal static void Invoke(MonoBehaviour owner, string method, float time, float rate) => invokes.Add((owner, method, Time.time + time, rate));

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (Guard(owner, "coroutine", routine.MoveNext)) coroutines.Add((owner, routine, Time.frameCount));
    }

    // The components of active objects in the scene.
    internal static IEnumerable<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

    // Messages go by name to every enabled script of an active object, private methods too.
    internal static void Send(GameObject target, string method, params object[] args)
    {
        if (target.destroyed || !target.activeInHierarchy) return;
        foreach (var script in target.components.OfType<MonoBehaviour>().Where(s => s.enabled).ToList()) Call(script, method, args);
    }

    static void Leave(GameObject obj, bool root = true)
    {
        if (root) obj.transform.parent?.children.Remove(obj.transform);
        objects.Remove(obj);
        obj.destroyed = true;
        foreach (var child in obj.transform.children) Leave(child.gameObject, false);
    }

    // Start runs once, before a script's first update.
    static void Broadcast(string method, params object[] args)
    {
        // Only Start, FixedUpdate, Update and OnRenderImage are broadcast; unlike Unity, Awake,
        // OnEnable, OnDisable and OnDestroy are never called.
        foreach (var script in Active<MonoBehaviour>().Where(s => s.enabled).ToList())
        {
            if (!script.started) Call(script, "Start");
            script.started = true;
            Call(script, method, args);
        }
    }

    static void Call(MonoBehaviour script, string method, params object[] args) => Guard(script, method, () =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
            args.Select(a => a.GetType()).ToArray())?.Invoke(script, args) != null);

    // As in the engine, a script's exception is logged and the frame goes on.
    static bool Guard(MonoBehaviour script, string method, Func<bool> run)
    {
        try { return run(); }
        catch (Exception e)
        {
            e = e.InnerException ?? e;
            Debug.Log(e.GetType().Name + " in " + script.GetType().Name + "." + method + ": " + e.Message);
            return false;
        }
    }
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        var copy = original.Copy(parent);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(GameObject obj) => Engine.Destroy(obj);

    public static T FindObjectOfType<T>() where T : Object =>
        Engine.Active<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool active = true;
    internal bool destroyed;
    internal List<Component> components = new();
    public Transform transform { get; }

    public GameObject() : this("New Game Object") { }

    public GameObject(string name)
    {
        this.name = name;
        transform = Add(new Transform());
        Engine.objects.Add(this);
    }

    internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;
    public bool CompareTag(string value) => tag == value;
    public T AddComponent<T>() where T : Component, new() => Add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => !active ? new T[0] :
        components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    internal GameObject Copy(Transform parent)
    {
        var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
        copy.transform.parent = parent;
        (copy.transform.localPosition, copy.transform.localRotation) = (transform.localPosition, transform.localRotation);
        // The copy keeps the original's name, where Unity appends (Clone), and each component is a
        // shallow copy, so fields pointing at objects inside the template keep pointing there
        // instead of being remapped to the copy as Unity does.
        foreach (var component in components.Where(c => c != transform)) copy.Add(component.Clone());
        foreach (var child in transform.children) child.gameObject.Copy(copy.transform);
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public new string name => gameObject.name;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);

    internal override Component Clone()
    {
        var copy = (MonoBehaviour)base.Clone();
        copy.started = false;
        return copy;
    }
}

public class Transform : Component, IEnumerable
{
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    internal List<Transform> children = new();
    Transform parentTransform;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    // Setting it keeps the world position and rotation.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            var (worldPosition, worldRotation) = (position, rotation);
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            (position, rotation) = (worldPosition, worldRotation);
        }
    }

    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void Translate(Vector3 translation) => position = position + rotation * translation;
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
    /// <summary>
    /// A zero vector gives NaN components here; Unity's normalized returns the zero vector.
    /// </summary>
    public Vector3 normalized => this * (1f / Distance(this, default));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    // Degrees about z, then x, then y, as the engine turns them.
    public static Quaternion Euler(float x, float y, float z) => Turn(new Vector3(0, 1, 0), y) * Turn(new Vector3(1, 0, 0), x) * Turn(new Vector3(0, 0, 1), z);

    static Quaternion Turn(Vector3 axis, float degrees)
    {
        Vector3 v = axis * MathF.Sin(degrees * MathF.PI / 360f);
        return new Quaternion(v.x, v.y, v.z, MathF.Cos(degrees * MathF.PI / 360f));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var axis = new Vector3(q.x, q.y, q.z);
        Vector3 t = Vector3.Cross(axis, v) * 2f;
        return v + t * q.w + Vector3.Cross(axis, t);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color white => new Color(1, 1, 1, 1);
    public static Color operator *(Color p, Color q) => new Color(p.r * q.r, p.g * q.g, p.b * q.b, p.a * q.a);
    public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;
    public static float Abs(float f) => Math.Abs(f);
}

public static class Random
{
    static System.Random generator = new System.Random(1); // seeded: runs replay
    public static int Range(int min, int max) => generator.Next(min, max);
}

public static class Time
{
    public static float deltaTime => Engine.Step;
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class Light : Behaviour { public float range; }
public class AudioListener : Behaviour { }
public class Material { public Color color = Color.white; }
public class WaitForEndOfFrame { }

public class AudioSource : Behaviour
{
    public float volume = 1f;
    public bool isPlaying;
    /// <summary>
    /// isPlaying is never cleared here; in Unity it turns false when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
}

public class MeshRenderer : Component
{
    public Material material = new Material();

    internal override Component Clone()
    {
        var copy = (MeshRenderer)base.Clone();
        copy.material = new Material { color = material.color };
        return copy;
    }
}

public class Animator : Behaviour
{
    public string state;
    /// <summary>
    /// Only the state name is recorded and layer and normalizedTime are ignored, where Unity starts
    /// playing the state.
    /// </summary>
    public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
}

public class Animation : Behaviour
{
    public string clip;
    public void Play(string animation) => clip = animation;
}

public class RenderTexture
{
    public Color[] pixels;
    public RenderTexture(int size) => pixels = new Color[size];
}

public static class Graphics
{
    // The stand-in's material pass: each source pixel times the material's colour.
    public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
    {
        for (int i = 0; i < dest.pixels.Length; i++) dest.pixels[i] = source.pixels[i] * mat.color;
    }
}
