// The Game scene (start, HUD, hunger, death, aim, melee, pick-up, loot, saves, inventory, eating,
// equipping, crafting and levels), played as a player would, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;
using Id = Scenes.ItemId;

public class GameTests
{
    static MainController Main => Play.Main;

    // Items held, as a pickup or loot would leave them (no message).
    static void Give(int id, int count) => Main.inventar.inventarDictionary.Add(id, count);

    /// <summary>
    /// Objects with a RectTransform are skipped, so a UI element whose name shares the prefix is
    /// never chosen.
    /// </summary>
    static GameObject First(string name) => Host.ActiveObjects().First(g => g.name.StartsWith(name) && !(g.transform is RectTransform));

    // Stands 3 m south of the first object whose name starts with name, looks at it, and lets the aim select it.
    static string Near(string name)
    {
        // The height of 0.8 matches where the grounded player settles, as asserted in the start
        // test.
        Main.player.transform.position = First(name).transform.position + new Vector3(0f, 0.8f, -3f);
        return Play.Do("look " + name, "wait 0.2");
    }

    /// <summary>
    /// Builds from the Wooden wall prefab in SoList with zero rotation, the same way a built wall
    /// enters buildTrans and the save.
    /// </summary>
    static GameObject Wall(Vector3 at) => Main.builder.CreatBuildObject(Main.sceneObjectCollection.SoList[Id.WoodenWall].gameObject, at, Vector3.zero, "Wooden wall");

    [Fact]
    public void Start_wires_spawns_saves_and_shows_the_HUD()
    {
        string o = Play.Start();
        foreach (string line in new[] { "hp_text: 100/100", "food_text: 100/100", "xp_text: 0/100", "xp_indicator_text: Level 0" })
            Assert.Contains(line, o);
        Assert.Empty(Main.inventar.inventarDictionary.Keys);
        Assert.True(Scenes.Find("SpawnedResources").transform.childCount >= Main.spawnResources.countItem);
        // A save exists as soon as the game starts, before any save point or key is used.
        Assert.NotNull(PlayerPrefsSerializer.Load("data"));
        // Together the tabs hold five recipes: Axe and Wooden wall, then Bow, Arrow and Fishing
        // rod, the same five named in the red-row rule test.
        Assert.Equal(2, Scenes.Find("tab0_list").transform.childCount);
        Assert.Equal(3, Scenes.Find("tab1_list").transform.childCount);
        Play.Do("wait 1");
        Assert.True(Main.player.rfps.Grounded);
        Assert.Equal(0.8f, Main.player.transform.position.y, 2);
    }

    [Fact]
    public void Hunger_food_falls_then_hp()
    {
        Play.Start();
        Main.foodLostTime = 0.5f;
        string o = Play.Do("wait 10.6");
        Assert.Contains("food_text: 99/100", o);
        Assert.Contains("food_text: 98/100", o);
        // No hp_text line appears in the output, so hp does not change while food is still above
        // zero.
        Assert.DoesNotContain("hp_text", o);
        Main.food.Value = 1f;
        o = Play.Do("wait 1");
        Assert.Contains("food_text: 0/100", o);
        Assert.Contains("hp_text: 99/100", o);
        // With food at 1, food reaches 0 within the second, and hp then falls one point at a time:
        // 99, then 98.
        Assert.Contains("hp_text: 98/100", o);
    }

    [Fact]
    public void Death_saves_shows_an_ad_and_the_lose_screen()
    {
        Play.Start();
        Main.xp.Value = 30f;
        Give(Id.Wood, 3);
        Main.hp.Value = 1f;
        Main.food.Value = 1f;
        // With hp and food both at 1, starvation kills the player within the ten seconds.
        string o = Play.Do("wait 10");
        Assert.Contains("Ad: video", o);
        Assert.Contains("lose_text: You died", o);
        DataBase save = (DataBase)PlayerPrefsSerializer.Load("data");
        Assert.Equal(30f, save.xp);
        // A death save keeps xp but clears the inventory and the position.
        Assert.Null(save.inventItemList);
        Assert.Null(save.position);
        MainController dead = Main;
        o = Play.Do("tap b_restart");
        // Restart builds a new MainController, so the earlier reference no longer equals Main.
        Assert.NotSame(dead, Main);
        Assert.Contains("hp_text: 100/100", o);
        // Setting hp to zero brings back the lose screen, which is how b_menu_lose becomes
        // available to tap.
        Main.hp.Value = 0f;
        o = Play.Do("tap b_menu_lose");
        Assert.Contains("title: Survival", o);
    }

