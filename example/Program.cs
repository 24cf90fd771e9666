// The start: the game in a console, with the engine's part played by Host.
// Usage: dotnet run --project example [server address]; then type commands (see README.md).
using System;

if (args.Length > 0)
    Scenes.serverAddress = args[0];
Host.realTime = true;
Host.Start();
Console.Write(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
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
