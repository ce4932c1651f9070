// Build, bow, fishing, deep water, bots, ads, pause, keys, move, messages and sound, and the
// rules they rest on, played through the "Game" scene.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Id = Scenes.ItemId;

public class WorldTests
{
    /// <summary>
    /// Every helper and test reads the controller through this property, so each one sees the
    /// instance of whichever scene Play.Start loaded last.
    /// </summary>
    static MainController M => Play.Main;

    // Stands the player at pos, turned by yaw, the camera pitched down by pitch.
    static void Place(Vector3 pos, float yaw, float pitch)
    {
        // Only the body's yaw and the camera's pitch are set, so the aim direction is the sum of
        // the two rotations and the player's height stays whatever pos gives.
        M.player.transform.position = pos;
        M.player.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        M.CameraFPS.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
    }

    // Gives one item (no message), then uses it from the inventory.
    static string Use(int id)
    {
        // Each call adds exactly one item, so the counts asserted later rise by one for every Use
        // before any consumption.
        M.inventar.AddDropItem(M.sceneObjectCollection.SoList[id]);
        return Play.UseItem(id);
    }

    /// <summary>
    /// Scenes.Find resolves the zone by its object name, and the SpawnZone component gives tests
    /// direct Spawn calls and access to spawnList.
    /// </summary>
    static SpawnZone Zone(string name) => Scenes.Find(name).GetComponent<SpawnZone>();

    /// <summary>
    /// The default 0.15 tolerance absorbs physics and frame-step rounding in positions, such as the
    /// 2.42 ground-hit distance.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float d = 0.15f) => Vector3.Distance(a, b) < d;

    /// <summary>
    /// The preview counts as blocked when its marker is pure red: red above 0.9 and green below
    /// 0.1. Any other tint counts as buildable.
    /// </summary>
    static bool Red(Builder b) => b.meshSelectBlock.material.color.r > 0.9f && b.meshSelectBlock.material.color.g < 0.1f;

    [Fact]
    public void Build_PreviewFollowsAim_PlacesOnLayer14_CancelRemovesPreview()
    {
        Play.Start();
        M.inventar.AddDropItem(Id.WoodenWall, 1);
        Place(new Vector3(0f, 0.8f, -20f), 0f, 30f);
        // The build label appears only once the preview exists, so the output of Use and of the
        // short wait are checked together.
        Assert.Contains("build_label: Build", Use(Id.WoodenWall) + Play.Do("wait 0.3"));
        Builder b = M.builder;
        GameObject preview = b.obj;
        // Eye at 1.4, 30 degrees down: ground hit 2.42 ahead, the wall half its width further on.
        Assert.True(Near(preview.transform.position, new Vector3(0f, 0f, -16.58f)));
        // After the turn the preview sits 3.42 along +x at the player's own z. That is the same
        // distance as before, now to the side, which shows that it tracks the aim rather than
        // staying where it was first placed.
        Play.Do("mouse 45 0", "wait 0.3");
        Assert.True(Near(preview.transform.position, new Vector3(3.42f, 0f, -20f)));
        Assert.False(Red(b));
        // Placing the wall gives it the built layer, makes its collider solid and removes its
        // Rigidbody, as the next three asserts check.
        Assert.Contains("sound: Craft", Play.Do("tap b_build"));
        Assert.Equal(Scenes.LayerBuilt, preview.layer);
        Assert.False(preview.GetComponent<Collider>().isTrigger);
        Assert.Null(preview.GetComponent<Rigidbody>());
        Assert.False(M.isBuild.Value);
        // Worked count: one item from AddDropItem plus one from Use makes 2, and placing consumes
        // one, leaving 1.
        Assert.Equal(1, Play.Count(Id.WoodenWall));
        Assert.False(b.SelectObj.activeSelf);

        // A second preview is started; it must be a new object, and the wall placed before must
        // stay in the world.
        Use(Id.WoodenWall);
        GameObject second = b.obj;
        Assert.True(second != null && second != preview);
        Play.Do("tap b_cancel_build");
        Assert.True(second == null);
        Assert.False(M.isBuild.Value);
        // Use raised the count from 1 to 2, and after the cancel it is still 2: the item is taken
        // only when a wall is placed, never when a preview is cancelled.
        Assert.Equal(2, Play.Count(Id.WoodenWall));
        Assert.True(preview != null);
    }

