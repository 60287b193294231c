// The Player: the host's part that Unity plays for the game's scripts. It sets the platform
// (--platform NAME, WindowsPlayer by default), lays out the scene, runs frames and then reads
// commands from standard input, one a line: "frames N" runs N frames, "quit" ends.
using System;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        var at = Array.IndexOf(args, "--platform");
        Application.platform = at >= 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[at + 1]) : RuntimePlatform.WindowsPlayer;

        new GameObject("ChanConnector").AddComponent<ChanConnector>();
        Engine.Frames(3);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "frames":
                    Engine.Frames(int.Parse(words[1]));
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }
}
