// The host program: loads the business scene, runs its frames and takes typed input
// (click/type/toggle <object path>, wait <seconds>, quit), printing the screen after each line.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Builds and settles the scene and prints it, then handles one command per input line until
    /// Application.Quit sets the quit flag or input ends.
    /// </summary>
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        BusinessScene.Build();
        EngineLoop.RunUntilIdle();
        Console.Write(SceneHost.Screen());
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // The split yields at most three parts, so typed text keeps its spaces: "type a/b
            // hello world" gives type, a/b and hello world.
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            try
            {
                switch (words[0])
                {
                    case "click": SceneHost.Click(words[1]); break;
                    case "toggle": SceneHost.Toggle(words[1]); break;
                    case "type": SceneHost.Type(words[1], words.Length > 2 ? words[2] : ""); break;
                    // InvariantCulture makes "0.5" parse the same way in any locale.
                    case "wait": EngineLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "quit": Application.Quit(); break;
                    case "": continue;
                    default: Console.WriteLine("? click|type|toggle <path> [text], wait <seconds>, quit"); continue;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is System.Collections.Generic.KeyNotFoundException || e is FormatException)
            {
                // A missing argument, an unknown path or a bad number is reported, and the loop
                // then skips the frames and the screen.
                Console.WriteLine("? " + e.Message);
                continue;
            }
            EngineLoop.RunUntilIdle();
            // After quit, no further screen is printed.
            if (EngineLoop.QuitRequested) break;
            Console.WriteLine("----");
            Console.Write(SceneHost.Screen());
        }
        return 0;
    }
}