    [Fact]
    public void Build_Rule_OverlapOrNoGround_BlocksPlacement()
    {
        Play.Start();
        // Aimed at the ground just before the loot chest (4, 0, 6): the preview stands in it.
        Place(new Vector3(4f, 0.8f, 2f), 0f, 25f);
        Use(Id.WoodenWall);
        Play.Do("wait 0.4");
        Builder b = M.builder;
        Button build = Host.Find("b_build").GetComponent<Button>();
        // The two flags fail separately: isCanBuild goes false on overlap with the chest, and
        // isCanBuildThisPlace goes false when no ground is hit. Either one alone turns the marker
        // red and disables b_build.
        Assert.False(b.isCanBuild);
        Assert.True(b.isCanBuildThisPlace);
        Assert.True(Red(b));
        Assert.False(build.interactable);
        // Tapping a disabled button only reports it as not interactable, so nothing is placed.
        Assert.Contains("not interactable", Play.Do("tap b_build"));

        // Looking up: no ground in reach.
        Play.Do("mouse 0 25", "wait 0.4");
        Assert.True(b.isCanBuild);
        Assert.False(b.isCanBuildThisPlace);
        Assert.True(Red(b));
        Assert.False(build.interactable);
        Play.Do("tap b_build");
        // Layer 0 shows the preview was not placed. Build mode stays on and the item count stays
        // at 1.
        Assert.Equal(0, b.obj.layer);
        Assert.True(M.isBuild.Value);
        Assert.Equal(1, Play.Count(Id.WoodenWall));

        // Cancelled while over the chest, then started again over open ground: not blocked.
        Play.Do("mouse 0 -25", "wait 0.4");
        Assert.False(b.isCanBuild);
        // The 90-degree turn swings the aim away from the chest before the new preview is made.
        // This checks that the blocked state from the cancelled preview does not carry over.
        Play.Do("tap b_cancel_build", "mouse 90 0");
        Use(Id.WoodenWall);
        Play.Do("wait 0.4");
        Assert.False(Red(b));
        Assert.True(build.interactable);
    }

    [Fact]
    public void Bow_NocksArrow_ShotFliesUnderGravity()
    {
        Play.Start();
        Place(new Vector3(0f, 0.8f, -20f), 0f, 0f);
        Use(Id.Bow);
        Play.Do("wait 0.6");
        WeaponShot bow = M.weaponGO.GetComponent<WeaponShot>();
        // No arrow is nocked while the inventory holds none; one appears after arrows are added
        // and a short wait.
        Assert.Null(bow.arrow);
        M.inventar.AddDropItem(Id.Arrow, 3);
        Play.Do("wait 0.6");
        Arrow arrow = bow.arrow;
        Assert.NotNull(arrow);
        // A nocked arrow is parented under the bow's transPath until it is fired.
        Assert.Equal(bow.transPath, arrow.transform.parent);
        Vector3 from = arrow.transform.position;
        // Press and release fire one shot. The arrow is unparented, flagged as flying and taken
        // from the stock, so the count goes from 3 to 2.
        Play.Do("down b_attack", "up b_attack", "wait 0.1");
        Assert.Null(arrow.transform.parent);
        Assert.True(arrow.isFly);
        Assert.Equal(2, Play.Count(Id.Arrow));
        Vector3 at = arrow.transform.position;
        // In 0.1 s the arrow travels more than 3 units along +z. Its y drops and its vertical
        // velocity is below -1, which is gravity acting.
        Assert.True(at.z - from.z > 3f);
        Assert.True(at.y < from.y && arrow.rigibody.velocity.y < -1f);
        Play.Do("wait 0.5");
        // Half a second later the bow has nocked a fresh arrow, and the flying one is not reused.
        Assert.True(bow.arrow != null && bow.arrow != arrow);
    }

