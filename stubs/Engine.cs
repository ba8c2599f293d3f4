// Stand-in for the Unity engine: objects, components and the frame loop that runs the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public string name;
    internal bool destroyed;

    static bool Dead(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) && Dead(b) || ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);

    public static void Destroy(Object o)
    {
        Engine.doomed.Add(o);
    }

    public static T[] FindObjectsOfType<T>()
    {
        return Engine.Live<T>().ToArray();
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The copy starts active even when the original is inactive, as the prefabs here are; in
        // Unity a clone of an inactive object is inactive too.
        var copy = new GameObject(original.name) { layer = original.layer };
        var map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
        foreach (var c in original.components.Skip(1))
        {
            var n = (Component)Activator.CreateInstance(c.GetType());
            copy.components.Add(n);
            map[c] = n;
        }
        foreach (var pair in map.Where(p => p.Key is Component))
        {
            for (var t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones included, with
                // references to the original or its components redirected to the copy; Unity
                // copies only serialized fields.
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(pair.Key);
                    f.SetValue(pair.Value, v != null && map.TryGetValue(v, out var m) ? m : v);
                }
            }
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.SendMessage("Awake");
        return copy;
    }
}

public class GameObject : Object
{
    public int layer;
    internal List<Component> components = new List<Component>();
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];

    public GameObject(string name)
    {
        this.name = name;
        Engine.objects.Add(this);
        AddComponent<Transform>();
    }

    /// <summary>
    /// This only sets the flag; unlike Unity, no OnEnable or OnDisable message is sent.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        Engine.Call(c, "Awake");
        return c;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public void SendMessage(string method, object argument = null)
    {
        foreach (var c in components.ToArray())
        {
            Engine.Call(c, method, argument);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        var r = new Engine.Routine { owner = this, steps = routine };
        Engine.routines.Add(r);
        Engine.Step(r);
    }
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public static class Time
{
    /// <summary>
    /// This is fixed at 0.02 here; in Unity deltaTime is the measured length of the last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class SerializeField : Attribute
{
}

public static class Engine
{
    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public double at;
    }

    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Object> doomed = new List<Object>();
    internal static List<Routine> routines = new List<Routine>();
    static double now;

    public static void Clear()
    {
        objects.Clear();
        doomed.Clear();
        routines.Clear();
        Physics2D.touching.Clear();
        now = 0;
    }

    public static void Frame()
    {
        now += Time.deltaTime;
        var scripts = Live<MonoBehaviour>();
        foreach (var s in scripts.Where(s => !s.started))
        {
            s.started = true;
            Call(s, "Start");
        }
        scripts.ForEach(s => Call(s, "FixedUpdate"));
        Physics2D.Step();
        scripts.ForEach(s => Call(s, "Update"));
        foreach (var r in routines.ToList())
        {
            if (!r.owner || !r.owner.gameObject.activeSelf)
            {
                routines.Remove(r);
            }
            else if (now >= r.at - 1e-6)
            {
                Step(r);
            }
        }
        foreach (var o in doomed)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
        }
        doomed.Clear();
    }

    internal static List<T> Live<T>()
    {
        return objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();
    }

    internal static void Step(Routine r)
    {
        if (!r.steps.MoveNext())
        {
            routines.Remove(r);
        }
        r.at = now + (r.steps.Current is WaitForSeconds w ? w.seconds : 0);
    }

    internal static void Call(Component c, string method, object argument = null)
    {
        var m = c.GetType().GetMethod(method, Object.Members);
        if (m == null || !c || !c.gameObject.activeSelf)
        {
            return;
        }
        try
        {
            m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }
}
