// Stand-in for the game's online server (not its code): a referee with simple rules of its own that
// answers what NetworkHandler and TestSocket send, on localhost only.
// Usage: dotnet run --project stubs/Server [port]   (port 8080 by default)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Server
{
    public class Program
    {
        public static void Main(string[] args)
        {
            WebSocketServer server = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("Game server stand-in listening on ws://localhost:" + server.Port + "/ (Enter stops it)");
            Console.ReadLine();
            server.Stop();
        }

        public static WebSocketServer Start(int port)
        {
            var match = new Match();
            var server = new WebSocketServer(System.Net.IPAddress.Loopback, port);
            server.AddWebSocketService<Player>("/", p => p.match = match);
            server.Start();
            return server;
        }
    }

    // The state of the one match: who joined, and each player's health, stamina and guard.
    public class Match
    {
        public List<Player> players = new List<Player>();
        public float[] health = { 0, 100, 100 }, stamina = { 0, 100, 100 };
        public bool[] blocking = new bool[3];
        public double[] lastPunch = new double[3];
        public Stopwatch clock = Stopwatch.StartNew();
        public Random random = new Random();
    }

    public class Player : WebSocketBehavior
    {
        public Match match;
        int number;

        void Broadcast(string message)
        {
            foreach (Player p in match.players)
                p.Send(message);
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            lock (match)
            {
                switch (e.Data)
                {
                    case "Ping":
                        Send("Pong");
                        break;
                    case "Play":
                        match.players.Add(this);
                        number = match.players.Count;
                        Send("MyNumber," + number);
                        if (number == 2)
                            Broadcast("Start");
                        break;
                    case "Punch":
                        if (number > 0)
                            Punch(number, 3 - number);
                        break;
                    case "BlockDown":
                        match.blocking[number] = true;
                        Broadcast("StartBlock," + number);
                        break;
                    case "BlockUp":
                        match.blocking[number] = false;
                        Broadcast("StopBlock," + number);
                        break;
                }
            }
        }

        // A punch costs 20 stamina, which comes back at 120 a second after a rest of 0.45 s.
        void Punch(int n, int other)
        {
            double now = match.clock.Elapsed.TotalSeconds;
            float rested = (float)Math.Max(0, now - match.lastPunch[n] - 0.45);
            match.stamina[n] = Math.Min(100, match.stamina[n] + 120 * rested);
            match.lastPunch[n] = now;
            if (match.stamina[n] < 20)
            {
                match.stamina[n] = 0;
                Broadcast("Exhausted," + n);
                return;
            }
            match.stamina[n] -= 20;
            Broadcast("StartPunch," + n);
            Broadcast("Stamina," + n + "," + (int)match.stamina[n]);
            if (match.blocking[other])
            {
                Broadcast("AttackBlocked," + other);
                return;
            }
            int amount = match.random.Next(6, 13);
            match.health[other] -= amount;
            Broadcast("TakeDamage," + other + "," + amount);
            if (match.health[other] <= 0)
            {
                Broadcast("Dead," + other);
                match.health[1] = match.health[2] = 100;
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            lock (match)
            {
                if (!match.players.Remove(this))
                    return;
                Broadcast("Disconnected");
                if (match.players.Count == 0)
                {
                    match.health[1] = match.health[2] = match.stamina[1] = match.stamina[2] = 100;
                    match.blocking = new bool[3];
                }
            }
        }
    }
}