    [Fact]
    public void Bow_Rule_ArrowDamagesBot_SticksInObject()
    {
        Play.Start();
        M.inventar.AddDropItem(Id.Arrow, 5);
        // At x = -4.35 and facing +z, the shot's straight path crosses the save point at z = 6.
        Place(new Vector3(-4.35f, 0.8f, 2f), 0f, 0f);
        Use(Id.Bow);
        Play.Do("wait 1");
        WeaponShot bow = M.weaponGO.GetComponent<WeaponShot>();

        // The save point (-4, 0, 6) is in the arrow's path: it sticks and joins its drops.
        Arrow stuck = bow.arrow;
        Play.Do("down b_attack", "up b_attack", "wait 0.5");
        GameObject savePoint = Scenes.Find("SavePoint");
        Assert.False(stuck.isFly);
        Assert.Equal(savePoint.transform, stuck.transform.parent);
        // The save point keeps its 1000 HP, so the arrow sticks in it without damaging it; its
        // drop list gains a single arrow entry.
        Assert.Equal(1000f, savePoint.GetComponent<Attackable>().HP.Value);
        DropInfo.DropInfoCount drop = Assert.Single(savePoint.GetComponent<DropInfo>().dropList);
        Assert.Equal(Id.Arrow, drop.so.ID);

        // A wolf in the path: the arrow deals dp 5 + the bow's 25 against enemies and goes.
        Place(new Vector3(0f, 0.8f, -20f), 0f, 0f);
        Play.Do("wait 1");
        Arrow shot = bow.arrow;
        // The wolf is spawned straight from its zone and moved into the line of the shot at z =
        // -15, five units ahead of the player.
        Bot wolf = Zone("SpawnZone_wolves").Spawn();
        wolf.transform.position = new Vector3(shot.transform.position.x, 0f, -15f);
        Play.Do("down b_attack", "up b_attack");
        // The hit lands right after release, before any wait, and leaves the wolf alive with 10
        // HP.
        Assert.Equal(10f, wolf.attacable.HP.Value);
        Assert.True(wolf != null);
        Play.Do("wait 0.6");
        // The arrow that hit the wolf is gone 0.6 s later, while the one stuck in the save point
        // still exists.
        Assert.True(shot == null);
        Assert.True(stuck != null);

        // A second arrow strikes a landed one and joins its drops; the action takes both.
        Place(new Vector3(0f, 0.8f, -20f), 0f, 2f);
        Play.Do("wait 1");
        Arrow landed = bow.arrow;
        Play.Do("down b_attack", "up b_attack", "wait 1.2");
        Arrow second = bow.arrow;
        Play.Do("down b_attack", "up b_attack", "wait 1.2");
        Assert.Equal(landed.transform, second.transform.parent);
        int held = Play.Count(Id.Arrow);
        // From beyond it, so that the landed arrow is the nearest.
        Place(new Vector3(landed.transform.position.x, 0.8f, landed.transform.position.z + 3f), 180f, 0f);
        Assert.Contains("sound: pickup", Play.Do("look bullet", "wait 0.3", "tap b_ActionLoot"));
        // One loot action returns both arrows, the landed one and the one stuck in it, so the
        // count rises by 2 and the landed arrow is destroyed.
        Assert.Equal(held + 2, Play.Count(Id.Arrow));
        Assert.True(landed == null);
    }

