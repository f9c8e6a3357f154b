using System;
using System.IO;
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
        Host = new GameHost(DataPath);
        Host.Out = log;
        Host.Start();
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
