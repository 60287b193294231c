// The Player: the host's part that Unity plays for the game's scripts. It sets the platform
// (--platform NAME, WindowsPlayer by default) and persistentDataPath (--data DIR), lays out the
// scene, runs frames and then reads commands from standard input, one a line: "frames N" runs N
// frames, "click TEXT" clicks a button or toggle and "type TEXT" types into the text field (both
// in the next frame), "screen" prints the last frame's IMGUI controls, the sprite and what is under
// the prefab root, "quit" ends. --make-data DIR writes ABTest's example bundles and tables, and exits.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        var at = Array.IndexOf(args, "--platform");
        Application.platform = at >= 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[at + 1]) : RuntimePlatform.WindowsPlayer;

        at = Array.IndexOf(args, "--make-data");
        if (at >= 0)
        {
            ABTestScene.Make(args[at + 1]);
            return;
        }
        at = Array.IndexOf(args, "--data");
        if (at >= 0) Application.persistentDataPath = args[at + 1];

        new GameObject("ChanConnector").AddComponent<ChanConnector>();
        var abTest = ABTestScene.Lay();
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
                case "click":
                    GUILayout.Click(line.Substring(6));
                    break;
                case "type":
                    GUILayout.Type(line.Substring(5));
                    break;
                case "screen":
                    foreach (var row in GUILayout.Drawn.GroupBy(c => c.line))
                        Console.WriteLine("  " + string.Join("  ", row));
                    var atlas = abTest.mSprite.atlas;
                    Console.WriteLine($"  sprite: atlas {(atlas ? atlas.gameObject.name : "none")}, spriteName {abTest.mSprite.spriteName}");
                    foreach (Transform t in abTest.mPrefabRoot.transform)
                        Console.WriteLine($"  prefab root: {t.gameObject.name}, layer {t.gameObject.layer}");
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
