// Shared set-up for the tests: a PlayerPrefs file of their own, the example's scenes, and one Host
// that loads a scene and plays typed commands through it, as a player would.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly Host Host = new Host();

    static Play()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt"));
        Scenes.Register();
    }

    // Loads the scene from a clean engine; fresh also deletes every saved key first.
    public static string Start(string scene = "Game", bool fresh = true)
    {
        if (fresh)
            PlayerPrefs.DeleteAll();
        Engine.Reset();
        return Host.Start(scene);
    }

    public static string Do(params string[] lines)
    {
        string printed = string.Empty;
        foreach (string line in lines)
            printed += Host.Execute(line);
        return printed;
    }

    public static MainController Main => MainController.Instance;

    public static int Count(int id) => Main.inventar.inventarDictionary.ContainsKey(id) ? Main.inventar.inventarDictionary[id] : 0;

    // Inventory -> the item's row -> its action (Eat, Equip or Build).
    public static string UseItem(int id)
    {
        string shown = Do("tap b_inventarOpen");
        int row = Main.ui.ItemInventarList.FindIndex(r => r.id == id) + 1;
        return shown + Do("tap b_selected " + row, "tap b_action_select_item");
    }
}
