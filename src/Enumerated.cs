/*
 * Property attribute carrying a list of strings, taken either directly or from an Enumeration
 * subclass.
 */
using System;
using UnityEngine;
using System.Reflection;

public class EnumString : PropertyAttribute
{
    public readonly string[] items;
    public int selected;

    public EnumString(Type type)
    {
        if (type.IsSubclassOf(typeof(Enumeration)))
        {
            // The field is read with a null target, so the subclass must declare a public static
            // field named items.
            FieldInfo field = type.GetField("items");
            items = (string[])field.GetValue(null);
        }
        else
        {
            items = new string[1] { "Assign Enumeration Type" };
        }
    }

    public EnumString(string[] enumerations)
    {
        items = enumerations;
    }
}

// Inherit from this class to create an enumeration.
public class Enumeration : PropertyAttribute
{
    public readonly string[] items;
}