    [Fact]
    public void Aim_selects_the_object_in_sight()
    {
        Play.Start();
        string o = Near("SavePoint");
        Assert.Contains("action_label: Action", o);
        Assert.Contains("indicatorText: Save point", o);
        o = Near("LootChest");
        Assert.Contains("indicatorText: Chest", o);
        Assert.NotNull(Host.Find("b_ActionLoot"));
        // A chest can only be taken, so the indicator stays empty. Aiming at a tree fills it to 1
        // within half a second.
        Assert.Equal(0f, Main.ui.indicatorImage.fillAmount);
        o = Near("Tree");
        Assert.Contains("indicatorText: Tree", o);
        Assert.Null(Host.Find("b_ActionLoot"));
        Play.Host.Frames(0.5f);
        Assert.Equal(1f, Main.ui.indicatorImage.fillAmount);
    }

    [Fact]
    public void Melee_swings_damages_and_takes_the_drops()
    {
        Play.Start();
        Give(Id.Axe, 1);
        // The axe is equipped and the inventory is then closed, so that later taps reach b_attack.
        Play.UseItem(Id.Axe);
        Play.Do("tap b_inventarClose");
        Near("Tree");
        Attackable tree = Main.SelectedSceenObject.GetComponent<Attackable>();
        string o = Play.Do("down b_attack", "wait 0.3");
        // One hit lands in 0.3 s: 40 hp minus the base 5 and the axe's 20 against trees leaves 15.
        Assert.Equal(40f - 5f - 20f, tree.HP.Value);
        // The next 25-damage hit finishes the 15 remaining, and the tree gives its 3 wood.
        o += Play.Do("wait 1", "up b_attack");
        Assert.Contains("sound: WoodChop", o);
        Assert.Contains("message_text: Add 3 Wood", o);
        Assert.Equal(3, Play.Count(Id.Wood));
        Assert.True(tree == null);
        // A swing passes by what can only be taken.
        Near("LootChest");
        o = Play.Do("down b_attack", "wait 1", "up b_attack");
        Assert.Contains("sound: miss", o);
        Assert.DoesNotContain("Exception", o);
    }

    [Fact]
    public void Pick_up_moves_the_drops_and_removes_the_object()
    {
        Play.Start();
        Near("Branch");
        SceneObject branch = Main.SelectedSceenObject;
        string o = Play.Do("tap b_ActionLoot");
        Assert.Contains("sound: pickup", o);
        Assert.Contains("message_text: Add 2 Wood", o);
        Assert.Equal(2, Play.Count(Id.Wood));
        Assert.True(branch == null);
    }

    [Fact]
    public void Loot_window_shows_the_items_and_b_take_moves_one()
    {
        Play.Start();
        Give(Id.Stone, 1);
        Near("LootChest");
        string o = Play.Do("tap b_ActionLoot");
        // The chest's rows come from its drop list, while the inventory side lists the player's
        // own items.
        Assert.Contains("box_loot_list/Wood: 4", o);
        Assert.Contains("box_loot_list/Fishing rod: 1", o);
        Assert.Contains("inventar_loot_list/Stone: 1", o);
        o = Play.Do("tap b_take 2", "wait 0.1");
        // The second chest row held two stone, and taking it merges them with the one already
        // held: 1 + 2 = 3.
        Assert.Contains("inventar_loot_list/Stone: 3", o);
        Assert.Equal(3, Play.Count(Id.Stone));
        Assert.Equal(4, Host.FindAll("b_take").Count);
        // The moved row leaves the chest's drop list entirely, so four take buttons remain.
        Assert.DoesNotContain(Scenes.Find("LootChest").GetComponent<DropInfo>().dropList, d => d.so.ID == Id.Stone);
        Play.Do("tap b_lootClose");
        Main.inventar.RemoveItem(Id.Stone, 3);
        Give(Id.Axe, 1);
        Give(Id.Berries, 2);
        o = Play.Do("tap b_ActionLoot");
        // Reopening lists the inventory as it is now: the stone has gone and the axe and berries
        // appear.
        Assert.Contains("inventar_loot_list/Axe: 1", o);
        Assert.Contains("inventar_loot_list/Berries: 2", o);
    }

