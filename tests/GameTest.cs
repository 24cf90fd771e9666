using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh from the example's start, as a player would.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the real console, since each test sends output to its own
    /// writer.
    /// </summary>
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        // Wrapped as synchronized because writes can arrive from other threads, such as socket
        // callbacks in the online tests.
        Console.SetOut(TextWriter.Synchronized(output));
        Engine.Reset();
        // The handler is static, so it is cleared here to keep one test's connection or offline
        // flag out of the next.
        NetworkHandler.instance = null;
        // The online tests switch this on so frames can wait for real socket traffic.
        Host.realTime = false;
        Host.Start();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands)
            Host.Execute(c);
    }

    /// <summary>
    /// Throws when no active object has that name; use Active to check for presence instead.
    /// </summary>
    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    protected static T Tagged<T>(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<T>(); }
    protected static GameServer Server { get { return Tagged<GameServer>("GameController"); } }
    protected static PlayerPerks Perks { get { return Find<PlayerPerks>("PlayerPerks"); } }
    protected static bool Active(string name) { return GameObject.Find(name) != null; }

    // Menu, Play, Local, then the 3 s countdown: the round is on.
    protected static void LocalRound()
    {
        Do("click Play", "click Local", "wait 3");
    }

    protected static float Health(int p) { return p == 1 ? Server.p1Stats.health : Server.p2Stats.health; }
    protected static float Stamina(int p) { return p == 1 ? Server.p1Stats.stamina : Server.p2Stats.stamina; }
    protected static string Text(int p) { var b = Tagged<CounterCont>("CounterCont"); return (p == 1 ? b.p1 : b.p2).mainText.text; }
    protected static string Combo(int p) { var b = Tagged<CounterCont>("CounterCont"); return (p == 1 ? b.p1 : b.p2).comboCounter.text; }
    protected static bool[] Trophies(int p) { var ui = Tagged<UIServer>("UIServer"); return (p == 1 ? ui.trophies1 : ui.trophies2).Select(t => t.gameObject.activeSelf).ToArray(); }
}