    [Fact]
    public void Fishing_RodAtWater_ShowsButton_LandsFish()
    {
        Play.Start();
        // Yaw 270 faces -x, away from the water, so no fishing button shows; turning to yaw 90
        // faces +x toward the water and the button appears.
        Place(new Vector3(28f, 0.8f, 0f), 270f, 20f);
        Use(Id.FishingRod);
        Play.Do("wait 0.6");
        Assert.Null(Host.Find("b_fishing"));
        Place(new Vector3(28f, 0.8f, 0f), 90f, 20f);
        Assert.Contains("fishing_label: Fish", Play.Do("wait 0.6"));
        Fishing fishing = M.weaponGO.GetComponent<Fishing>();
        Play.Do("tap b_fishing", "wait 0.5");
        // Half a second into fishing, progress is partway, between 1 and 80, and no fish has been
        // added yet.
        Assert.InRange(fishing.FishingProgress.Value, 1f, 80f);
        Assert.Equal(0, Play.Count(Id.RawFish));
        // Two more seconds bring progress to 100, add one raw fish and show its pickup message.
        string shown = Play.Do("wait 2");
        Assert.Equal(1, Play.Count(Id.RawFish));
        Assert.Equal(100f, fishing.FishingProgress.Value);
        Assert.Contains("message_text: Add 1 Raw fish", shown);
    }

    [Fact]
    public void DeepWater_ShowsUnderWaterButton_DiveSetsUnderWater()
    {
        Play.Start();
        Play.Do("wait 1.1");
        Assert.Null(Host.Find("b_under_water"));
        // Placing the player at x = 35 in deep water makes the dive button appear within a wait
        // just over a second; at the start point it does not.
        M.player.transform.position = new Vector3(35f, 2f, 0f);
        Assert.Contains("under_water_label: Dive", Play.Do("wait 1.1"));
        Assert.False(M.isUnderWater.Value);
        Play.Do("tap b_under_water");
        Assert.True(M.isUnderWater.Value);
    }

    [Fact]
    public void Bots_Spawn_Wander_Bite_KilledGiveXp_ZoneRespawns()
    {
        Play.Start();
        SpawnZone wolves = Zone("SpawnZone_wolves");
        // Bots are filtered by their spawnZone field, so bots from the deer zone are not counted.
        Func<Bot[]> inZone = () => M.botController.botList.Where(b => b.spawnZone == wolves).ToArray();
        M.player.transform.position = new Vector3(-35f, 0.8f, 0f);
        // With the player far off at x = -35, 12.1 s is enough for the wolf zone to fill to 2
        // bots.
        Play.Do("wait 12.1");
        Assert.Equal(2, inZone().Length);
        Assert.Contains(M.botController.botList, b => b.spawnZone == Zone("SpawnZone_deer"));
        Bot wolf = inZone()[0];
        Assert.True(wolf.isActive.Value);
        Assert.Equal(Bot.BotState.normal, wolf.state);
        Vector3[] at = inZone().Select(b => b.transform.position).ToArray();
        Play.Do("wait 6");
        // The index is looked up in a fresh inZone() call, so this relies on the list keeping its
        // order between calls; at least one wolf must have moved more than 1 unit.
        Assert.Contains(inZone(), b => Vector3.Distance(b.transform.position, at[Array.IndexOf(inZone(), b)]) > 1f);

        // The player walks up to the wolf, which looks for a target every 5 s.
        for (int i = 0; i < 6 && wolf.state == Bot.BotState.normal; i++)
        {
            M.player.transform.position = wolf.transform.position + new Vector3(6f, 0.8f, 0f);
            Play.Do("wait 1");
        }
        Play.Do("wait 2");
        Assert.Equal(Bot.BotState.agressive, wolf.state);
        Assert.True(M.hp.Value < 100f);

        int zoneCount = -1;
        // The subscription records every change in the zone's spawnList count, showing the drop on
        // death and the later respawn.
        wolves.spawnList.ObserveCountChanged().Subscribe(c => zoneCount = c);
        // Damage is applied directly until the wolf is destroyed, with no waits, so the death is
        // processed before any time passes.
        while (!wolf.attacable.isDestroy.Value)
            M.getDamageToTarget(wolf.attacable);
        Assert.Equal(1, zoneCount);
        Assert.DoesNotContain(wolf, M.botController.botList);
        string shown = Play.Do("wait 3.1");
        // The 20 XP arrives with its message within 3.1 s; the wolf object is destroyed by then.
        Assert.Contains("message_text: Add 20 exp", shown);
        Assert.Equal(20f, M.xp.Value);
        Assert.True(wolf == null);
        Play.Do("wait 3");
        // Three seconds later the zone has spawned a replacement, and its count is back to 2.
        Assert.Equal(2, zoneCount);
        Assert.Equal(2, inZone().Length);
    }