    [Fact]
    public void Save_point_saves_and_says_Game_Save()
    {
        Play.Start();
        Give(Id.Wood, 3);
        Near("SavePoint");
        string o = Play.Do("tap b_ActionLoot");
        Assert.Contains("message_text: Game Save", o);
        Assert.Equal(3, ((DataBase)PlayerPrefsSerializer.Load("data")).inventItemList.Single(i => i.id == Id.Wood).count);
    }

    [Fact]
    public void Save_and_load_by_keys_and_at_a_new_start()
    {
        Play.Start();
        Give(Id.Bow, 1);
        Give(Id.Wood, 3);
        Play.UseItem(Id.Bow);
        Play.Do("tap b_inventarClose");
        Wall(new Vector3(10f, 0f, 10f)).GetComponent<Attackable>().HP.Value = 40f;
        Main.player.transform.position = new Vector3(5f, 0.8f, 5f);
        Main.xp.Value = 100f;
        Main.hp.Value = 80f;
        Main.food.Value = 70f;
        // Key O saves. Start with fresh: false then rebuilds the scene from that save.
        Assert.Contains("Save", Play.Do("key O"));
        string o = Play.Start(fresh: false);
        Assert.Contains("hp_text: 80/100", o);
        Assert.Contains("food_text: 70/100", o);
        Assert.Equal(3, Play.Count(Id.Wood));
        Assert.Equal(Id.Bow, Main.ui.weaponItem.id);
        Assert.NotNull(Main.weaponGO);
        Assert.Equal(new Vector3(10f, 0f, 10f), Main.buildTrans.GetChild(0).position);
        Assert.Equal(40f, Main.buildTrans.GetChild(0).GetComponent<Attackable>().HP.Value);
        // Only x and z are compared, because the height is left to the ground.
        Assert.Equal(new Vector2(5f, 5f), new Vector2(Main.player.transform.position.x, Main.player.transform.position.z));
        // An xp of exactly 100 reached the first threshold, so the load restores level 1.
        Assert.Equal(1, Main.level.Value);
        Main.inventar.RemoveItem(Id.Wood, 3);
        Main.hp.Value = 50f;
        Assert.Contains("Load", Play.Do("key L"));
        Assert.Equal(3, Play.Count(Id.Wood));
        Assert.Equal(80f, Main.hp.Value);
        // Key L reloads within the same session without duplicating the saved wall.
        Assert.Equal(1, Main.buildTrans.childCount);
    }

    [Fact]
    public void Inventory_rows_follow_the_items_and_offer_actions()
    {
        Play.Start();
        Give(Id.Berries, 2);
        Give(Id.Axe, 1);
        Give(Id.WoodenWall, 1);
        Give(Id.Wood, 3);
        string o = Play.Do("tap b_inventarOpen");
        Assert.Contains("inventar_list/Berries: 2", o);
        Assert.Contains("inventar_list/Wood: 3", o);
        Assert.Equal(4, Host.FindAll("b_selected").Count);
        // Rows follow the order in which items were given: 1 Berries, 2 Axe, 3 Wooden wall, 4
        // Wood.
        Assert.Contains("action_text: Eat", Play.Do("tap b_selected 1"));
        Assert.Contains("action_text: Equip", Play.Do("tap b_selected 2"));
        Assert.Contains("action_text: Build", Play.Do("tap b_selected 3"));
        Play.Do("tap b_selected 4");
        // Wood offers no action, so no action panel opens for row 4.
        Assert.Null(Host.Find("bgo_selectAction"));
        Play.Do("tap b_inventarClose");
        Assert.Null(Host.Find("inventar"));
        Main.inventar.RemoveItem(Id.Axe, 1);
        Main.inventar.inventarDictionary[Id.Wood] = 5;
        o = Play.Do("tap b_inventarOpen");
        Assert.Contains("inventar_list/Wood: 5", o);
        // The axe row is gone and wood shows its new count, leaving three rows.
        Assert.Equal(3, Host.FindAll("b_selected").Count);
        // One item used up and two gained since the last opening: a row for each of them.
        Play.Do("tap b_inventarClose");
        Main.inventar.RemoveItem(Id.WoodenWall, 1);
        Give(Id.Axe, 1);
        Give(Id.Stone, 2);
        o = Play.Do("tap b_inventarOpen");
        Assert.Contains("inventar_list/Axe: 1", o);
        Assert.Contains("inventar_list/Stone: 2", o);
        Assert.Equal(4, Host.FindAll("b_selected").Count);
    }

