using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, in a fresh data folder, and runs commands on it.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string DataPath;
    public readonly GameHost Host;
    readonly StringWriter log = new StringWriter();

    public TestGame(string dataPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Console.SetOut(log);
        ResetGameStatics();
        Host = new GameHost(DataPath);
        Host.Out = log;
        Host.Start();
    }

    /// <summary>
    /// Each run of the host is a new process: the game's static fields start over from the values
    /// they had before the first game ran in this test process.
    /// </summary>
    static List<KeyValuePair<FieldInfo, object>> firstStatics;

    static void ResetGameStatics()
    {
        if (firstStatics == null)
        {
            firstStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in typeof(Grid).Assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition || type.Name.Contains("<")) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly) firstStatics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
            }
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstStatics) first.Key.SetValue(null, Copy(first.Value));
    }

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is IList list && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), list);
        return value;
    }

    /// <summary>Runs command lines; returns what the host and the game printed meanwhile.</summary>
    public string Do(params string[] commands)
    {
        int from = log.GetStringBuilder().Length;
        foreach (string c in commands) Host.Run(c);
        return log.ToString().Substring(from);
    }

    public string Screen() { return GameHost.Screen(); }

    public string Log { get { return log.ToString(); } }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }
}
