using System;
using System.IO;

/// <summary>
/// Starts the game: `Host [--data DIR] [FILE]`. Commands come from FILE, else from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cartgame");
        string file = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else file = args[i];
        }
        GameHost host = new GameHost(data);
        host.Start();
        TextReader input = file != null ? new StreamReader(file) : Console.In;
        string line;
        while (!host.Finished && (line = input.ReadLine()) != null)
            host.Run(line);
        return 0;
    }
}
