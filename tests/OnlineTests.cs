/*
 * Plays the game's online mode end to end against an in-process server on a free loopback port,
 * while a plain WebSocket client acts as the second player and records every message it receives.
 * Each fight test first runs Join, which goes through the menu, waits until the game holds player
 * number 1, then connects the second socket and waits for the round to start. The tests then
 * advance frames with RunUntil until the game's client state and the messages heard match the
 * expected outcome. The last test sets the local player number directly to check which buttons
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using WebSocketSharp;
using Xunit;

// Against the game server's stand-in on a free localhost port; the second player is a plain client.
public class OnlineTests : GameTest
{
    /// <summary>
    /// Set once for the class, so every test instance starts its own server on this same port, and
    /// Dispose must stop it before the next test begins.
    /// </summary>
    static readonly string address = "ws://localhost:" + FreePort() + "/";
    readonly HttpListener server = global::Server.Program.Start(new Uri(address).Port);
    readonly WebSocket other = new WebSocket(address);
    /// <summary>
    /// The socket's message callback appends to this list on another thread, so reads and writes
    /// lock it.
    /// </summary>
    readonly List<string> heard = new List<string>();

    // Unlike in play, the server, both players' sockets and this test (which sleeps between frames on a
    // pool thread) share one process: enough pool threads keep their messages on time.
    static OnlineTests()
    {
        Scenes.serverAddress = address;
        ThreadPool.SetMinThreads(8, 8);
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free port; LocalEndpoint gives the number chosen after
        // Start.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public override void Dispose()
    {
        base.Dispose();
        other.Close();
        server.Stop();
    }

    static GameClient Client { get { return Tagged<GameClient>("GameController"); } }

    /// <summary>
    /// Frames run until done holds or the simulated time passes the limit; the last assert checks
    /// done again, so a timeout fails the test.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds && !done(); t += Host.FrameTime)
            Host.Frame();
        Assert.True(done());
    }

    bool Heard(string message) { lock (heard) return heard.Contains(message); }

    void Join()
    {
        Host.realTime = true;
        Do("click Play", "click Online", "click Fight");
        // The game connects first so that it, not the plain client, is player 1.
        RunUntil(() => NetworkHandler.instance.isConnected && NetworkHandler.instance.localPlayerNum == "1");
        // The handler is attached before Connect so that no early message such as MyNumber is
        // missed.
        other.OnMessage += (s, e) => { lock (heard) heard.Add(e.Data); };
        other.Connect();
        other.Send("Play");
        RunUntil(() => Application.loadedLevelName == "main" && Heard("Start"));
    }

    [Fact]
    public void FightPingsTheServerConnectsJoinsAndStartsTheRoundWhenTheSecondPlayerJoins()
    {
        Join();
        Assert.Contains("Chose local", output.ToString());
        Assert.True(Heard("MyNumber,2") && Heard("Start"));
        Host.Frame();
        Assert.True(Client.enabled);
        Assert.False(Server.enabled);
        // One frame after the start, the countdown must still be between 2.5 and 3 seconds.
        Assert.InRange(Client.startTimer, 2.5f, 3);
        RunUntil(() => Client.started, 4);
    }

    [Fact]
    public void BothScreensFollowTheServersPunchesBlocksDamageAndExhaustion()
    {
        Join();
        RunUntil(() => Client.started, 4);
        Assert.StartsWith("Ping: ", GUILayout.labels.Single());
        Do("press y");
        RunUntil(() => Heard("StartPunch,1") && Heard("Stamina,1,80") && Client.p2Stats.health < 100, 2);
        string hit = heard.ToArray().Single(m => m.StartsWith("TakeDamage,2,"));
        // For a message such as TakeDamage,2,15, field 2 is 15, so player 2's health must read 85.
        Assert.Equal(100 - int.Parse(hit.Split(',')[2]), Client.p2Stats.health);

        Do("hold x 0.3");
        RunUntil(() => Heard("StartBlock,1") && Heard("StopBlock,1"), 2);
        other.Send("Punch");
        RunUntil(() => Client.p1Stats.health < 100, 2);
        other.Send("BlockDown");
        RunUntil(() => Client.blocking2, 2);
        Do("press z");
        RunUntil(() => Heard("AttackBlocked,2"), 2);

        // Punches in quick succession drain player 1's stamina until the server reports
        // exhaustion.
        Do("press y", "press y", "press y", "press y", "press y", "press y");
        RunUntil(() => Heard("Exhausted,1") && Client.p1Handler.GetComponent<Animator>().parameters.ContainsKey("exhaust"), 2);
    }

    [Fact]
    public void TwoRoundWinsDisconnectAndReturnToTheMenu()
    {
        Join();
        // At most 60 punches spaced 0.65 s apart, which stops the loop if the rounds never end.
        for (int i = 0; i < 60 && Client.score2 < 2; i++)
        {
            other.Send("Punch");
            Do("wait 0.65");
        }
        Assert.Equal(2, Client.score2);
        RunUntil(() => Application.loadedLevelName == "menu", 4);
        Assert.False(NetworkHandler.instance.isConnected);
        Assert.Contains("Disconnected!", output.ToString());
    }

    [Fact]
    public void WhenTheOtherPlayerLeavesTheGameGoesBackToTheMenu()
    {
        Join();
        other.Close();
        RunUntil(() => Application.loadedLevelName == "menu", 3);
        Assert.Contains("Enemy disconnected!", output.ToString());
    }

    [Fact]
    public void ButtonsAnswerOnlyForTheLocalPlayersNumber()
    {
        // With player number 2, only Fire2 is expected to count and Fire1 to be ignored.
        NetworkHandler.instance.localPlayerNum = "2";
        Input.Set("Fire2", true);
        Input.Set("Fire1", true);
        Assert.True(NetworkHandler.GetButton("Fire2") && NetworkHandler.GetButtonDown("Fire2"));
        Assert.False(NetworkHandler.GetButton("Fire1") || NetworkHandler.GetButtonDown("Fire1"));
        // A frame between press and release lets GetButtonUp see the change.
        Host.Frame();
        Input.Set("Fire2", false);
        Input.Set("Fire1", false);
        Assert.True(NetworkHandler.GetButtonUp("Fire2"));
        Assert.False(NetworkHandler.GetButtonUp("Fire1"));
    }
}