    [Fact]
    public void Eat_raises_hp_and_food_capped_and_uses_one()
    {
        Play.Start();
        Give(Id.Berries, 2);
        Main.hp.Value = 95f;
        Main.food.Value = 50f;
        string o = Play.UseItem(Id.Berries);
        // Berries add 20 food (50 → 70), and hp is capped at 100 even though it started at 95.
        Assert.Contains("hp_text: 100/100", o);
        Assert.Contains("food_text: 70/100", o);
        Assert.Contains("inventar_list/Berries: 1", o);
        Assert.Contains("sound: PlayerEating", o);
    }

    [Fact]
    public void Equip_puts_the_item_in_hand_and_the_slot_unequips_it()
    {
        Play.Start();
        Give(Id.Axe, 1);
        Play.UseItem(Id.Axe);
        GameObject axe = Main.weaponGO;
        Assert.Same(Main.player.Hand.transform, axe.transform.parent);
        Assert.Equal("attack_axe", Main.ui.b_attackImage.sprite.name);
        Assert.Equal("axe", Main.ui.weaponItem.ItemImage.sprite.name);
        Assert.Equal(0, Play.Count(Id.Axe));
        // The axe was the only item, so after equipping, the inventory has no rows.
        Assert.Empty(Host.FindAll("b_selected"));
        string o = Play.Do("tap b_weapon_item_click");
        Assert.Contains("inventar_list/Axe: 1", o);
        Assert.Null(Main.weapon);
        // Unequipping returns the axe to the inventory and destroys its in-hand object.
        Assert.True(axe == null);
        Assert.Equal("attack_hand", Main.ui.b_attackImage.sprite.name);
        Assert.Equal("hand", Main.ui.weaponItem.ItemImage.sprite.name);
    }

    [Fact]
    public void Craft_selects_tints_switches_tabs_and_crafts()
    {
        Play.Start();
        Give(Id.Wood, 3);
        string o = Play.Do("tap b_craftOpen");
        Assert.Contains("craft_name: Axe", o);
        // Axe is selected first, and its missing stone is tagged red because none is held.
        Assert.Contains("component_2_name: Stone | 1 [red]", o);
        Assert.Contains("tab0_list/Axe: Axe [red]", o);
        // The trailing newline shows that the row carries no [red] tag: three wood is enough for
        // the wall.
        Assert.Contains("tab0_list/Wooden wall: Wooden wall\n", o);
        o = Play.Do("tap b_tabClick 2");
        Assert.Contains("tab1_list/Bow: Bow\n", o);
        Assert.Contains("craft_name: Bow", Play.Do("tap b_click 1"));
        o = Play.Do("tap b_craftButton", "wait 4.2");
        // The bow costs all three wood and gives 10 xp, after which its row turns red.
        Assert.Equal(1, Play.Count(Id.Bow));
        Assert.Equal(0, Play.Count(Id.Wood));
        Assert.Contains("xp_text: 10/100", o);
        Assert.Contains("message_text: Add 10 exp", o);
        Assert.Contains("tab1_list/Bow: Bow [red]", o);
    }

