// The Menu scene and PlayerPrefsSerializer.
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndSaveTests
{
    static float Scale(string name) => Scenes.Find(name).transform.localScale.x;

    [Fact]
    public void Menu_buttons_pulse_play_loads_the_game_and_the_rest_answer()
    {
        Play.Start("Menu");
        Play.Do("wait 0.25");
        // After a quarter second the three pulsing buttons are scaled between 1.05 and 1.2, while
        // the reset button stays at 1.
        Assert.All(new[] { "b_play", "b_RateIt", "b_MoreGames" }, b => Assert.InRange(Scale(b), 1.05f, 1.2f));
        Assert.Equal(1f, Scale("b_ResetGames"));
        Image info = Scenes.Find("music_info").GetComponent<Image>();
        Assert.Contains("music_info_text: Music:", Play.Do("tap b_showHideMusicInfo", "wait 0.2"));
        // The first toggle fills the music info to 1. The second empties it and hides its text,
        // with alpha 0.
        Assert.Equal(1f, info.fillAmount);
        Play.Do("tap b_showHideMusicInfo", "wait 0.2");
        Assert.Equal(0f, info.fillAmount);
        Assert.Equal(0f, Scenes.Find("music_info_text").GetComponent<Text>().color.a);
        PlayerPrefs.SetInt("clean", 1);
        Play.Do("tap b_ResetGames");
        // Reset clears the stored preferences, including a key set just before the tap.
        Assert.False(PlayerPrefs.HasKey("clean"));
        Assert.Contains("Open URL: market://details?id=", Play.Do("tap b_RateIt"));
        Assert.Contains("Open URL: market://search?q=", Play.Do("tap b_MoreGames"));
        Assert.Contains("Quit App", Play.Do("key Escape"));
        string o = Play.Do("tap b_play");
        Assert.Contains("load_text: Loading...", o);
        // Play shows the loading text, and the Game scene's HUD is up within 0.6 s.
        o = Play.Do("wait 0.6");
        Assert.Contains("hp_text: 100/100", o);
    }

    [Fact]
    public void PlayerPrefsSerializer_round_trips_a_save_and_a_missing_key_gives_null_or_default()
    {
        Play.Start("Menu");
        DataBase saved = new DataBase
        {
            inventItemList = new List<InventItem> { new InventItem(1, 3) },
            worldObjectList = new List<WorldObject> { new WorldObject(3, 60f, new Vec3(1f, 2f, 3f), new Vec3(0f, 90f, 0f)) },
            position = new Vec3(4f, 0.8f, -6f),
            itemEquipID = 5, hp = 80f, food = 70f, xp = 30f, level = 2,
        };
        PlayerPrefsSerializer.Save("data", saved);
        // Both the untyped and the generic Load must read back the same save.
        foreach (DataBase back in new[] { (DataBase)PlayerPrefsSerializer.Load("data"), (DataBase)PlayerPrefsSerializer.Load<DataBase>("data") })
        {
            Assert.Equal((1, 3), (back.inventItemList[0].id, back.inventItemList[0].count));
            WorldObject wall = back.worldObjectList[0];
            // The Vec3 fields convert to Vector3 for comparison.
            Assert.Equal((3, 60f, new Vector3(1f, 2f, 3f), new Vector3(0f, 90f, 0f)), (wall.id, wall.hp, (Vector3)wall.position, (Vector3)wall.rotation));
            Assert.Equal(new Vector3(4f, 0.8f, -6f), (Vector3)back.position);
            Assert.Equal((5, 80f, 70f, 30f, 2), (back.itemEquipID, back.hp, back.food, back.xp, back.level));
        }
        Assert.Null(PlayerPrefsSerializer.Load("missing"));
        Assert.Null(PlayerPrefsSerializer.Load<DataBase>("missing"));
        // A missing key gives null for the untyped and reference-type loads, and the type's
        // default (0 for int) otherwise.
        Assert.Equal(0, PlayerPrefsSerializer.Load<int>("missing"));
        // Settings data edited outside the game to hold another type is refused, not built.
        PlayerPrefsSerializer.Save("data", new Dictionary<string, int> { ["a"] = 1 });
        // Loading the dictionary back through the untyped Load throws a SerializationException.
        Assert.Throws<SerializationException>(() => PlayerPrefsSerializer.Load("data"));
    }
}
