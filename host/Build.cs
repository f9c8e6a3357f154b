using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use to make plain objects, as a scene file would hold them.
/// </summary>
public static class Build
{
    /// <summary>A new object under parent (null: a scene root).</summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Go(string name, GameObject parent, bool active = true, string tag = null)
    {
        return Go(name, parent == null ? null : parent.transform, active, tag);
    }

    /// <summary>A new object under parent holding one component of type T.</summary>
    public static T Make<T>(string name, GameObject parent = null, bool active = true, string tag = null) where T : Component
    {
        return Go(name, parent, active, tag).AddComponent<T>();
    }

    public static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text label = Make<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    /// <summary>Sets a field by name, public or private, through the class chain (the inspector's work); an int sets an enum field.</summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo f = Field(target, field);
        f.SetValue(target, f.FieldType.IsEnum && value is int i ? Enum.ToObject(f.FieldType, i) : value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    static FieldInfo Field(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    /// <summary>An animator with the given controller table.</summary>
    public static Animator Anim(GameObject go, AnimatorController controller)
    {
        Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        animator.controller = controller;
        return animator;
    }
}
