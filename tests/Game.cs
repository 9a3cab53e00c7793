using System;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, in a home folder of its own, and drives it with the example's input.</summary>
static class Game
{
    public static void Start(bool newHome = true)
    {
        Simulator.Reset();
        if (newHome)
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("game").FullName);
        Scene.Load();
        Simulator.Frame();
    }

    /// <summary>Quits (OnApplicationQuit saves) and starts again with the same files.</summary>
    public static void Restart()
    {
        Simulator.Quit();
        Start(false);
    }

    public static GameObject Find(string name) { return GameObject.Find(name) ?? throw new Exception("no live object named " + name); }
    public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    public static void Tap(string name) { Simulator.Tap(Find(name)); }
    public static void Run(params string[] commands) { foreach (var c in commands) Commands.Run(c, TextWriter.Null); }
    public static string Screen() { return Commands.CurrentScreen().name; }

    public static InGameTriangleTile Tile(int x, int y)
    {
        return UnityEngine.Object.FindObjectsOfType<InGameTriangleTile>().Single(t => t.BoardTriangle.BoardLocation == new TriangleCoordinate(x, y));
    }

    public static void Place(int x, int y)
    {
        Simulator.Tap(Tile(x, y).gameObject);
        Simulator.Wait(0.8);
    }
}
