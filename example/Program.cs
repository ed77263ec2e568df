// The start: does the engine's part for the game's scripts. It runs frames of the engine stand-in,
// reading the host's input as lines from standard input, and prints what the game logs.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.SetPersistentDataPath(System.IO.Path.Combine(AppContext.BaseDirectory, "save"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "frames":
                    EngineHost.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        return 0;
    }
}