    [Fact]
    public void Bots_Rule_CowardFleesWhenHit_AggressiveChases()
    {
        Play.Start();
        M.player.transform.position = new Vector3(-35f, 0.8f, 0f);
        Play.Do("wait 0.1");
        Bot wolf = Zone("SpawnZone_wolves").Spawn();
        Bot deer = Zone("SpawnZone_deer").Spawn();
        wolf.transform.position = new Vector3(-35f, 0f, 15f);
        deer.transform.position = new Vector3(-27f, 0f, 0f);
        M.getDamageToTarget(wolf.attacable);
        M.getDamageToTarget(deer.attacable);
        // One hit sets the state from the bot kind: the wolf turns aggressive and the deer turns
        // coward.
        Assert.Equal(Bot.BotState.agressive, wolf.state);
        Assert.Equal(Bot.BotState.coward, deer.state);
        Play.Do("wait 1");
        // The wolf starts 15 units from the player and must be under 12 after a second; the deer
        // starts 8 units away and must be over 11.
        Assert.True(wolf.DistanceToPlayer() < 12f, "chases: " + wolf.DistanceToPlayer());
        Assert.True(deer.DistanceToPlayer() > 11f, "flees: " + deer.DistanceToPlayer());

        // A zone with no ground under it: the bot is put on the ground at a random point instead.
        SpawnZone sunk = Zone("SpawnZone_deer");
        sunk.transform.position += Vector3.down * 30f;
        // Spawn runs on a task with a 5-second limit, so a spawn that never finds ground fails the
        // test instead of hanging it.
        Task<Bot> spawn = Task.Run(sunk.Spawn);
        Assert.True(spawn.Wait(5000), "Init never returns");
        // The zone sits about 30 units down, so a y above -9 shows the bot was placed on the
        // ground and not at the zone's height.
        Assert.True(spawn.Result.transform.position.y > -9f);
    }

    [Fact]
    public void RewardedAd_AddsHpAndFood_CappedAt100()
    {
        Play.Start();
        M.hp.Value = 50f;
        M.food.Value = 70f;
        string shown = Play.Do("tap add_bonus_ads_hp");
        Assert.Contains("Ad: rewardedVideo", shown);
        // Worked numbers: hp 50 plus the bonus gives 85, and food stays at 70. A second hp tap
        // would reach 120 but is capped at 100, and one food tap lifts 70 to the same cap.
        Assert.Equal(85f, M.hp.Value);
        Assert.Equal(70f, M.food.Value);
        Play.Do("tap add_bonus_ads_hp", "tap add_bonus_ads_food");
        Assert.Equal(100f, M.hp.Value);
        Assert.Equal(100f, M.food.Value);
    }

    [Fact]
    public void TimedAd_ShowsEvery240Seconds()
    {
        Play.Start();
        // The ad timer starts just under 240 s and does not fire within the first second.
        Assert.InRange(M.timer, 239f, 240f);
        Assert.DoesNotContain("Ad:", Play.Do("wait 1"));
        // With 0.5 s left, a 0.6 s wait shows the video ad and resets the timer to the full
        // interval.
        M.timer = 0.5f;
        Assert.Contains("Ad: video", Play.Do("wait 0.6"));
        Assert.InRange(M.timer, 239f, 240f);
    }

