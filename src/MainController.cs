/*
 * The scene's central hub. Awake publishes the singleton and initializes the other controllers in
 * order, then loads saved progress. Three coroutines then run: hunger, look-at raycasts, and water
 * depth. Player stats live in reactive properties that the UI observes. Save and load go through
 * PlayerPrefsSerializer under the key "data", and a "clean" PlayerPrefs flag marks that a save
 * exists. Update counts down the ad timer, attack cooldown and indicator time, and handles debug
 * keys for save, load, screenshot and pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class MainController : MonoBehaviour {
    public static MainController Instance;
    [Header("Controllers")]
    public Player player;
    public WaterControl waterControl;
    public UIController ui;
    public Inventar inventar;
    public SceneObjectCollection sceneObjectCollection;
    public Craft craft;
    public BotController botController;
    public Builder builder;
    public SpawnResources spawnResources;
    [Header("State")]
    public bool isGame;
    public BoolReactiveProperty isAction, isBuild, isPause;
    [Header("State Player")]
    public FloatReactiveProperty hp, food, xp;
    public IntReactiveProperty level;
    [Header("RayCastObject")]
    public Camera CameraFPS;
    public LayerMask LayerMaskAction;
    public LayerMask LayerMaskMeleeAttack;

    public float timer = 240f;
    public SceneObject SelectedSceenObject;
    public WeaponItem weapon;
    public GameObject weaponGO;
    [Header("Settings")]
    public float foodLostTime = 10f;
    public float hpLostHunger= 1f;

    public float raycastDistance = 10f;   
    [Header("Player Stat")]
    public float dp= 5f; //point damage

    public float timeAttack = 1f;
    public float timeAttackCurrent = 1f;
    [Header("Other Stat")]
    public DropInfo dropInfo;
    public FloatReactiveProperty timeShowIndicator;
    public Transform buildTrans;
    public List<float> xpLevelUpList;
    [Header("Swim")]
	public BoolReactiveProperty isCanSwim;
	public BoolReactiveProperty isUnderWater;
	public float DepthSwim = 5f;
	public LayerMask layerWater;
	public LayerMask layerGround;


    /// <summary>
    /// Instance is set first because the Init calls reach other components through
    /// MainController.Instance. Inventar.Init must precede LoadProgress, which fills the dictionary
    /// it creates. Resources spawn after the world is restored.
    /// </summary>
    void Awake()
    {
        Instance = this;
        player.Init();
        inventar.Init();
        ui.Init();
        botController.Init();
        builder.Init();
        LoadProgress();
        spawnResources.Init();
        onStartGame();

    }

    void onStartGame()
    {
        StartCoroutine(crtHunger());
        StartCoroutine(crtRayCast());
        StartCoroutine(crtCheckWater());
        isGame = true;
        // Setting true and then false makes subscribers receive a value that ends at false. A
        // UniRx reactive property that already holds false would not notify for a repeated false.
        isAction.Value = true;
        isAction.Value = false;
        // On a first run there is no save yet, so a full snapshot is written immediately and later
        // loads find data.
        if (!PlayerPrefs.HasKey("clean"))
        {
            SaveProgress(false, false);
        }
    }

	/// <summary>
	/// Picks a point above a terrain centered on the origin. For example, a terrain 500 wide gives
	/// x in the range -250 to 250, with y fixed at 100.
	/// </summary>
	public Vector3 randPos(){
		var t = spawnResources.terrain;
		float randX = UnityEngine.Random.Range(-t.terrainData.size.x/2, t.terrainData.size.x/2);
		float randZ = UnityEngine.Random.Range(-t.terrainData.size.z/2, t.terrainData.size.z/2);
		return new Vector3(randX, 100f, randZ);
	}
	/// <summary>
	/// Returns Vector3.zero when the ray misses or hits something not on the "ground" layer, so
	/// callers must treat zero as no result.
	/// </summary>
	public Vector3 LaunchRayGround(){
		RaycastHit hit;
		Vector3 pos = randPos();
		if (Physics.Raycast(pos, Vector3.down, out hit, 1000f, spawnResources.layer))
		{
			if(hit.collider.gameObject.layer == LayerMask.NameToLayer("ground")){
				return hit.point;
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Measures the water depth under the player: the distance from the water surface hit within
	/// raycastDistance to the ground below it. It returns 0 when either ray misses.
	/// </summary>
	public float LaunchRayFindWater()
	{
		RaycastHit hit;
		RaycastHit hitGround;
		if (Physics.Raycast(player.transform.position, Vector3.down, out hit, raycastDistance, layerWater))
		{
			if(Physics.Raycast(hit.point, Vector3.down, out hitGround, 1000f, layerGround)){
				return Vector3.Distance(hit.point, hitGround.point);
			}
		}
		return 0f;
	}



	/// <summary>
	/// Every foodLostTime seconds food drops by 1. Once food is at 0 it stays clamped there and hp
	/// drops by hpLostHunger per tick instead. For example, 100 food at 10 s per tick lasts 1000 s
	/// before damage starts.
	/// </summary>
	IEnumerator crtHunger()
	{
		while (true) {
			yield return new WaitForSeconds (foodLostTime);
            food.Value -= 1;
			if (food.Value <= 0) {
				food.Value = 0;
                hp.Value -= hpLostHunger;
			}
		}
	}
    IEnumerator crtCheckWater()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // Swimming is enabled only where the water is at least DepthSwim deep, rechecked every
            // second.
            if(LaunchRayFindWater() >= DepthSwim){
                isCanSwim.Value = true;
            }else{
                isCanSwim.Value = false;
            }
        }
    }

    public SceneObject MeleeAttack()
    {
        RaycastHit hit;

        if (Physics.Raycast(CameraFPS.transform.position, CameraFPS.transform.forward, out hit, raycastDistance, LayerMaskMeleeAttack))
        {
            return hit.collider.gameObject.GetComponent<SceneObject>();
        }
        return null;

    }
    public SceneObject LaunchRayAction()
    {
        RaycastHit hit;

        if (Physics.Raycast(CameraFPS.transform.position, CameraFPS.transform.forward, out hit, raycastDistance, LayerMaskAction))
        {
            return hit.collider.gameObject.GetComponent<SceneObject>();
        }
        return null;
    }

    /// <summary>
    /// Every 0.2 s, unless in build mode, finds the object in view. isAction is true for a
    /// non-attackable object and also for the attackable object with ID 83. Attackables show their
    /// current and maximum HP for 2 s; other objects show an empty 0-of-1 bar for 1 s.
    /// </summary>
    IEnumerator crtRayCast()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (isGame && !isBuild.Value)
            {

                SelectedSceenObject = LaunchRayAction();
                isAction.Value = SelectedSceenObject != null && (!SelectedSceenObject.isAtackable || SelectedSceenObject.ID == 83);

                if (SelectedSceenObject != null){
                    if (SelectedSceenObject.isAtackable)
                    {
                        ui.change_indicator(SelectedSceenObject.icon, SelectedSceenObject.name, SelectedSceenObject.GetComponent<Attackable>().HP.Value, SelectedSceenObject.GetComponent<Attackable>().hpMax);
                        timeShowIndicator.Value = 2f;
                        ui.isShowIndicator = true;
                    }
                    else
                    {
                        ui.change_indicator(SelectedSceenObject.icon, SelectedSceenObject.name, 0, 1);
                        timeShowIndicator.Value = 1f;
                        ui.isShowIndicator = true;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Damage is the base dp plus a weapon bonus. The bonus is the weapon's entry matching the
    /// target's type, or damageDefault when no entry matches. For example, dp 5 with a matching
    /// entry of 15 deals 20.
    /// </summary>
    public void getDamageToTarget(Attackable attackable)
    {
        float dp_t = dp;
        if (weapon != null)
        {
            int index = weapon.damageList.FindIndex(value => value.type == attackable.so.type);
            dp_t += index >= 0 ? weapon
                                              .damageList[index].damage : weapon.damageDefault;
        }
        attackable.HP.Value -= dp_t;

    }

    /// <summary>
    /// Parents the copy to the player's hand and resets its local transform so it sits at the
    /// hand's origin. The name gets the current time to one decimal place appended.
    /// </summary>
    public GameObject CreatWeaponObject(GameObject prefab, string name_ob)
    {

        GameObject go = Instantiate(prefab);
        go.transform.parent = player.Hand.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        go.name = name_ob + Time.unscaledTime.ToString("F1");
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The death and saveOnlyPosition flags choose what is written. A death save keeps xp, level
    /// and buildings but omits position, hp, food, inventory and equipment. saveOnlyPosition
    /// reloads the existing save and updates only the position.
    /// </summary>
    public void SaveProgress(bool death, bool saveOnlyPosition)
    {
        PlayerPrefs.SetInt("clean", 1);
        DataBase database = new DataBase();
        if(!saveOnlyPosition){
            database.xp = xp.Value;
            database.level = level.Value;

            database.worldObjectList = new List<WorldObject>();
            // Every Attackable under buildTrans is stored with its SceneObject ID, current HP,
            // position and rotation, so each one needs a SceneObject component.
            Attackable[] objects = buildTrans.GetComponentsInChildren<Attackable>();
            foreach (Attackable obj in objects)
            {
                database.worldObjectList.Add(new WorldObject(obj.gameObject.GetComponent<SceneObject>().ID, obj.HP.Value, (Vec3)obj.gameObject.transform.position, (Vec3)obj.gameObject.transform.rotation.eulerAngles));

            }
                if(!death){
                    database.position = (Vec3)player.transform.position;
                    database.hp = hp.Value;
                    database.food = food.Value;
                    database.inventItemList = new List<InventItem>();
                    foreach (var inventItem in inventar.inventarDictionary)
                    {
                        database.inventItemList.Add(new InventItem(inventItem.Key, inventItem.Value));
                    }
                    // -1 is written when no weapon cell is assigned, meaning nothing is equipped.
                    database.itemEquipID = ui.weaponItem != null ? ui.weaponItem.id : -1;
                }
        }
        else{
            database = (DataBase)PlayerPrefsSerializer.Load("data");
            database.position = (Vec3)player.transform.position;            
        }

        PlayerPrefsSerializer.Save("data", database);
    }
    public void LoadProgress()
    {
        // Without the "clean" flag no save exists, so the current scene state is kept.
        if (!PlayerPrefs.HasKey("clean")){
            return;
        }
        DataBase database = (DataBase)PlayerPrefsSerializer.Load("data");
        inventar.inventarDictionary.Clear();
        // The list is null after a death save, which leaves the inventory empty.
        if(database.inventItemList != null){
            foreach (var item in database.inventItemList)
            {
                inventar.inventarDictionary.Add(item.id, item.count);
            }
        }
        if (weaponGO != null)
        {
            Destroy(weaponGO);
        }
        // A stored 0 is treated the same as -1, nothing equipped.
        if (database.itemEquipID == 0){
            database.itemEquipID = -1;
        }
        if (database.itemEquipID != -1)
        {
            // The equip id indexes SoList, and that object must carry a WeaponItem. Its prefab is
            // instantiated into the hand, and Fishing is initialized only for tools that have it.
            ui.soItemSelectForAction = sceneObjectCollection.SoList[database.itemEquipID];
            weapon = ui.soItemSelectForAction.gameObject.GetComponent<WeaponItem>();

            ui.changeSpriteButtonAction(weapon.numButtonSprite);
            ui.weaponItem.ItemImage.sprite = ui.soItemSelectForAction.icon;
            ui.weaponItem.id = ui.soItemSelectForAction.ID;
            ui.weaponItem.gameObject.GetComponent<UnityEngine.UI.Button>().enabled = true;
            weaponGO = CreatWeaponObject(ui.soItemSelectForAction.gameObject, ui.soItemSelectForAction.name);

            if (weapon.isTool && weaponGO.GetComponent<Fishing>() != null)
            {
                Fishing fishing = weaponGO.GetComponent<Fishing>();
                fishing.Init();
            }
        }
        else
        {
            weapon = null;
            ui.changeSpriteButtonAction(0);
            ui.weaponItem.ItemImage.sprite = ui.spr_hand;
            ui.weaponItem.gameObject.GetComponent<UnityEngine.UI.Button>().enabled = false;
            ui.soItemSelectForAction = null;
        }
        // Existing buildings are destroyed before the saved ones are recreated, so loading twice
        // does not duplicate them.
        foreach (Transform building in buildTrans)
        {
            Destroy(building.gameObject);
        }
        foreach (var obj in database.worldObjectList)
        {
            builder.CreatBuildObject(sceneObjectCollection.SoList[obj.id].gameObject, obj.position, obj.rotation, sceneObjectCollection.SoList[obj.id].name).GetComponent<Attackable>().HP.Value = obj.hp;
        }
        if (database.position != null){
            player.transform.position = database.position;
        }
        ui.hp_old = database.hp;
        // Hp of 0 or below, as after a death save, restarts the player at 100 hp and 100 food.
        if(database.hp <= 0){
            hp.Value = 100;
            food.Value = 100;
        }
        else{
            hp.Value = database.hp;
            food.Value = database.food;
        }
        level.Value = database.level;
        xp.Value = database.xp;

    }
    public void Lose()
    {
        SaveProgress(true, false);
        Ads.Instance.ShowAd();
        ui.lose.SetActive(true);


    }
    /// <summary>
    /// Every 240 s an ad is shown and the timer restarts. The attack cooldown and indicator timers
    /// count down only while the game runs and is not paused.
    /// </summary>
    void Update()
    {
        if(timer < 0){
            timer = 240f;
            Ads.Instance.ShowAd();
        }
        timer -= Time.deltaTime;
        if (isGame && !isPause.Value)
        {
            timeAttackCurrent -= Time.deltaTime;
            timeShowIndicator.Value -= Time.deltaTime;

        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            SaveProgress(false, false);
            print("Save");
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            LoadProgress();
            print("Load");
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            Application.CaptureScreenshot(string.Format("Screen_{0}.png" , Time.unscaledTime.ToString("F1")));
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            // P toggles between full speed and a frozen time scale.
            Time.timeScale = Time.timeScale >= 1f ? 0f : 1f;
        }
    }
}
