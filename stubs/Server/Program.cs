// Stand-in for the game's online server (not its code): a referee with simple rules of its own that
// answers what NetworkHandler and TestSocket send, on localhost only.
// It runs on .NET's own HttpListener: WebSocketSharp-netstandard's server throws on this runtime
// (Action.BeginInvoke is not supported) when a client speaks as soon as it is open, as NetworkHandler does.
// Usage: dotnet run --project stubs/Server [port]   (port 8080 by default)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            HttpListener server = Start(port);
            Console.WriteLine("Game server stand-in listening on ws://localhost:" + port + "/ (Enter stops it)");
            Console.ReadLine();
            server.Stop();
        }

        public static HttpListener Start(int port)
        {
            var match = new Match();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Task.Run(async () => {
                while (listener.IsListening)
                    _ = new Player { match = match }.Serve(await listener.GetContextAsync());
            });
            return listener;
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

    public class Player
    {
        public Match match;
        int number;
        WebSocket socket;
        Task sending = Task.CompletedTask;

        public async Task Serve(HttpListenerContext context)
        {
            socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
            var buffer = new byte[1024];
            try
            {
                WebSocketReceiveResult r;
                while ((r = await socket.ReceiveAsync(buffer, CancellationToken.None)).MessageType != WebSocketMessageType.Close)
                    OnMessage(Encoding.UTF8.GetString(buffer, 0, r.Count));
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (WebSocketException)
            {
            }
            OnClose();
        }

        void Send(string message)
        {
            Then(() => socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None));
        }

        // Queues a step of this player's output: steps run one after another, and no thread waits for them.
        void Then(Func<Task> step)
        {
            lock (this)
                sending = sending.ContinueWith(_ => step()).Unwrap();
        }

        void Broadcast(string message)
        {
            foreach (Player p in match.players)
                p.Send(message);
        }

        void OnMessage(string data)
        {
            lock (match)
            {
                switch (data)
                {
                    case "Ping":
                        Send("Pong");
                        break;
                    case "Play":
                        // NetworkHandler sends "Play" from its open handler, where its WebSocket
                        // library cannot take a message yet: the answer waits a moment.
                        Then(() => Task.Delay(50));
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

        void OnClose()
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