    [Fact]
    public void PauseMenu_SavesPosition_LoadsMenu_ShowsAd()
    {
        Play.Start();
        M.player.transform.position = new Vector3(12f, 0.8f, -9f);
        // Escape opens the pause window. Its menu button shows an ad, saves the game and loads the
        // menu scene, where b_play exists.
        Play.Do("key Escape");
        string shown = Play.Do("tap b_menu_pause");
        Assert.Contains("Ad: video", shown);
        Assert.NotNull(Host.Find("b_play"));
        Assert.Null(Host.Find("b_menu_pause"));
        // The saved position is read back from the "data" key and must match the player's position
        // to within 0.01.
        Vector3 saved = ((DataBase)PlayerPrefsSerializer.Load("data")).position;
        Assert.True(Near(saved, new Vector3(12f, 0.8f, -9f), 0.01f));
    }

    [Fact]
    public void BackKey_ClosesNewestWindow_ElsePausesTime()
    {
        Play.Start();
        Play.Do("tap b_inventarOpen", "tap b_craftOpen");
        // Escape closes the newest window first, craft before inventory, and with no window left
        // it opens the pause screen.
        Play.Do("key Escape");
        Assert.False(M.ui.goCraft.activeSelf);
        Assert.True(M.ui.goInventar.activeSelf);
        Play.Do("key Escape");
        Assert.False(M.ui.goInventar.activeSelf);
        Play.Do("key Escape");
        Assert.NotNull(Host.Find("pause"));
        float t = Time.time;
        Play.Do("wait 1");
        // Time.time does not advance over a one-second wait while paused; closing the pause lets
        // it run again.
        Assert.Equal(t, Time.time);
        Play.Do("tap b_pause_close", "wait 0.1");
        Assert.Null(Host.Find("pause"));
        Assert.True(Time.time > t);
    }

    [Fact]
    public void KeysPAndTab_ToggleTimeScale_WriteScreenshot()
    {
        Play.Start();
        Play.Do("key P");
        Assert.Equal(0f, Time.timeScale);
        Play.Do("key P");
        Assert.Equal(1f, Time.timeScale);
        // Screenshots are found by diffing the Screen_*.png files in the working directory before
        // and after Tab, so files already there are ignored.
        string[] before = Directory.GetFiles(".", "Screen_*.png");
        Play.Do("key Tab");
        string[] made = Directory.GetFiles(".", "Screen_*.png").Except(before).ToArray();
        try
        {
            string file = Assert.Single(made);
            byte[] head = File.ReadAllBytes(file).Take(4).ToArray();
            // The first four bytes must be the PNG signature. The finally block deletes whatever
            // was created, whether or not the asserts pass.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, head);
        }
        finally
        {
            foreach (string file in made)
                File.Delete(file);
        }
    }

    [Fact]
    public void Move_JoystickAndWasd_Steps_JumpSound()
    {
        Play.Start();
        Place(new Vector3(0f, 0.8f, -20f), 0f, 0f);
        string shown = Play.Do("drag joystick 0 100", "wait 0.5", "up joystick");
        Vector3 p = M.player.transform.position;
        // Dragging the joystick up for 0.5 s moves the player more than 3 units along +z (from -20
        // to beyond -17) without drifting in x.
        Assert.True(p.z > -17f && Mathf.Abs(p.x) < 0.1f, p.ToString());
        Assert.Contains("sound: step_01", shown);
        Play.Do("hold D 0.5");
        Vector3 q = M.player.transform.position;
        // Holding D strafes along +x by more than 1.5, keeps z, and leaves the height at 0.8, so
        // the player stays grounded.
        Assert.True(q.x > 1.5f && Mathf.Abs(q.z - p.z) < 0.1f, q.ToString());
        Assert.Equal(0.8f, q.y, 3);
        Assert.Contains("sound: jump", Play.Do("tap b_jump"));
        // Lifted 3 units into the air, the player gets no jump sound from a tap.
        M.player.transform.position = q + Vector3.up * 3f;
        Assert.DoesNotContain("sound: jump", Play.Do("wait 0.02", "tap b_jump"));
    }