    [Fact]
    public void Level_up_at_the_threshold_keeps_the_remainder()
    {
        Play.Start();
        Main.xp.Value = 95f;
        Give(Id.Wood, 3);
        string o = Play.Do("tap b_craftOpen", "tap b_tabClick 2", "tap b_click 1", "tap b_craftButton");
        // 95 + 10 = 105 crosses the threshold of 100, leaving 5 toward the next threshold of 200.
        Assert.Contains("xp_text: 5/200", o);
        Assert.Equal(1, Main.level.Value);
        Assert.Equal(5f, Main.xp.Value);
    }

    [Fact]
    public void Rule_damage_is_dp_plus_the_weapons_damage_for_the_type_else_its_default()
    {
        Play.Start();
        Attackable tree = First("Tree").GetComponent<Attackable>(), rock = First("Rock").GetComponent<Attackable>();
        // With no weapon, damage is the base dp of 5.
        Main.getDamageToTarget(tree);
        Assert.Equal(40f - 5f, tree.HP.Value);
        Main.weapon = Main.sceneObjectCollection.SoList[Id.Axe].GetComponent<WeaponItem>();
        Main.getDamageToTarget(tree);
        Assert.Equal(35f - (5f + 20f), tree.HP.Value);
        // The axe has no entry for rocks, so its default of 5 applies: 40 - (5 + 5) = 30.
        Main.getDamageToTarget(rock);
        Assert.Equal(40f - (5f + 5f), rock.HP.Value);
    }

    [Fact]
    public void Rule_recipe_rows_are_red_only_when_a_component_is_missing_or_short()
    {
        Play.Start();
        string Red()
        {
            Main.ui.checkCraftAllInstruction();
            // A recipe counts as red when its row image has a green component below 0.1. Names are
            // listed in row order.
            return string.Join(",", Main.ui.craftInstractionList.Where((c, i) => Main.ui.imageInstractionList[i].color.g < 0.1f).Select(c => c.soCraft.name));
        }
        Give(Id.Wood, 2);
        Give(Id.Stone, 1);
        // With two wood and one stone, only the wall and the bow fall short, both on wood.
        Assert.Equal("Wooden wall,Bow", Red());
        Main.inventar.inventarDictionary.Remove(Id.Stone);
        Main.inventar.inventarDictionary[Id.Wood] = 5;
        // With five wood and no stone, the wall and the bow are met, and each recipe needing stone
        // turns red.
        Assert.Equal("Axe,Arrow,Fishing rod", Red());
    }

    [Fact]
    public void Rule_level_rises_at_the_threshold_only_and_keeps_the_remainder()
    {
        Play.Start();
        Main.xp.Value = 99f;
        Assert.Equal(0, Main.level.Value);
        Main.xp.Value = 100f;
        Assert.Equal((1, 0f), (Main.level.Value, Main.xp.Value));
        Main.xp.Value = 199f;
        // At level 1 the threshold is 200, so 199 does not raise the level.
        Assert.Equal(1, Main.level.Value);
        Main.xp.Value = 230f;
        // 230 crosses 200, which leaves level 2 with 30 xp.
        Assert.Equal((2, 30f), (Main.level.Value, Main.xp.Value));
    }

    [Fact]
    public void Rule_a_death_save_keeps_xp_level_and_buildings_and_starts_full_and_empty()
    {
        Play.Start();
        Give(Id.Wood, 3);
        Main.xp.Value = 140f;
        Main.food.Value = 20f;
        Wall(new Vector3(10f, 0f, 10f));
        Main.hp.Value = 0f;
        // Setting hp to zero is enough to write the death save that this restart loads.
        Play.Start(fresh: false);
        Assert.Equal((100f, 100f), (Main.hp.Value, Main.food.Value));
        Assert.Empty(Main.inventar.inventarDictionary.Keys);
        // 140 xp at level 0 crosses 100, leaving level 1 with 40 xp.
        Assert.Equal((1, 40f), (Main.level.Value, Main.xp.Value));
        Assert.Equal(1, Main.buildTrans.childCount);
    }
}
