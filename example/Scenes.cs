// The engine's part of loading a scene: builds in code the objects the "Menu" and "Game" scene
// files would hold, wired as the inspector would, and registers the builders with the stand-in's
// scene loader. Sprites are placeholders named after what they show. A button is named after the
// method it calls; the buttons that come and go carry a label (action_label, fishing_label, ...).
// World: flat ground on layer "ground" with a pit under the Water pool (PoolMin..PoolMax), Player,
// LootChest, SavePoint (ID 83), resources spread by SpawnResources, two spawn zones with bots.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Each Build method clears Roots, makes every root inactive, wires the components, and then
/// activates the roots in list order. Find searches the same list.
/// </summary>
public static class Scenes
{
    // Item IDs: the index of each item in SceneObjectCollection.SoList (0 is empty).
    public static class ItemId
    {
        /// <summary>
        /// These constants must match the order of collection.SoList in BuildGame.
        /// </summary>
        public const int Wood = 1, Stone = 2, WoodenWall = 3, Berries = 4, Axe = 5, Bow = 6, Arrow = 7, FishingRod = 8, RawFish = 9;
        public const int SavePoint = 83; // not in SoList: the save point's ID, which MainController knows
    }

    /// <summary>
    /// 2 and 4 are Unity's built-in Ignore Raycast and Water layers; the masks below are built from
    /// these numbers.
    /// </summary>
    public const int LayerDefault = 0, LayerIgnoreRaycast = 2, LayerWater = 4, LayerGround = 9, LayerBuilt = 14;
    // What the action takes but a swing does not hit: the loot chest, the pickups, a landed arrow.
    public const int LayerTake = 10;

    /// <summary>
    /// The ground spans x and z from -50 to 50. The pool box runs from (30, -8, -5) to (40, 0.5,
    /// 5), so its top is 0.5 above the ground.
    /// </summary>
    public static readonly Vector3 TerrainSize = new(100f, 10f, 100f), PoolMin = new(30f, -8f, -5f), PoolMax = new(40f, 0.5f, 5f);

    // The root objects of the scene built last, in the order they were made.
    public static readonly List<GameObject> Roots = [];