    [Fact]
    public void Messages_OneAtATime_InOrder_FadingInAndOut()
    {
        Play.Start();
        MessageQueue.Add(new Message("first", 0.5f));
        MessageQueue.Add(new Message("second", 0.5f));
        MessageQueue.Add(new Message("third", 0.5f));
        CanvasGroup group = Scenes.Find("messages").GetComponent<CanvasGroup>();
        Text label = Scenes.Find("message_text").GetComponent<Text>();
        // Worked timeline: at 0.3 s "first" is fading in, at 1.0 s it is fully shown, at 1.6 s it
        // is fading out, and at 2.3 s "second" has started fading in.
        Play.Do("wait 0.3");
        Assert.Equal("first", label.text);
        Assert.InRange(group.alpha, 0.2f, 0.6f);
        Play.Do("wait 0.7");
        Assert.Equal(1f, group.alpha);
        Play.Do("wait 0.6");
        Assert.Equal("first", label.text);
        Assert.InRange(group.alpha, 0.2f, 0.8f);
        string shown = Play.Do("wait 0.7");
        Assert.Equal("second", label.text);
        Assert.InRange(group.alpha, 0.01f, 0.5f);
        shown += Play.Do("wait 4.2");
        Assert.Equal(0f, group.alpha);
        // Six and a half seconds after start all three are done and the group is hidden; "second"
        // was printed before "third".
        Assert.InRange(shown.IndexOf("message_text: second"), 0, shown.IndexOf("message_text: third"));
    }

    [Fact]
    public void Sound_PlaysByName_KeepsMuteAndVolume()
    {
        Play.Start();
        Assert.Contains("sound: Button", Play.Do("tap b_inventarOpen"));
        AudioSource button = GameObject.Find("Button").GetComponent<AudioSource>();
        // Setting the shared mute and volume updates sources that already exist, such as the
        // Button one.
        VSound.mute = true;
        VSound.volume = 0.4f;
        Assert.True(button.mute);
        Assert.Equal(0.4f, button.volume);
        // A source made later reads the saved values.
        VSound.Play("PickStone");
        AudioSource later = GameObject.Find("PickStone").GetComponent<AudioSource>();
        Assert.True(later.mute);
        Assert.Equal(0.4f, later.volume);
        Assert.True(VSound.mute);
        Assert.Equal(0.4f, VSound.volume);
        VSound.mute = false;
        VSound.volume = 1f;
        Assert.False(button.mute);
        // With time stopped a clip still ends in real time, so every tap sounds.
        Play.Do("tap b_inventarClose", "key P");
        string taps = string.Empty;
        for (int i = 0; i < 6; i++)
            taps += Play.Do("tap b_inventarOpen", "wait 0.3", "tap b_inventarClose", "wait 0.3");
        Assert.Equal(12, taps.Split("sound: Button").Length - 1);
    }

    [Fact]
    public void Sound_Rule_ReplayLayersUpTo10Voices_AlsoAfterASceneChange()
    {
        Play.Start();
        // The pause menu's tap sound is still playing when the scene changes.
        Play.Do("key Escape", "tap b_menu_pause", "wait 0.5");
        int played = 0;
        Action<AudioSource, AudioClip> count = (s, c) => { if (c.name == "jump") played++; };
        // A counting handler is hooked to AudioSource.Played and unhooked in finally, so it cannot
        // count plays in later tests.
        AudioSource.Played += count;
        try
        {
            for (int i = 0; i < 12; i++)
                VSound.Play("jump");
            // Twelve back-to-back plays of "jump" start only 10 voices.
            Assert.Equal(10, played);
            Play.Do("wait 0.2");
            VSound.Play("jump");
            VSound.Play("jump");
            // After 0.2 s both further plays start, bringing the total to 12.
            Assert.Equal(12, played);
        }
        finally
        {
            AudioSource.Played -= count;
        }
    }
}
