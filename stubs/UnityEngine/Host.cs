// Stand-in for Unity's player loop, driven by the host (the example and the tests): a fresh world, frame
// steps, serialized fields set by name as a scene file would, prefab templates. Not a Unity API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Host
{
    public static readonly List<string> Logs = new List<string>();

    public static void Reset(string persistentDataPath)
    {
        foreach (var go in World.All.Where(g => g.transform.parent == null).ToList())
            World.DestroyNow(go);
        World.All.Clear();
        World.Pending.Clear();
        World.Loading = false;
        SceneManager.Reset();
        Logs.Clear();
        Time.frameCount = 0;
        Time.time = 0;
        Keyboard.current = new Keyboard();
        Application.persistentDataPath = persistentDataPath;
        Directory.CreateDirectory(persistentDataPath);
    }

    // One frame: objects of a loaded scene wake, then Start, FixedUpdate, Update, coroutines and destroys.
    public static void Step(float deltaTime)
    {
        World.FlushDestroys();
        Time.frameCount++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        // In Unity a component added to an active object wakes at once; here objects built after a
        // LoadScene wake only at this next step.
        if (World.Loading)
        {
            World.Loading = false;
            foreach (var go in World.All.Where(g => !g._live && !g._template && g.transform.parent == null).ToList())
                World.Wake(go);
            World.FlushDestroys();
        }
        foreach (var b in World.Live<MonoBehaviour>().Where(b => b.enabled && !b._started).ToList())
        {
            b._started = true;
            b.Call("Start");
        }
        // FixedUpdate runs exactly once per step whatever the deltaTime, while Unity runs it zero
        // or more times a frame to keep its fixed timestep.
        World.Each(b => b.Call("FixedUpdate"));
        World.Each(b => b.Call("Update"));
        World.Each(b =>
        {
            foreach (var c in b._routines.ToList())
                if (Time.frameCount > c.Frame && Time.time >= c.ResumeAt && !c.Next())
                    b._routines.Remove(c);
        });
        World.FlushDestroys();
    }

    public static void Steps(int count, float deltaTime)
    {
        for (var i = 0; i < count; i++)
            Step(deltaTime);
    }

    // Sets serialized fields by name, as a scene or prefab file would.
    public static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            var type = target.GetType();
            FieldInfo field;
            while ((field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) == null)
                type = type.BaseType;
            field.SetValue(target, value);
        }
        return target;
    }

    // Makes an object a template (a prefab): it and its children never wake; Instantiate copies it.
    public static GameObject Template(GameObject go)
    {
        go._template = true;
        return go;
    }
}

internal static class World
{
    internal static readonly List<GameObject> All = new List<GameObject>();
    internal static readonly List<Object> Pending = new List<Object>();
    internal static bool Loading;

    internal static IEnumerable<T> Live<T>() => All.Where(g => g.IsLive && g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToList();

    internal static void Each(Action<MonoBehaviour> action)
    {
        foreach (var b in Live<MonoBehaviour>().Where(b => b.enabled && b._started && !b._destroyed))
            action(b);
    }

    internal static void Wake(GameObject root)
    {
        if (root.transform.root.gameObject._template)
            return;
        foreach (var t in root.transform.Subtree())
        {
            t.gameObject._live = true;
            if (t.gameObject.activeInHierarchy)
                foreach (var b in t.gameObject._components.OfType<MonoBehaviour>().ToList())
                    b.Activate();
        }
    }

    internal static void DestroyLater(Object obj)
    {
        if (obj is Component || obj is GameObject)
            Pending.Add(obj);
    }

    internal static void FlushDestroys()
    {
        var pending = Pending.ToList();
        Pending.Clear();
        foreach (var obj in pending.Where(o => !o._destroyed))
        {
            if (obj is GameObject go)
                DestroyNow(go);
            else if (!(obj is Transform))
                DestroyComponent((Component)obj);
        }
    }

    internal static void DestroyNow(GameObject root)
    {
        foreach (var t in root.transform.Subtree().Reverse())
        {
            foreach (var c in t.gameObject._components.ToList())
                DestroyComponent(c);
            t.gameObject._destroyed = true;
            All.Remove(t.gameObject);
        }
        root.transform.SetParent(null, false);
    }

    private static void DestroyComponent(Component c)
    {
        if (c is MonoBehaviour b)
        {
            b.Deactivate();
            if (b._awoken)
                b.Call("OnDestroy");
        }
        c._destroyed = true;
        c.gameObject._components.Remove(c);
    }
}
