/*
 * Maps each exact runtime type to its last registered instance. Registering another of that type
 * replaces it, and Unregister drops the entry whichever instance of the type calls it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ObjectsRegistry
{
    private static readonly Dictionary<Type, MonoBehaviour> _objects = new Dictionary<Type, MonoBehaviour>();

    public static void Register(MonoBehaviour obj) => _objects[obj.GetType()] = obj;
    public static void Unregister(MonoBehaviour obj) => _objects.Remove(obj.GetType());
    public static bool TryGetObjectOfType(Type type, out MonoBehaviour obj) => _objects.TryGetValue(type, out obj);
}