    /// <summary>
    /// Host.Start loads a scene by one of these names through Engine.LoadScene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Game", BuildGame);
    }

    // The first object of that name, active or not, in the scene built last; the prefabs last.
    public static GameObject Find(string name)
    {
        GameObject prefabs = null;
        // Works on a snapshot of Roots. Skips destroyed roots and keeps the prefab holder for
        // last, so a scene object wins over a prefab of the same name.
        foreach (GameObject root in Roots.ToArray())
        {
            if (root == null) continue;
            if (root.name == "Prefabs") { prefabs = root; continue; }
            GameObject found = FindUnder(root.transform, name);
            if (found != null) return found;
        }
        return prefabs != null ? FindUnder(prefabs.transform, name) : null;
    }

    /// <summary>
    /// Depth-first, parent before children in child order, inactive objects included; returns the
    /// first match.
    /// </summary>
    static GameObject FindUnder(Transform t, string name)
    {
        if (t.gameObject.name == name) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = FindUnder(t.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }

    public static void BuildMenu()
    {
        // Roots lists only this scene's roots from here on, so Find and ActivateRoots see nothing
        // of the last scene.
        Roots.Clear();
        Root("Ads").AddComponent<Ads>();
        GameObject canvas = Root("Canvas", true);
        canvas.AddComponent<Canvas>();
        UImenu menu = canvas.AddComponent<UImenu>();
        Txt("title", canvas, "Survival", 540, 1600);
        // Each handler is a method of the UImenu instance added just above, bound before the scene
        // wakes.
        GameObject bPlay = Btn("b_play", canvas, menu.b_play, 540, 1000).gameObject;
        menu.b_musicInfo = Btn("b_showHideMusicInfo", canvas, menu.b_showHideMusicInfo, 100, 100);
        Btn("b_ResetGames", canvas, menu.b_ResetGames, 540, 400);
        GameObject bRate = Btn("b_RateIt", canvas, menu.b_RateIt, 300, 700).gameObject;
        // The play, rate and more-games buttons go into goListForScaleInOut; the reset and music
        // buttons do not.
        menu.goListForScaleInOut = [bPlay, bRate, Btn("b_MoreGames", canvas, menu.b_MoreGames, 780, 700).gameObject];

        menu.musicInfoImage = Img("music_info", canvas, "music_info", 300, 100);
        // Fill 0 and a text alpha of 0 keep music_info_text out of Host's sampled output until
        // something raises its alpha.
        menu.musicInfoImage.fillAmount = 0f;
        menu.musicInfoText = Txt("music_info_text", menu.musicInfoImage.gameObject, "Music: placeholder track");
        menu.musicInfoText.color = new Color(1f, 1f, 1f, 0f);

        // The loading panel is both inactive and at CanvasGroup alpha 0, so none of its texts are
        // sampled.
        GameObject load = Panel("LoadCanvasGroup", canvas, "load_background");
        menu.LoadCanvasGroup = load.AddComponent<CanvasGroup>();
        menu.LoadCanvasGroup.alpha = 0f;
        menu.sliderLoadProgress = Img("sliderLoadProgress", load, "progress_bar", 540, 300);
        menu.sliderLoadProgress.fillAmount = 0f;
        Txt("load_text", load, "Loading...", 540, 400);
        load.SetActive(false);
        // The menu's VEsc has no windows and an empty back-scene name.
        Esc([], "", null);
        // Activation comes last, so every Awake and OnEnable sees the fields already wired.
        ActivateRoots();
    }

    public static void BuildGame()
    {
        Roots.Clear();
        // Prefabs: active objects under an inactive holder, so they never run but their clones do.
        GameObject prefabs = Root("Prefabs");

        // Items, SoList index = ID.
        SceneObject wood = Item(prefabs, ItemId.Wood, "Wood"), stone = Item(prefabs, ItemId.Stone, "Stone");

        // The wall is on the built layer, which the Builder mask includes. Its 2 m box is centred
        // 1 m up, so the wall stands on its pivot, and the model sits at the same height on the
        // same layer.
        SceneObject wall = Item(prefabs, ItemId.WoodenWall, "Wooden wall");
        GameObject wallGo = wall.gameObject;
        wallGo.layer = LayerBuilt;
        wall.isBuild = wall.isAtackable = true;
        wall.type = SceneObject.Type.build;
        Box(wallGo, V3(0f, 1f, 0f), V3(2f, 2f, 0.2f));
        MeshRenderer wallMesh = Model(wallGo, V3(2f, 2f, 0.2f), 1f, LayerBuilt);
        Hp(wallGo, 60f);
        DropInfo wallDrop = Drops(wallGo);
        BuildItem wallBuild = wallGo.AddComponent<BuildItem>();
        wallBuild.type = BuildItem.TypeItemBuild.block; wallBuild.addAngle = 0f;
        wallBuild.mesh = wallMesh; wallBuild.so = wall; wallBuild.dropInfo = wallDrop;

        SceneObject berries = FoodItem(prefabs, ItemId.Berries, "Berries", 10f, 20f);
        // Weapon arguments: width 0.1, length 0.6, and button sprite 1, which is "attack_axe" in
        // attackIconList. Default damage is 5, with 20 against resource_axe, 15 against build and
        // 10 against enemy.
        SceneObject axe = Weapon(prefabs, ItemId.Axe, "Axe", 0.1f, 0.6f, 1, false, 5f,
            Dmg(SceneObject.Type.resource_axe, 20f), Dmg(SceneObject.Type.build, 15f), Dmg(SceneObject.Type.enemy, 10f));

        // The arrow: both the item and the bow's bullet prefab.
        SceneObject arrow = Item(prefabs, ItemId.Arrow, "Arrow");
        GameObject arrowGo = arrow.gameObject;
        // On the take layer, so the action ray reaches a landed arrow but a melee swing does not.
        arrowGo.layer = LayerTake;
        Rigidbody arrowBody = Body(arrowGo);
        TrailRenderer arrowTrail = arrowGo.AddComponent<TrailRenderer>();
        // The trail and the take collider both start off.
        arrowTrail.enabled = false;
        BoxCollider arrowTake = Box(arrowGo, Vector3.zero, V3(0.1f, 0.1f, 0.8f));
        arrowTake.enabled = false;
        Arrow arrowScript = arrowGo.AddComponent<Arrow>();
        arrowScript.trail = arrowTrail; arrowScript.rigibody = arrowBody; arrowScript.ColliderTake = arrowTake;
        // Arrows pass through Ignore Raycast, the player's layer, and through water.
        arrowScript.layerMask = ~((1 << LayerIgnoreRaycast) | (1 << LayerWater));
        // A landed arrow is taken with the action, with any arrow that struck it.
        arrowGo.AddComponent<PickupObject>().isTake = new(false);
        // Taking an arrow gives back one Arrow.
        Drops(arrowGo, Drop(arrow, 1));

        // Button sprite 2 is "attack_bow". Default damage is 10, with 25 against enemies.
        SceneObject bow = Weapon(prefabs, ItemId.Bow, "Bow", 0.1f, 0.8f, 2, false, 10f, Dmg(SceneObject.Type.enemy, 25f));
        GameObject arrowPath = Child("arrow_path", bow.gameObject);
        // arrow_path sits 0.2 ahead of the bow's origin.
        arrowPath.transform.localPosition = V3(0f, 0f, 0.2f);
        GameObject bowLine = Child("bow_line", bow.gameObject);
        WeaponShot shot = bow.gameObject.AddComponent<WeaponShot>();
        // The arrow prefab serves as the bullet, and Arrow is the item ID of the ammunition.
        shot.bulletObjPrefab = arrowGo; shot.idBullet = ItemId.Arrow; shot.forceShot = 30f; shot.isAmmoSelf = false;
        shot.transPath = arrowPath.transform; shot.transBowLine = bowLine.transform;
        // Two local positions for bow_line: the origin and a point 0.3 behind it.
        shot.positionBowLineV3 = [Vector3.zero, V3(0f, 0f, -0.3f)];

        // Raw fish gives 5 hp and 25 food; Berries, above, give 10 and 20.
        SceneObject fish = FoodItem(prefabs, ItemId.RawFish, "Raw fish", 5f, 25f);
        // Sprite 3 is "attack_fishing_rod". The rod is marked as a tool, with default damage 2 and
        // no damage list.
        SceneObject rod = Weapon(prefabs, ItemId.FishingRod, "Fishing rod", 0.05f, 1.2f, 3, true, 2f);
        Fishing fishing = rod.gameObject.AddComponent<Fishing>();
        // The water mask holds only layer 4, the ray reaches 10 m, and a catch yields the Raw fish
        // item.
        fishing.layerWater = 1 << LayerWater; fishing.raycastDistance = 10f; fishing.speedFishing = 10f; fishing.soFish = fish;
        fishing.isCanFishing = new(false); fishing.isFishingAction = new(false); fishing.FishingProgress = new(100f);

        // Resources that SpawnResources spreads (not in SoList; their IDs are their own).
        SceneObject tree = Resource(prefabs, "Tree", 21, SceneObject.Type.resource_axe, V3(0f, 2f, 0f), V3(1f, 4f, 1f), Drop(wood, 3));
        SceneObject rock = Resource(prefabs, "Rock", 22, SceneObject.Type.resource_pick, V3(0f, 0.5f, 0f), V3(1.5f, 1f, 1.5f), Drop(stone, 3));
        SceneObject branch = Resource(prefabs, "Branch", 23, SceneObject.Type.other, Vector3.zero, V3(1f, 0.3f, 0.3f), Drop(wood, 2));
        SceneObject pebbles = Resource(prefabs, "Pebbles", 24, SceneObject.Type.other, Vector3.zero, V3(0.6f, 0.3f, 0.6f), Drop(stone, 2));
        SceneObject bush = Resource(prefabs, "Bush", 25, SceneObject.Type.other, V3(0f, 0.5f, 0f), V3(1f, 1f, 1f), Drop(berries, 2));

        // Wolf: ID 40, 40 hp, aggressive, 20 XP. Deer: ID 41, 30 hp, cowardly, 10 XP.
        Bot wolf = BotPrefab(prefabs, "Wolf", 40, 40f, true, false, 20f);
        Bot deer = BotPrefab(prefabs, "Deer", 41, 30f, false, true, 10f);
        Enemy raptor = EnemyPrefab(prefabs); // for EnemyController, which the scene does not start

        // item_row has a b_selected button, loot_box_row has a b_take button, and
        // loot_inventar_row has no button.
        GameObject itemPrefab = InventarRow(prefabs, "item_row", "b_selected");
        GameObject lootInventarPrefab = InventarRow(prefabs, "loot_inventar_row", null);
        GameObject lootBoxPrefab = InventarRow(prefabs, "loot_box_row", "b_take");
        GameObject craftRowPrefab = CraftRow(prefabs);

        Root("Ads").AddComponent<Ads>();
        GameObject mainGo = Root("MainController");
        // MainController is created here but moved to the end of Roots before activation.
        MainController main = mainGo.AddComponent<MainController>();
        Inventar inventar = Root("Inventar").AddComponent<Inventar>();
        Craft craft = Root("Craft").AddComponent<Craft>();
        // Recipe types are 0 (Axe, Wooden wall) and 1 (Bow, Arrow, Fishing rod); BuildGameUI
        // builds two craft tabs.
        craft.craftList =
        [
            Recipe(0, axe, Com(wood, 2), Com(stone, 1)),
            Recipe(0, wall, Com(wood, 3)),
            Recipe(1, bow, Com(wood, 3)),
            Recipe(1, arrow, Com(wood, 1), Com(stone, 1)),
            Recipe(1, rod, Com(wood, 2), Com(stone, 1)),
        ];
        // The selected instruction starts with an empty component list.
        craft.selectedCraftInstruction = new Craft.CraftInstruction { comList = [] };
        SceneObjectCollection collection = Root("SceneObjectCollection").AddComponent<SceneObjectCollection>();
        // Index 0 is null, so item IDs start at 1, and Host's row labels require an id above 0.
        collection.SoList = [null, wood, stone, wall, berries, axe, bow, arrow, rod, fish];
        Root("SOCollection").AddComponent<SOCollection>();

        GameObject canvas = Root("Canvas", true);
        canvas.AddComponent<Canvas>();
        UIController ui = canvas.AddComponent<UIController>();
        BuildGameUI(canvas, ui, itemPrefab, lootInventarPrefab, lootBoxPrefab, craftRowPrefab);

        // World. The ground is flat at y = 0 but for the pit under the pool, whose floor is at y = -8.
        GameObject terrainGo = Root("Terrain");
        terrainGo.layer = LayerGround;
        Terrain terrain = terrainGo.AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        terrain.terrainData.size = TerrainSize;
        // Five boxes, each from y = -10, tile the ground around the pool. ground_west spans (-50,
        // -10, -50)..(30, 0, 50), so its centre is (-10, -5, 0) and its size (80, 10, 100).
        float half = TerrainSize.x / 2f, halfZ = TerrainSize.z / 2f;
        GroundBox(terrainGo, "ground_west", V3(-half, -10f, -halfZ), V3(PoolMin.x, 0f, halfZ));
        GroundBox(terrainGo, "ground_east", V3(PoolMax.x, -10f, -halfZ), V3(half, 0f, halfZ));
        GroundBox(terrainGo, "ground_north", V3(PoolMin.x, -10f, PoolMax.z), V3(PoolMax.x, 0f, halfZ));
        GroundBox(terrainGo, "ground_south", V3(PoolMin.x, -10f, -halfZ), V3(PoolMax.x, 0f, PoolMin.z));
        // The pit floor lies under the pool, with its top at PoolMin.y = -8.
        GroundBox(terrainGo, "pit_floor", V3(PoolMin.x, -10f, PoolMin.z), V3(PoolMax.x, PoolMin.y, PoolMax.z));

        GameObject waterGo = Root("Water");
        waterGo.layer = LayerWater;
        // The water box is centred at (35, -3.75, 0) with size (10, 8.5, 10).
        waterGo.transform.position = (PoolMin + PoolMax) / 2f;
        waterGo.AddComponent<BoxCollider>().size = PoolMax - PoolMin;
        WaterControl water = waterGo.AddComponent<WaterControl>();

        Player player = BuildPlayer(out Camera cam);

        GameObject chestGo = Root("LootChest");
        // On the take layer, the chest is reached by the action ray but left out of the melee
        // mask.
        chestGo.layer = LayerTake;
        chestGo.transform.position = V3(4f, 0f, 6f);
        // The chest has ID 30, cannot be attacked, and drops 4 Wood, 2 Stone, 2 Berries, 5 Arrows
        // and 1 Fishing rod.
        So(chestGo, 30, "Chest", false, SceneObject.Type.other);
        Box(chestGo, V3(0f, 0.5f, 0f), V3(1.2f, 1f, 0.8f));
        Drops(chestGo, Drop(wood, 4), Drop(stone, 2), Drop(berries, 2), Drop(arrow, 5), Drop(rod, 1));
        chestGo.AddComponent<LootAddObject>();

        GameObject savePointGo = Root("SavePoint");
        savePointGo.transform.position = V3(-4f, 0f, 6f);
        // The save point is attackable, with 1000 hp.
        So(savePointGo, ItemId.SavePoint, "Save point", true, SceneObject.Type.other);
        Box(savePointGo, V3(0f, 1f, 0f), V3(0.6f, 2f, 0.6f));
        Hp(savePointGo, 1000f);
        Drops(savePointGo); // an arrow that sticks in an object joins its drops

        // Four empty roots act as parents: spawned resources, buildings, bots and enemies.
        GameObject spawned = Root("SpawnedResources");
        GameObject buildings = Root("Buildings");
        GameObject bots = Root("Bots");
        GameObject enemies = Root("Enemies");
        // One zone per bot prefab, at x = -35 and z = ±35.
        SpawnZone wolves = Zone("SpawnZone_wolves", V3(-35f, 5f, -35f), wolf);
        SpawnZone deers = Zone("SpawnZone_deer", V3(-35f, 5f, 35f), deer);

        BotController botController = Root("BotController").AddComponent<BotController>();
        botController.transformBotParent = bots.transform; botController.spawn_zones = [wolves, deers]; botController.botList = [];

        GameObject builderGo = Root("Builder");
        Builder builder = builderGo.AddComponent<Builder>();
        // Building reaches 8 m and uses the second distance of 2 m; the mask hits only the ground
        // and built objects.
        builder.raycastDistanceBuild = 8f; builder.raycastDistanceBuildFor4 = 2f;
        builder.LayerMaskBuild = (1 << LayerGround) | (1 << LayerBuilt);
        // The build marker is on Ignore Raycast so that rays pass through it. It starts inactive
        // and translucent green.
        GameObject select = Child("build_select", builderGo, LayerIgnoreRaycast);
        MeshRenderer selectMesh = select.AddComponent<MeshRenderer>();
        selectMesh.material.color = new Color(0f, 1f, 0f, 0.2f);
        select.SetActive(false);
        builder.SelectObj = select; builder.meshSelectBlock = selectMesh;

        SpawnResources spawn = Root("SpawnResources").AddComponent<SpawnResources>();
        spawn.terrain = terrain;
        // Only a ray that hits the ground first places: not over what stands on it or the pool.
        spawn.layer = (1 << LayerGround) | (1 << LayerDefault) | (1 << LayerWater) | (1 << LayerTake);
        spawn.pathTrans = spawned.transform;
        // Branch and Pebbles have a yUp of 0.15, the others 0. Counts: 2, 2, 2, 1, 1.
        spawn.itemList = [Spawn(tree, 0f, 2), Spawn(rock, 0f, 2), Spawn(branch, 0.15f, 2), Spawn(pebbles, 0.15f, 1), Spawn(bush, 0f, 1)];
        spawn.countItem = 16;

        EnemyController enemyController = Root("EnemyController").AddComponent<EnemyController>();
        enemyController.source = [raptor]; enemyController.parent = enemies.transform;
        // The enemy controller has the Raptor as its only source, but no spawn zones.
        enemyController.spawn_zones = []; enemyController.list_of_enemies = [];

        // Every field MainController reads is wired before it wakes.
        main.player = player; main.CameraFPS = cam; main.waterControl = water; main.ui = ui; main.inventar = inventar;
        main.sceneObjectCollection = collection; main.craft = craft; main.botController = botController;
        main.builder = builder; main.spawnResources = spawn; main.buildTrans = buildings.transform;
        main.isAction = new(false); main.isBuild = new(false); main.isPause = new(false);
        main.hp = new(100f); main.food = new(100f); main.xp = new(0f); main.level = new(0);
        // The aim hits scene objects and buildings: not the player, the water or the ground; a swing
        // leaves out what can only be taken.
        main.LayerMaskAction = ~((1 << LayerIgnoreRaycast) | (1 << LayerWater) | (1 << LayerGround));
        // The melee mask is the action mask without the take layer. The chest on layer 10 is hit
        // by the action ray but not by a swing.
        main.LayerMaskMeleeAttack = main.LayerMaskAction & ~(1 << LayerTake);
        main.timeShowIndicator = new(0f);
        main.xpLevelUpList = [];
        // The thresholds are 100, 200, … 5000, fifty entries in all.
        for (int i = 1; i <= 50; i++) main.xpLevelUpList.Add(100f * i);
        // DepthSwim is 5; both layer masks hold a single layer.
        main.isCanSwim = new(false); main.isUnderWater = new(false); main.DepthSwim = 5f;
        main.layerWater = 1 << LayerWater; main.layerGround = 1 << LayerGround;

        // MainController wakes last: its Awake starts the game on all the others.
        Roots.Remove(mainGo);
        Roots.Add(mainGo);
        ActivateRoots();
    }

    static void BuildGameUI(GameObject canvas, UIController ui, GameObject itemPrefab, GameObject lootInventarPrefab,
        GameObject lootBoxPrefab, GameObject craftRowPrefab)
    {
        // Each bar and its text share one position. The texts start empty, so Host does not print
        // them until they are set.
        ui.hp_image = Img("hp_image", canvas, "hp_bar", 150, 1850);
        ui.hp_text = Txt("hp_text", canvas, "", 150, 1850);
        ui.food_image = Img("food_image", canvas, "food_bar", 150, 1800);
        ui.food_text = Txt("food_text", canvas, "", 150, 1800);
        ui.xp_image = Img("xp_image", canvas, "xp_bar", 150, 1750);
        ui.xp_text = Txt("xp_text", canvas, "", 150, 1750);
        ui.xp_indicator_text = Txt("xp_indicator_text", canvas, "", 150, 1700);
        ui.hpDamageImage = Img("hpDamageImage", canvas, "damage_flash", 540, 960);
        // A transparent red image.
        ui.hpDamageImage.color = new Color(1f, 0f, 0f, 0f);

        // The indicator group starts at alpha 0, so its texts stay out of the sampled output while
        // hidden.
        GameObject indicator = Ui("indicator", canvas, 540, 1850);
        ui.indicatorCanvasGroup = indicator.AddComponent<CanvasGroup>();
        ui.indicatorCanvasGroup.alpha = 0f;
        ui.indicatorImage = Img("indicatorImage", indicator, "indicator_bar");
        ui.iconIndicatorImage = Img("iconIndicatorImage", indicator, "indicator_icon", -120);
        ui.indicatorText = Txt("indicatorText", indicator, "");
        ui.isShowIndicator = false;

        GameObject joystickGo = Panel("joystick", canvas, "joystick_area", 200, 300);
        GameObject backStick = Panel("BackStick", joystickGo, "joystick_back");
        GameObject stick = Panel("Stick", backStick, "joystick_stick");
        VJoystick joystick = joystickGo.AddComponent<VJoystick>();
        // The joystick gets the canvas and its two nested images.
        joystick.canvas = canvas.GetComponent<Canvas>(); joystick.BackStick = backStick; joystick.Stick = stick;

        Button bJump = Btn("b_jump", canvas, ui.b_jump, 900, 250);
        // The attack control has no Button. Its EventTrigger maps pointer down to b_attackOn and
        // pointer up to b_attackOff, so it is held with "down b_attack" and released with "up
        // b_attack".
        GameObject bAttack = Ui("b_attack", canvas, 900, 450);
        ui.b_attackImage = bAttack.AddComponent<Image>();
        EventTrigger attackTrigger = bAttack.AddComponent<EventTrigger>();
        attackTrigger.triggers.Add(Trigger(EventTriggerType.PointerDown, ui.b_attackOn));
        attackTrigger.triggers.Add(Trigger(EventTriggerType.PointerUp, ui.b_attackOff));

        // The action button's Image also receives the action icons.
        ui.goActionButton = Hidden("b_ActionLoot", canvas, ui.b_ActionLoot, 700, 450, "action_label", "Action");
        ui.b_actionImage = ui.goActionButton.GetComponent<Image>();
        // Index 0 is the bare hand; indices 1 to 3 match the weapons' numButtonSprite values.
        ui.attackIconList = [new Sprite("attack_hand"), new Sprite("attack_axe"), new Sprite("attack_bow"), new Sprite("attack_fishing_rod")];
        // Two action icons: take and save.
        ui.actionIconList = [new Sprite("action_take"), new Sprite("action_save")];
        ui.b_attackImage.sprite = ui.attackIconList[0];
        ui.b_actionImage.sprite = ui.actionIconList[0];

        Button bInventarOpen = Btn("b_inventarOpen", canvas, ui.b_inventarOpen, 1000, 1850);
        Button bCraftOpen = Btn("b_craftOpen", canvas, ui.b_craftOpen, 900, 1850);
        ui.bgo_under_water = Hidden("b_under_water", canvas, ui.b_under_water, 700, 250, "under_water_label", "Dive");
        ui.bgo_fishing = Hidden("b_fishing", canvas, ui.b_fishing, 700, 650, "fishing_label", "Fish");
        // A lambda supplies the argument that the bonus method takes.
        Btn("add_bonus_ads_hp", canvas, () => ui.add_bonus_ads("hp"), 400, 1850);
        Btn("add_bonus_ads_food", canvas, () => ui.add_bonus_ads("food"), 400, 1800);
        ui.bgo_build = Hidden("b_build", canvas, ui.b_build, 900, 650, "build_label", "Build");
        ui.bgo_cancel = Hidden("b_cancel_build", canvas, ui.b_cancel_build, 900, 850, "cancel_build_label", "Cancel");
        // These four controls are listed in hideToBuildObject.
        ui.hideToBuildObject = [bAttack, bInventarOpen.gameObject, bCraftOpen.gameObject, bJump.gameObject];

        GameObject inventar = ui.goInventar = Window("inventar", canvas, "Inventory", ui.b_inventarClose);
        ui.InventarRectPath = Rect("inventar_list", inventar, 0, 200);
        ui.ItemPrefab = itemPrefab; ui.ItemInventarIdList = []; ui.ItemInventarList = [];
        // The weapon slot's Button is disabled. An ItemInventar on the same object uses the slot's
        // Image, which starts with the hand sprite.
        Button weaponSlot = Btn("b_weapon_item_click", inventar, ui.b_weapon_item_click, -300, 600);
        ui.spr_hand = new Sprite("hand");
        weaponSlot.GetComponent<Image>().sprite = ui.spr_hand;
        weaponSlot.enabled = false;
        ui.weaponItem = weaponSlot.gameObject.AddComponent<ItemInventar>();
        ui.weaponItem.ItemImage = weaponSlot.GetComponent<Image>();
        // The select-action panel starts at alpha 0 and inactive; its text is empty.
        GameObject selectAction = ui.bgo_selectAction = Panel("bgo_selectAction", inventar, "action_panel", 0, -600);
        selectAction.AddComponent<CanvasGroup>().alpha = 0f;
        Txt("action_text", selectAction, "");
        Btn("b_action_select_item", selectAction, ui.b_action_select_item);
        selectAction.SetActive(false);
        inventar.SetActive(false);

        GameObject craftWin = ui.goCraft = Window("craft", canvas, "Craft", ui.b_craftClose);
        ui.sButtonLight = new Sprite("button_light");
        ui.sButtonDark = new Sprite("button_dark");
        ui.b_tabList = []; ui.tabList = []; ui.rectTabList = []; ui.itemComList = [];
        // Two tabs, their buttons 200 apart.
        for (int i = 0; i < 2; i++)
        {
            // Copying i means each lambda passes its own tab index; capturing the loop variable
            // would hand both lambdas 2.
            int tab = i;
            Button bTab = Btn("b_tabClick", craftWin, () => ui.b_tabClick(tab), -400 + 200 * i, 650);
            // The open tab's button is lit and cannot be clicked, as b_tabClick leaves it.
            bTab.enabled = i != 0;
            bTab.GetComponent<Image>().sprite = i == 0 ? ui.sButtonLight : ui.sButtonDark;
            ui.b_tabList.Add(bTab.gameObject);
            // The tab objects are named tab0 and tab1; each holds a list rect of its own.
            GameObject tabGo = Ui("tab" + i, craftWin, -250);
            ui.tabList.Add(tabGo);
            ui.rectTabList.Add(Rect("tab" + i + "_list", tabGo));
            // Only tab0 starts active.
            tabGo.SetActive(i == 0);
        }
        ui.iconCraft = Img("craft_icon", craftWin, "craft_icon", 250, 400);
        ui.textNameCraft = Txt("craft_name", craftWin, "", 250, 300);
        // Four component slots at x = 100 to 400, each with an icon, a name 60 below, and a
        // background Image that Host checks for red.
        for (int i = 1; i <= 4; i++)
        {
            GameObject com = Ui("component_" + i, craftWin, 100 * i, 100);
            ItemCraft itemCom = com.AddComponent<ItemCraft>();
            itemCom.icon = Img("component_" + i + "_icon", com, "component");
            itemCom.name = Txt("component_" + i + "_name", com, "", 0, -60);
            itemCom.backImage = com.AddComponent<Image>();
            ui.itemComList.Add(itemCom);
        }
        // The craft button's object is stored, and the inventory-open button's RectTransform is
        // stored as buttonRukzakTransform.
        ui.b_craft = Btn("b_craftButton", craftWin, ui.b_craftButton, 250, -300).gameObject;
        ui.itemCraftPrefab = craftRowPrefab; ui.craftInstractionList = []; ui.imageInstractionList = [];
        ui.buttonRukzakTransform = (RectTransform)bInventarOpen.transform;
        craftWin.SetActive(false);

        GameObject loot = ui.goLoot = Window("loot", canvas, "Loot", ui.b_lootClose);
        // The loot window holds two lists: the inventory at x = -250 and the box at x = 250.
        ui.InventarLootRectPath = Rect("inventar_loot_list", loot, -250);
        ui.BoxLootRectPath = Rect("box_loot_list", loot, 250);
        ui.ItemInventarLootPrefab = lootInventarPrefab; ui.ItemBoxLootPrefab = lootBoxPrefab;
        ui.ItemInventarIdLootList = []; ui.ItemInventarLootList = []; ui.ItemBoxLootList = [];
        loot.SetActive(false);

        GameObject pause = Panel("pause", canvas, "window", 540, 960);
        pause.AddComponent<Pause>();
        Txt("pause_text", pause, "Pause", 0, 300);
        Btn("b_menu_pause", pause, ui.b_menu_pause);
        // The scripts have no method to close it: the button turns it off, as the inspector would.
        Btn("b_pause_close", pause, () => pause.SetActive(false), 0, -200);
        pause.SetActive(false);

        // The lose panel starts inactive, with a restart button and a menu button.
        GameObject lose = ui.lose = Panel("lose", canvas, "lose_background", 540, 960);
        Txt("lose_text", lose, "You died", 0, 300);
        Btn("b_restart", lose, ui.b_restart);
        Btn("b_menu_lose", lose, ui.b_menu_lose, 0, -200);
        lose.SetActive(false);

        // The message queue starts at alpha 0, so its icon and text are not sampled until it fades
        // in.
        GameObject messages = Ui("messages", canvas, 540, 1500);
        MessageQueue queue = messages.AddComponent<MessageQueue>();
        queue.group = messages.AddComponent<CanvasGroup>();
        queue.group.alpha = 0f;
        queue.icon = Img("message_icon", messages, "message_icon", -200);
        queue.label = Txt("message_text", messages, "");

        // The PlayerContainer window, which the scene does not start.
        GameObject containerGo = Panel("PlayerContainer", canvas, "window", 540, 960);
        PlayerContainer container = containerGo.AddComponent<PlayerContainer>();
        // Four slots named slot_1 to slot_4 at x = -300 to 300, each with a Button, an icon and a
        // count text.
        container.max_size = 4; container.buttons = new ContainerButton[4];
        for (int i = 0; i < 4; i++)
        {
            string slotName = "slot_" + (i + 1);
            GameObject slot = Panel(slotName, containerGo, "slot", -300 + 200 * i);
            Button slotButton = slot.AddComponent<Button>();
            ContainerButton cb = container.buttons[i] = slot.AddComponent<ContainerButton>();
            cb.button = slotButton;
            cb.icon = Img(slotName + "_icon", slot, "slot_icon");
            cb.count_label = Txt(slotName + "_count", slot, "", 40, -40);
        }
        // Two action buttons, 300 apart, each with an empty text.
        container.action_button1 = ActionButton("action_button1", containerGo, -150);
        container.action_button2 = ActionButton("action_button2", containerGo, 150);
        containerGo.SetActive(false);

        // VEsc gets the five closable windows, "Menu" as the scene to go back to, and the pause
        // panel.
        Esc([inventar, craftWin, loot, selectAction, pause], "Menu", pause);
    }

    static Player BuildPlayer(out Camera cam)
    {
        GameObject playerGo = Root("Player");
        // On Ignore Raycast, which every action mask excludes, so no ray from the camera stops on
        // the player.
        playerGo.layer = LayerIgnoreRaycast;
        // Body makes the rigidbody kinematic with no gravity, and rotation is frozen on top of
        // that.
        Body(playerGo).constraints = RigidbodyConstraints.FreezeRotation;
        // RigidbodyFirstPersonController keeps the body's centre half its height above the ground;
        // the eyes are 0.6 above the centre.
        playerGo.AddComponent<BoxCollider>().size = V3(0.6f, 1.6f, 0.6f);
        Player player = playerGo.AddComponent<Player>();
        GameObject camGo = Child("CameraFPS", playerGo, LayerIgnoreRaycast);
        // Unity's Camera.main finds the camera by the MainCamera tag.
        camGo.tag = "MainCamera";
        camGo.transform.localPosition = V3(0f, 0.6f, 0f);
        cam = camGo.AddComponent<Camera>();
        GameObject hand = Child("Hand", camGo, LayerIgnoreRaycast);
        // The hand sits right of, below and in front of the eye.
        hand.transform.localPosition = V3(0.35f, -0.35f, 0.6f);
        player.Hand = hand;
        player.rfps = playerGo.AddComponent<RigidbodyFirstPersonController>();
        player.rfps.cam = cam;
        return player;
    }

    // Prefabs and world objects

    static SceneObject So(GameObject go, int id, string name, bool attackable, SceneObject.Type type)
    {
        SceneObject so = go.AddComponent<SceneObject>();
        // The icon sprite name is the lower-cased name with underscores: "Wooden wall" gives
        // "wooden_wall".
        so.ID = id; so.name = name; so.icon = new Sprite(name.ToLowerInvariant().Replace(' ', '_'));
        so.isAtackable = attackable; so.type = type;
        return so;
    }

    /// <summary>
    /// A child of the holder, not attackable, of type other.
    /// </summary>
    static SceneObject Item(GameObject holder, int id, string name) => So(Child(name, holder), id, name, false, SceneObject.Type.other);

    static SceneObject FoodItem(GameObject holder, int id, string name, float hp, float food)
    {
        SceneObject so = Item(holder, id, name);
        so.isFood = true;
        Food f = so.gameObject.AddComponent<Food>();
        f.hpAdd = hp; f.foodAdd = food;
        return so;
    }

    static SceneObject Weapon(GameObject holder, int id, string name, float width, float length, int sprite, bool tool,
        float damage, params WeaponItem.Damage[] damages)
    {
        SceneObject so = Item(holder, id, name);
        so.isEquip = true;
        // The model is a box of width × length × width.
        Model(so.gameObject, V3(width, length, width));
        WeaponItem weapon = so.gameObject.AddComponent<WeaponItem>();
        // damageList copies the params array; no damages gives an empty list.
        weapon.numButtonSprite = sprite; weapon.isTool = tool; weapon.damageDefault = damage; weapon.damageList = [.. damages];
        return so;
    }

    static MeshRenderer Model(GameObject go, Vector3 scale, float y = 0f, int layer = LayerDefault)
    {
        // Adds a "model" child on the given layer, raised by y and scaled.
        GameObject model = Child("model", go, layer);
        model.transform.localPosition = V3(0f, y, 0f);
        model.transform.localScale = scale;
        return model.AddComponent<MeshRenderer>();
    }

    static Attackable Hp(GameObject go, float hp)
    {
        Attackable attackable = go.AddComponent<Attackable>();
        attackable.HP = new(hp); attackable.isDestroy = new(false);
        return attackable;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center; box.size = size;
        return box;
    }

    static Rigidbody Body(GameObject go)
    {
        Rigidbody body = go.AddComponent<Rigidbody>();
        // Kinematic with no gravity, so the physics step does not move it.
        body.isKinematic = true; body.useGravity = false;
        return body;
    }

    static DropInfo Drops(GameObject go, params DropInfo.DropInfoCount[] drops)
    {
        DropInfo info = go.AddComponent<DropInfo>();
        // A call with no drops gives an empty list.
        info.dropList = [.. drops];
        return info;
    }

    // A resource to hit (40 hp) or, of type other, a pickup.
    static SceneObject Resource(GameObject holder, string name, int id, SceneObject.Type type, Vector3 center, Vector3 size,
        DropInfo.DropInfoCount drop)
    {
        // A pickup has type other: it goes on the take layer, gets a PickupObject, and has no hp.
        // Every other type is attackable with 40 hp.
        bool pickup = type == SceneObject.Type.other;
        GameObject go = Child(name, holder);
        SceneObject so = So(go, id, name, !pickup, type);
        Box(go, center, size);
        if (!pickup) Hp(go, 40f);
        Drops(go, drop);
        if (pickup) go.layer = LayerTake;
        if (pickup) go.AddComponent<PickupObject>().isTake = new(false);
        return so;
    }

    static Bot BotPrefab(GameObject holder, string name, int id, float hp, bool agressive, bool coward, float xp)
    {
        GameObject go = Child(name, holder);
        SceneObject so = So(go, id, name, true, SceneObject.Type.enemy);
        // The box starts above the feet: Bot.Init casts a ray down from the bot's position.
        Box(go, V3(0f, 0.6f, 0f), V3(0.8f, 1f, 1.6f));
        Attackable attackable = Hp(go, hp);
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        // The NavMeshAgent starts disabled.
        agent.enabled = false;
        Animator anim = go.AddComponent<Animator>();
        AudioSource audio = go.AddComponent<AudioSource>();
        // The audio does not play on awake.
        audio.playOnAwake = false;
        GameObject mouth = Child("mouth", go);
        // The mouth sits at the front, 0.8 up and 0.9 ahead.
        mouth.transform.localPosition = V3(0f, 0.8f, 0.9f);
        Model(go, V3(0.8f, 1f, 1.6f));
        Bot bot = go.AddComponent<Bot>();
        bot.so = so; bot.attacable = attackable; bot.agent = agent; bot.mouthTrans = mouth.transform; bot.anim = anim;
        bot.audioSorce = audio; bot.isActive = new(false); bot.state = Bot.BotState.normal; bot.XP = xp;
        // Attack: 5 damage within 2 m, every 2 s, with a 0.5 s animation. Moves at 2 m/s walking
        // and 5 m/s running.
        bot.atackDamage = 5f; bot.atackRange = 2f; bot.atackFrequencyTime = 2f; bot.timeAnimAtack = 0.5f;
        bot.speedMove = 2f; bot.speedMoveRun = 5f; bot.kMobility = 0.5f; bot.stepDistance = 5f; bot.activeDistance = 50f;
        // Finds targets within 10 m, gives up after 5 s, and stays in its own zone.
        bot.targetFindDistance = 10f; bot.missingTargetTime = 5f; bot.notLeaveSelfZone = true;
        bot.isCoward = coward; bot.isAgressive = agressive;
        return bot;
    }

    static Enemy EnemyPrefab(GameObject holder)
    {
        GameObject go = Child("Raptor", holder);
        // The collider, and the model below, are 1.5 m high and centred 0.75 m up.
        Box(go, V3(0f, 0.75f, 0f), V3(0.8f, 1.5f, 2f));
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<EventTrigger>();
        SpriteRenderer findSprite = Child("find_zone", go).AddComponent<SpriteRenderer>();
        findSprite.sprite = new Sprite("find_zone");
        SpriteRenderer targetSprite = Child("target_zone", go).AddComponent<SpriteRenderer>();
        targetSprite.sprite = new Sprite("target_zone");
        GameObject model = Child("model", go);
        model.transform.localPosition = V3(0f, 0.75f, 0f);
        model.transform.localScale = V3(0.8f, 1.5f, 2f);
        // The Animator, the mesh and the NPC scripts sit on the model child, not on the root.
        Animator anim = model.AddComponent<Animator>();
        model.AddComponent<MeshRenderer>();
        NPCAnimations animations = model.AddComponent<NPCAnimations>();
        animations.attack_types = 3;
        animations.idle_types = 2;
        model.AddComponent<NPCDestructor>();

        Enemy enemy = go.AddComponent<Enemy>();
        enemy.ID = 1; enemy.Name = "Raptor"; enemy.Icon = new Sprite("raptor");
        enemy.target_find_distance = 10f; enemy.target_miss_time = 5f; enemy.passive_speed = 2f; enemy.active_speed = 6f;
        enemy.attack_range = 2f; enemy.attack_damage = 10f; enemy.attack_types = 3; enemy.is_coward = false; enemy.is_agressive = true;
        // The Raptor starts at full hp: 50 of 50.
        enemy.max_hp = enemy.current_hp = 50f; enemy.xp = 30;
        enemy.find_zone = findSprite; enemy.target_zone = targetSprite; enemy.anim = anim;
        return enemy;
    }

    static SpawnZone Zone(string name, Vector3 position, Bot source)
    {
        // The zone root and its trigger box are on Ignore Raycast.
        GameObject go = Root(name);
        go.layer = LayerIgnoreRaycast;
        go.transform.position = position;
        BoxCollider box = Child("zone", go, LayerIgnoreRaycast).AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The trigger box is 10 × 1 × 10.
        box.size = V3(10f, 1f, 10f);
        SpawnZone zone = go.AddComponent<SpawnZone>();
        zone.source = [source];
        // At most 2 bots, spawned every 3 to 6 s.
        zone.max_count = 2;
        zone.intervalTimeSpawn = [3f, 6f];
        return zone;
    }

    static void GroundBox(GameObject terrain, string name, Vector3 min, Vector3 max)
    {
        GameObject go = Child(name, terrain, LayerGround);
        // The centre and size come from the two corners: min (0, 0, 0) and max (2, 2, 2) give
        // centre (1, 1, 1) and size (2, 2, 2).
        go.transform.position = (min + max) / 2f;
        go.AddComponent<BoxCollider>().size = max - min;
    }

    static WeaponItem.Damage Dmg(SceneObject.Type type, float damage) => new() { type = type, damage = damage };
    static DropInfo.DropInfoCount Drop(SceneObject so, int count) => new(so, count);
    static SpawnResources.ItemSO Spawn(SceneObject so, float yUp, int count) => new() { so = so, yUp = yUp, count = count };
    static Craft.CraftComponent Com(SceneObject so, int count) => new() { soCom = so, count = count };

    static Craft.CraftInstruction Recipe(int type, SceneObject result, params Craft.CraftComponent[] components) =>
        new() { type = type, soCraft = result, comList = [.. components] };

    static EventTrigger.Entry Trigger(EventTriggerType type, UnityAction call)
    {
        EventTrigger.Entry entry = new() { eventID = type };
        // The listener ignores the event data and calls the parameterless action.
        entry.callback.AddListener(_ => call());
        return entry;
    }

    static void Esc(List<GameObject> windows, string back, GameObject pause)
    {
        // Each scene gets one VEsc root.
        VEsc vesc = Root("VEsc").AddComponent<VEsc>();
        vesc.gameObjectList = windows;
        vesc.gameObjectListActive = [];
        vesc.nameSceneBack = back;
        vesc.pauseObj = pause;
    }

    // UI rows, made as prefabs

    // An inventory row: icon, count and, if named, a button calling that ItemInventar method.
    static GameObject InventarRow(GameObject holder, string name, string buttonMethod)
    {
        // The row is an Image with the "row" sprite; the icon sits left and the count text right
        // and below.
        GameObject row = Panel(name, holder, "row");
        ItemInventar item = row.AddComponent<ItemInventar>();
        item.ItemImage = Img("icon", row, "item_icon", -30);
        item.CountText = Txt("count", row, "", 30, -30);
        // A call to the row's own method, as the inspector sets it: Instantiate points it at the clone.
        if (buttonMethod != null)
            Panel(buttonMethod, row, "row_button").AddComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), item, buttonMethod));
        return row;
    }

    static GameObject CraftRow(GameObject holder)
    {
        // CraftRow: a b_click child whose Image is the row's backImage and whose Button calls
        // ItemCraft.b_click, with an icon on the left and a name on the right.
        GameObject row = Ui("craft_row", holder);
        ItemCraft item = row.AddComponent<ItemCraft>();
        GameObject b = Ui("b_click", row);
        item.backImage = b.AddComponent<Image>();
        item.backImage.sprite = new Sprite("row");
        b.AddComponent<Button>().onClick.AddListener(item.b_click);
        item.icon = Img("icon", row, "item_icon", -60);
        item.name = Txt("name", row, "", 40);
        return row;
    }

    static Button ActionButton(string name, GameObject parent, float x)
    {
        // Placed 300 below the parent's centre, with a sprite named "button".
        GameObject go = Panel(name, parent, "button", x, -300);
        Button button = go.AddComponent<Button>();
        Txt(name + "_text", go, "");
        return button;
    }

    // GameObject and UI helpers

    static Vector3 V3(float x, float y, float z) => new Vector3(x, y, z);

    // A scene root, inactive until ActivateRoots wakes the scene.
    static GameObject Root(string name, bool ui = false)
    {
        GameObject go = new GameObject(name);
        // Inactive at once, so components added during the build do not wake before the scene is
        // wired.
        go.SetActive(false);
        // UI roots get a RectTransform.
        if (ui) go.AddComponent<RectTransform>();
        Roots.Add(go);
        return go;
    }

    // Wakes each root in order (Awake and OnEnable through its hierarchy), but the prefab holder.
    static void ActivateRoots()
    {
        // Iterates over a snapshot of Roots.
        foreach (GameObject root in Roots.ToArray())
            if (root.name != "Prefabs") root.SetActive(true);
    }

    static GameObject Child(string name, GameObject parent, int layer = LayerDefault)
    {
        // Sets the layer before parenting; worldPositionStays false keeps local values as given.
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        // Layer 5 is Unity's built-in UI layer.
        GameObject go = new GameObject(name) { layer = 5 };
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.SetParent(parent.transform, false);
        // x and y are anchored positions relative to the parent.
        rect.anchoredPosition = new Vector2(x, y);
        return go;
    }

    static RectTransform Rect(string name, GameObject parent, float x = 0f, float y = 0f) => (RectTransform)Ui(name, parent, x, y).transform;

    // A UI object with an Image showing the sprite.
    static GameObject Panel(string name, GameObject parent, string sprite, float x = 0f, float y = 0f)
    {
        GameObject go = Ui(name, parent, x, y);
        // Each sprite is a new Sprite named by the string passed in.
        go.AddComponent<Image>().sprite = new Sprite(sprite);
        return go;
    }

    static Image Img(string name, GameObject parent, string sprite, float x = 0f, float y = 0f) => Panel(name, parent, sprite, x, y).GetComponent<Image>();

    static Text Txt(string name, GameObject parent, string text, float x = 0f, float y = 0f)
    {
        Text label = Ui(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A button named after the method its onClick calls, with an Image.
    static Button Btn(string name, GameObject parent, UnityAction onClick, float x = 0f, float y = 0f)
    {
        // The button's sprite has the same name as the button.
        Button button = Panel(name, parent, name, x, y).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // A window with a title and a close button, shown by the scripts.
    static GameObject Window(string name, GameObject canvas, string title, UnityAction close)
    {
        // Centred at (540, 960), with the title 800 up. The close button is named "b_" + name +
        // "Close", for example "b_inventarClose".
        GameObject go = Panel(name, canvas, "window", 540, 960);
        Txt(name + "_title", go, title, 0, 800);
        Btn("b_" + name + "Close", go, close, 450, 800);
        return go;
    }

    // A button that comes and goes, with a label so that the screen shows it.
    static GameObject Hidden(string name, GameObject parent, UnityAction onClick, float x, float y, string label, string text)
    {
        GameObject go = Btn(name, parent, onClick, x, y).gameObject;
        // The label is a child of the button, so it shows and hides with it.
        Txt(label, go, text);
        // Starts inactive.
        go.SetActive(false);
        return go;
    }
}
