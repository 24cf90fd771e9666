// The start: the game in a console, with the engine's part played by Host.
// Usage: dotnet run --project example [server address]; then type commands (see README.md).
using System;
using System.Collections.Concurrent;
using System.Threading;

if (args.Length > 0)
    Scenes.serverAddress = args[0];
Host.realTime = true;
Host.Start();
Console.Write(Host.Screen());
// Lines are read on their own thread, so the game runs on while the player types.
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string read;
    while ((read = Console.ReadLine()) != null)
        lines.Add(read);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();
while (!lines.IsCompleted)
{
    if (!lines.TryTake(out string line))
    {
        Host.Frame();
        continue;
    }
    try
    {
        if (!Host.Execute(line))
            break;
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
    Console.Write(Host.Screen());
}
