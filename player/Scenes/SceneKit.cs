// What a finished scene holds, made in code: objects with their components, and every serialized
// reference that the builders leave unset given a fresh object of its type (a finished scene has them
// all set). Builders run inside Engine.Build, so Awake sees the references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
    /// <summary>The scene's placed components, by type: a field of such a type gets the placed one.</summary>
    public static readonly Dictionary<Type, Component> Placed = new Dictionary<Type, Component>();

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>Places a component on a new object and registers it as the scene's one of its type.</summary>
    public static T Place<T>(string name = null, Transform parent = null) where T : Component
    {
        var c = Obj(name ?? typeof(T).Name, parent).AddComponent<T>();
        Placed[typeof(T)] = c;
        return c;
    }

    public static Component Place(Type type, Transform parent)
    {
        var c = Obj(type.Name, parent).AddComponent(type);
        Placed[type] = c;
        return c;
    }

    public static T Place<T>(GameObject go) where T : Component
    {
        var c = go.AddComponent<T>();
        Placed[typeof(T)] = c;
        return c;
    }

    static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        var chain = new List<Type>();
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && !IsEngine(t); t = t.BaseType) chain.Insert(0, t);
        return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
    }

    /// <summary>Gives every unset serialized reference of the component a fresh object (children of `under`).</summary>
    public static void Fill(object target, Transform under, int depth = 0)
    {
        foreach (var f in SerializedFields(target.GetType()))
        {
            var value = f.GetValue(target);
            if (value is UnityEngine.Object o ? (bool)o : value != null) continue;
            // Unity serializes hidden fields too (never null), but nobody set their references in the scene.
            if (f.IsDefined(typeof(HideInInspector)) && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
            var made = Make(f.FieldType, f.Name, under, depth);
            if (made != null) f.SetValue(target, made);
        }
    }

    static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
    {
        { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Collider), typeof(BoxCollider) },
        { typeof(Graphic), typeof(Image) }, { typeof(MaskableGraphic), typeof(Image) }, { typeof(Transform), typeof(RectTransform) },
    };

    static object Make(Type type, string name, Transform under, int depth)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (typeof(UnityEvent).IsAssignableFrom(type)) return Activator.CreateInstance(type);
        var placed = Placed.Values.FirstOrDefault(c => c && type.IsAssignableFrom(c.GetType()) && type != typeof(Component));
        if (placed != null && !IsEngine(type)) return placed;
        if (type == typeof(GameObject)) return Obj(name, under);
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (depth > 3) return null;
            var t = concrete.TryGetValue(type, out var c) ? c : type;
            if (t.IsAbstract) return null;
            var go = Obj(name, under);
            var comp = t == typeof(RectTransform) ? go.transform : go.AddComponent(t);
            if (!IsEngine(t)) Fill(comp, go.transform, depth + 1);
            return comp;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            if (type.IsAbstract) return null;
            var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null && depth <= 3)
        {
            var inst = Activator.CreateInstance(type);
            Fill(inst, under, depth + 1);
            return inst;
        }
        return null;
    }

    /// <summary>Fills every component made so far that belongs to the game (not the engine's own).</summary>
    public static void FillAll(GameObject root)
    {
        foreach (var c in root.GetComponentsInChildren<Component>(true).ToList())
            if (!IsEngine(c.GetType())) Fill(c, c.transform);
    }
}
