// Entry point: registers the scenes, loads args[0] (default "Menu"), reads commands from standard
// input until its end or "quit" (see Host), then quits the engine, which saves PlayerPrefs.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        using (Host host = new Host(Console.Out))
        {
            host.Start(args.Length > 0 ? args[0] : "Menu");
            string line;
            while (!host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                host.Execute(line);
            }
        }
        Engine.Quit();
        return 0;
    }
}
