// Stand-in for the Unity player: the executable. Starts scene 0 and reads console commands from standard input.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PLAYER_DATA");
        if (string.IsNullOrEmpty(data))
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            data = Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".card-game-player");
        }
        bool piped = Console.IsInputRedirected;
        Console.WriteLine("Game data folder: " + data);
        var console = PlayerConsole.Start(Path.GetFullPath(data));
        Console.WriteLine(console.Reply("show"));
        Console.WriteLine("Type help for the commands.");
        while (!console.Quit)
        {
            if (!piped)
                Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null)
                break;
            if (line.Trim().Length == 0)
                continue;
            if (piped)
                Console.WriteLine("> " + line);
            // The engine prints the Debug log itself as it comes, so only the command's own reply is written here.
            string reply = console.Reply(line);
            if (reply.Length > 0)
                Console.WriteLine(reply);
        }
        return 0;
    }
}
