/*
 * Mirrors reactive values on MainController (hp, food, xp and several flags) into HUD images and
 * texts, and handles the button presses that open the inventory, loot and craft panels, use or
 * equip items, build, attack, fish and save. Init must run first: it takes the MainController
 * instance, creates the lists, sets up the subscriptions and builds the craft entries that the
 * later methods index into. The inventory and loot panels each keep a pair of parallel lists (item
 * ids and item views) that are synced against the inventory dictionary step by step rather than
 * rebuilt. Attacks run in a coroutine that polls every 0.1 s while the attack button is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using System.Linq;
using static Craft;
using System;

public class UIController : MonoBehaviour {

	//Controller
	MainController main;

	//Screens
	[Header("Screens")]
	public GameObject lose;

	//Game
	[Header("Game")]
	public Image hp_image;
	public Image food_image;
	public Image xp_image;
	public Text xp_indicator_text;
	public CanvasGroup indicatorCanvasGroup;
	public Image indicatorImage;
	public Image iconIndicatorImage;
	public Text indicatorText;
	/// <summary>
	/// Gate for the timeShowIndicator subscription: the indicator is hidden only while this is
	/// true, and the flag is cleared when that happens, so each show is hidden once.
	/// </summary>
	public bool isShowIndicator;

	public Image hpDamageImage;

	//GameControl
	[Header("GameControl")]
	public GameObject goActionButton;
	public Image b_attackImage;
	public Image b_actionImage;
	public List<Sprite> attackIconList;
	public List<Sprite> actionIconList;
	public GameObject bgo_under_water;

	//Inventar
	[Header("Inventar")]
	public GameObject goInventar;
	public RectTransform InventarRectPath;
	public GameObject ItemPrefab;
	/// <summary>
	/// ItemInventarIdList and ItemInventarList are parallel, so index i of one always describes the
	/// same entry as index i of the other; inventarShow removes from both at the same index to keep
	/// this.
	/// </summary>
	public List<int> ItemInventarIdList;
	public List<ItemInventar> ItemInventarList;
	[HideInInspector]
	public SceneObject soItemSelectForAction;
	public GameObject bgo_selectAction;

	public ItemInventar weaponItem;
	public Sprite spr_hand;
	public Text hp_text;
	public Text food_text;
	public Text xp_text;

	//LootBox
	[Header("Loot Box")]
	public GameObject goLoot;
	public RectTransform InventarLootRectPath;
	public RectTransform BoxLootRectPath;
	public GameObject ItemInventarLootPrefab;
	public GameObject ItemBoxLootPrefab;
	[HideInInspector]
	public List<int> ItemInventarIdLootList;
	[HideInInspector]
	public List<ItemInventar> ItemInventarLootList;
	[HideInInspector]
	public List<ItemInventar> ItemBoxLootList;

	//Craft
	[Header("Craft")]
	public GameObject goCraft;
	public List<GameObject> b_tabList;
    public List<GameObject> tabList;
	public List<RectTransform> rectTabList;
	public List<ItemCraft> itemComList;
	public GameObject itemCraftPrefab;
	public Image iconCraft;
	public Text textNameCraft;
	public GameObject b_craft;
	public Sprite sButtonLight;
	public Sprite sButtonDark;
	public List<CraftInstruction> craftInstractionList;
	public List<Image> imageInstractionList;
	public RectTransform buttonRukzakTransform;

	

	//Build
	[Header("Build")]
	public List<GameObject> hideToBuildObject;
	public GameObject bgo_cancel;
	public GameObject bgo_build;

	//Fishing
	[Header("Fishing")]
	public GameObject bgo_fishing;

	//Other
	[Header("Other")]
	public float hp_old;

	//Rx
	[Header("Rx")]
	public Subject<Unit> AtackEvent = new Subject<Unit>();

	/// <summary>
	/// The lists must exist before createCraftInstruction fills craftInstractionList and
	/// imageInstractionList, and before the inventory methods append to their lists.
	/// </summary>
	public void Init()
	{
		main = MainController.Instance; 
		ItemInventarIdList = new List<int>();
		ItemInventarList = new List<ItemInventar>(); 
		ItemInventarIdLootList = new List<int>();
		ItemInventarLootList = new List<ItemInventar>(); 
		ItemBoxLootList = new List<ItemInventar>();
		craftInstractionList = new List<CraftInstruction>();
		imageInstractionList = new List<Image>();
		rxSubscriptions();
		createCraftInstruction();
	}

	void rxSubscriptions()
	{
		// Seeded with the current hp so that a value equal to it does not flash the damage
		// overlay.
		hp_old = main.hp.Value;
		main.hp.Subscribe( value => {
			// hp is kept in 0..100, so dividing by 100 gives the fill fraction; for example, 75
			// gives 0.75.
			hp_image.fillAmount = value / 100;
			hp_text.text = value + "/100";

			// The overlay flashes only when hp drops below its previous value and below the
			// maximum. It fades to 0.4 over 0.15 s, then back to 0.
			if(value < 100 && value < hp_old)
			{
				hpDamageImage.DOFade(0.4f, 0.15f).OnComplete(()=> hpDamageImage.DOFade(0f, 0.15f));
			}
			hp_old = value;
			// Every emission at or below zero calls Lose, not only the first.
			if(value <= 0)
			{
				main.Lose();
			}
		}).AddTo(this);

		main.food.Subscribe( value => {
			food_text.text = value + "/100";
			food_image.fillAmount = value / 100;
		}).AddTo(this);

		main.xp.Subscribe( value => {
			// Level-up carries the excess over. For example, with a threshold of 50 for the
			// current level and xp reaching 60, the level goes up and xp becomes 10. Setting
			// xp.Value re-enters this subscription with 10, which checks against the next
			// threshold, so a large gain can raise several levels. xpLevelUpList needs an entry
			// for every level that can be reached.
			if(value >= main.xpLevelUpList[main.level.Value])
			{
				main.level.Value++;
				main.xp.Value = value - main.xpLevelUpList[main.level.Value - 1];
			}
			xp_text.text = main.xp.Value + "/" + main.xpLevelUpList[main.level.Value];
			xp_image.fillAmount = main.xp.Value / main.xpLevelUpList[main.level.Value];
			xp_indicator_text.text = "Level "+main.level.Value;
		}).AddTo(this);

		main.isAction.Subscribe( b => {
			// The object with ID 83, which b_ActionLoot answers by saving progress, gets the
			// second action icon.
			if(main.SelectedSceenObject != null)
				b_actionImage.sprite = main.SelectedSceenObject.ID==83 ? actionIconList[1] : actionIconList[0];
			goActionButton.SetActive(b);
		}).AddTo(this);

		// Fires when the timer reaches zero or below while the indicator is shown.
		main.timeShowIndicator.Where( value => isShowIndicator && value <= 0).Subscribe(_=>{
			isShowIndicator = false;
			hide_indicator();
		}).AddTo(this);

		main.isBuild.Subscribe( b => {
			bgo_build.SetActive(b);
			bgo_cancel.SetActive(b);
			foreach(var go in hideToBuildObject)
			{
				go.SetActive(!b);
			}
			// Setting true and then false makes the isAction subscription run twice, which
			// refreshes the action icon and leaves the action button hidden whenever build mode
			// changes.
			main.isAction.Value = true;
			main.isAction.Value = false;
		}).AddTo(this);

		main.isCanSwim.Subscribe(b=>{
			bgo_under_water.SetActive(b);
		}).AddTo(this);
	}

	/// <summary>
	/// For each tab index i, collects the recipes whose type equals i and creates a view under
	/// rectTabList[i]. Recipes whose type has no tab get no view. Both instruction lists are
	/// appended in the same order, so checkCraftAllInstruction can pair them by index.
	/// </summary>
	void createCraftInstruction()
	{
		for(int i =0; i < tabList.Count; i++)
		{
			List<CraftInstruction> tempList = new List<CraftInstruction>(main.craft.craftList.FindAll(value =>  value.type == i));

			for (int j = 0; j<tempList.Count; j++)
			{
				GameObject ob = Instantiate(itemCraftPrefab);
				ob.transform.parent = rectTabList[i];
				// Reset after parenting, because assigning parent keeps the world transform and
				// would otherwise leave an arbitrary local scale.
				ob.transform.localScale = Vector3.one;
				ob.name = "itemInstruction";
				ItemCraft item = ob.GetComponent<ItemCraft>();
				item.id = tempList[j].soCraft.ID;
				item.craftInstruction = tempList[j];
				item.name.text = string.Empty + main.sceneObjectCollection.SoList[item.id].name;
				item.icon.sprite = main.sceneObjectCollection.SoList[item.id].icon;
				craftInstractionList.Add(tempList[j]);
				imageInstractionList.Add(item.backImage);
			}
		}
		// Defaults the selection to the first recipe, so craftList must not be empty.
		main.craft.selectedCraftInstruction = main.craft.craftList[0];
	}

	/// <summary>
	/// Tints each recipe's background red when any component is missing or short, and white
	/// otherwise. For example, a recipe needing 3 of an item with only 2 in the inventory turns
	/// red.
	/// </summary>
	public void checkCraftAllInstruction()
	{
		for(int i = 0; i < craftInstractionList.Count; i++)
		{
			bool bCannot = false;
			for(int j = 0;j<craftInstractionList[i].comList.Count; j++)
			{
				if(!main.inventar.inventarDictionary.ContainsKey(craftInstractionList[i].comList[j].soCom.ID) 
					|| craftInstractionList[i].comList[j].count > main.inventar.inventarDictionary[craftInstractionList[i].comList[j].soCom.ID])
				{
					bCannot = true;
					break;
				}
			}
			imageInstractionList[i].color = bCannot ? Color.red : Color.white;
		}
	}

	/// <summary>
	/// Fills the fixed set of component slots from the selected recipe and hides the slots beyond
	/// its component count. The craft button is enabled only when every component is available,
	/// including any beyond the number of slots.
	/// </summary>
	public void craftInstructionSelected()
	{
		VSound.Tap();
		CraftInstruction ci = main.craft.selectedCraftInstruction;
		iconCraft.sprite = ci.soCraft.icon;
		textNameCraft.text = ci.soCraft.name;
		for(int i = 0; i < itemComList.Count; i++)
		{
			if(i < ci.comList.Count)
			{
				itemComList[i].icon.enabled = true;
				itemComList[i].name.enabled = true;
				itemComList[i].icon.sprite = ci.comList[i].soCom.icon;
				int num = 0;
				if(main.inventar.inventarDictionary.ContainsKey(ci.comList[i].soCom.ID))
				{
					num = main.inventar.inventarDictionary[ci.comList[i].soCom.ID];
				}
				// The label shows the required count. It is white when the owned count (num, 0 if
				// absent) is at least that count, and red otherwise.
				itemComList[i].name.text = ci.comList[i].soCom.name + "\n" + ci.comList[i].count;
				itemComList[i].name.color = (ci.comList[i].count  <= num) ? Color.white : Color.red;
			}
			else
			{
				itemComList[i].icon.enabled = false;
				itemComList[i].name.enabled = false;
			}
		}

		bool bCan = true;
		for(int j = 0;j<ci.comList.Count; j++)
		{
			if(!main.inventar.inventarDictionary.ContainsKey(ci.comList[j].soCom.ID) 
				|| ci.comList[j].count > main.inventar.inventarDictionary[ci.comList[j].soCom.ID])
			{
				bCan = false;
				break;
			}
		}

		// Disabling the Button component blocks clicks while keeping the button visible; the
		// sprite marks the state.
		b_craft.GetComponent<Button>().enabled = bCan;
		b_craft.GetComponent<Image>().sprite = bCan ? sButtonLight : sButtonDark;
	}

	public void b_inventarOpen()
	{
		VSound.Tap();
		goInventar.SetActive(true);
		// The second call is needed: the first adds views for new ids, and only once the id list
		// covers every key is count <= 0, so the second call removes stale views and refreshes
		// counts.
		inventarShow();
		inventarShow();
	}

	void inventarShow()
	{
		// Example: 5 keys in the dictionary and 3 tracked ids gives count 2. Views are added, but
		// the cleanup is skipped for this call.
		int count = main.inventar.inventarDictionary.Count - ItemInventarIdList.Count;
		List<int> intList = new List<int>(main.inventar.inventarDictionary.Keys.Except(ItemInventarIdList));
		for(int i = 0; i< intList.Count; i++)
		{
			GameObject ob = GameObject.Instantiate(ItemPrefab);
			ob.transform.parent = InventarRectPath;
			ob.name ="item";
			ob.transform.localScale = Vector3.one;
			ItemInventar item = ob.GetComponent<ItemInventar>();
			item.id = intList[i];
			item.CountText.text = string.Empty + main.inventar.inventarDictionary[item.id];
			item.ItemImage.sprite = main.sceneObjectCollection.SoList[item.id].icon;
			ItemInventarIdList.Add(item.id);
			ItemInventarList.Add(item);

		}
		if(count <= 0)
		{
			for(int i = 0; i< ItemInventarList.Count; i++)
			{
				if(!main.inventar.inventarDictionary.ContainsKey(ItemInventarList[i].id))
				{
					GameObject.Destroy(ItemInventarList[i].gameObject);
					// Removing from both lists at the same index keeps them parallel, and i--
					// revisits the element that shifted into slot i.
					ItemInventarList.RemoveAt(i);
					ItemInventarIdList.RemoveAt(i);
					i--;
					continue;
				}
				ItemInventarList[i].CountText.text = string.Empty + main.inventar.inventarDictionary[ItemInventarList[i].id];
			}
		}
	}

	public void b_inventarClose()
	{
		VSound.Tap();
		goInventar.SetActive(false); 
	}

	public void b_lootOpen()
	{
		VSound.Tap();
		goLoot.SetActive(true);
		inventarLootShow();
		inventarLootShow();
	}

	/// <summary>
	/// Same sync as inventarShow, using the loot lists and prefab, so the loot panel tracks the
	/// inventory separately from the inventory panel.
	/// </summary>
	void inventarLootShow()
	{
		int count = main.inventar.inventarDictionary.Count - ItemInventarIdLootList.Count;
		List<int> intList = new List<int>(main.inventar.inventarDictionary.Keys.Except(ItemInventarIdLootList));
		for(int i = 0; i< intList.Count; i++)
		{
			GameObject ob = GameObject.Instantiate(ItemInventarLootPrefab);
			ob.transform.parent = InventarLootRectPath;
			ob.name ="itemInvent";
			ob.transform.localScale = Vector3.one;
			ItemInventar item = ob.GetComponent<ItemInventar>();
			item.id = intList[i];
			item.CountText.text = string.Empty + main.inventar.inventarDictionary[item.id];
			item.ItemImage.sprite = main.sceneObjectCollection.SoList[item.id].icon;
			ItemInventarIdLootList.Add(item.id);
			ItemInventarLootList.Add(item);
		}
		if(count <= 0)
		{
			for(int i = 0; i< ItemInventarLootList.Count; i++)
			{
				if(!main.inventar.inventarDictionary.ContainsKey(ItemInventarLootList[i].id))
				{
					GameObject.Destroy(ItemInventarLootList[i].gameObject);
					ItemInventarLootList.RemoveAt(i);
					ItemInventarIdLootList.RemoveAt(i);
					i--;
					continue;
				}
				ItemInventarLootList[i].CountText.text = string.Empty + main.inventar.inventarDictionary[ItemInventarLootList[i].id];
			}
		}
	}

	public void b_lootClose()
	{
		VSound.Tap();
		goLoot.SetActive(false); 

	}

	public void b_craftOpen()
	{
		VSound.Tap();
		goCraft.SetActive(true);
		craftInstructionSelected();
		checkCraftAllInstruction();
	}

	public void b_craftClose()
	{
		VSound.Tap();
		goCraft.SetActive(false); 
		// Crafting changes item counts, so the inventory panel is synced twice for the reason
		// given in b_inventarOpen.
		inventarShow();
		inventarShow();
	}

	/// <summary>
	/// The inventory is not rechecked here; the craft button is enabled only when
	/// craftInstructionSelected found every component. Each component is removed, one crafted item
	/// is added, and the 10 xp can trigger a level-up through the xp subscription.
	/// </summary>
	public void b_craftButton()
	{
		VSound.Tap();
		CraftInstruction cii = main.craft.selectedCraftInstruction;
		for(int i = 0;i < cii.comList.Count;i++)
		{
			main.inventar.RemoveItem(cii.comList[i].soCom.ID, cii.comList[i].count);
		}

		main.inventar.AddDropItem(cii.soCraft.ID, 1);
		main.xp.Value = main.xp.Value + 10f;
		MessageQueue.Add(new Message("Add "+10+" exp"));
		craftInstructionSelected();
		checkCraftAllInstruction();

		// A copy of the icon is parented to the craft panel and placed at the original. It moves
		// to buttonRukzakTransform over 1.5 s, fades over 0.5 s and is then destroyed.
		GameObject ob = Instantiate(iconCraft.gameObject);
		ob.transform.parent = goCraft.transform;
		ob.GetComponent<RectTransform>().position = iconCraft.gameObject.GetComponent<RectTransform>().position;
		ob.GetComponent<RectTransform>().DOMove(buttonRukzakTransform.position, 1.5f).SetEase(Ease.InBack).OnComplete(()=>{
			ob.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(()=>{
				Destroy(ob);
			});
		});

		VSound.Play("Craft");

	}

	/// <summary>
	/// Only the tab at num is shown, and its button is disabled and lit while the others stay
	/// clickable and dark. A num outside the range hides every tab.
	/// </summary>
	public void b_tabClick(int num)
	{
		VSound.Tap();
		for(int i = 0; i < tabList.Count; i++)
		{
			tabList[i].SetActive(num == i);
		}
		for(int i = 0; i < b_tabList.Count; i++)
		{
			if(i != num)
			{
				b_tabList[i].GetComponent<Button>().enabled = true;
				b_tabList[i].GetComponent<Image>().sprite = sButtonDark;
			}
			else
			{
				b_tabList[i].GetComponent<Button>().enabled = false;
				b_tabList[i].GetComponent<Image>().sprite = sButtonLight;
			}
		}
	}

	/// <summary>
	/// The checks run in order, so an object with a PickupObject is picked up even if it also has a
	/// LootAddObject, and ID 83 saves only when neither component is present.
	/// </summary>
	public void b_ActionLoot()
	{
		VSound.Tap();
		if(main.SelectedSceenObject != null)
		{
			if(main.SelectedSceenObject.GetComponent<PickupObject>()!=null)
			{
				main.SelectedSceenObject.GetComponent<PickupObject>().isTake.Value = true;
				VSound.Play("pickup");
			}
			else
				if(main.SelectedSceenObject.GetComponent<LootAddObject>()!=null)
				{
					// Stored on main before the loot panel opens and showLoot runs.
					main.dropInfo = main.SelectedSceenObject.GetComponent<DropInfo>();
					b_lootOpen();
					main.SelectedSceenObject.GetComponent<LootAddObject>().showLoot();
				}
				else
					if(main.SelectedSceenObject.ID == 83 )
					{
                       main.SaveProgress(false, false);
                       MessageQueue.Add(new Message("Game Save"));
					}
		}
	}

	/// <summary>
	/// The fill animates to value/max; for example, 3 of 10 gives 0.3. At zero a short time is put
	/// on timeShowIndicator, which the subscription in rxSubscriptions watches in order to hide the
	/// indicator.
	/// </summary>
	public void change_indicator(Sprite icon, string text, float value, float max)
	{
		indicatorCanvasGroup.DOFade( 1f, 0.2f);
		iconIndicatorImage.sprite = icon;
		indicatorText.text = text;
		indicatorImage.DOFillAmount( value / max, 0.2f);
		if( value <= 0f)
		{
			main.timeShowIndicator.Value = 0.05f;
		}
	}

	public void hide_indicator()
	{
		indicatorCanvasGroup.DOFade( 0f, 0.1f);
	}

	/// <summary>
	/// The label is picked with food first, then equip, then build. An item with none of these
	/// flags keeps the previous text.
	/// </summary>
	public void show_item_action_button()
	{
		bgo_selectAction.SetActive(true);
		CanvasGroup cg = bgo_selectAction.GetComponent<CanvasGroup>();
		cg.DOFade(1f, 0.1f);
        if(soItemSelectForAction.isFood)
        {
			bgo_selectAction.GetComponentInChildren<Text>().text = "Eat";
        }
        else if(soItemSelectForAction.isEquip)
        {
			bgo_selectAction.GetComponentInChildren<Text>().text = "Equip";
        }
        else if(soItemSelectForAction.isBuild)
        {
			bgo_selectAction.GetComponentInChildren<Text>().text = "Build";
        }
	}

	public void hide_item_action_button()
	{
		if(bgo_selectAction.activeSelf)
		{
			CanvasGroup cg = bgo_selectAction.GetComponent<CanvasGroup>();
			// Deactivation waits for the fade so the panel disappears smoothly. It is skipped if
			// the panel is already inactive.
			cg.DOFade(0f, 0.1f).OnComplete(()=>{
				bgo_selectAction.SetActive(false);
			});
		}
	}

	public void b_action_select_item()
	{
        VSound.Tap();
        if(soItemSelectForAction.isFood)
        {
            Food food = soItemSelectForAction.GetComponent<Food>();
            // Both values are clamped to 0..100; for example, hp 90 plus 20 gives 100.
            main.hp.Value = Mathf.Clamp(food.hpAdd + main.hp.Value, 0f, 100f);
            main.food.Value = Mathf.Clamp(food.foodAdd + main.food.Value, 0f, 100f);
            // When RemoveItem returns false, the action button is hidden.
            if(!main.inventar.RemoveItem(soItemSelectForAction))
            {
				hide_item_action_button();
            }
            inventarShow();
			VSound.Play("PlayerEating");
        }
        else if(soItemSelectForAction.isEquip)
        {
			// An equipped weapon is first returned to the inventory and its object destroyed,
			// before the new weapon replaces main.weapon and main.weaponGO.
			if(main.weapon != null)
				b_weapon_item_click();
            main.weapon = soItemSelectForAction.gameObject.GetComponent<WeaponItem>();
			changeSpriteButtonAction(main.weapon.numButtonSprite);
            weaponItem.ItemImage.sprite = soItemSelectForAction.icon;
            weaponItem.id = soItemSelectForAction.ID;
            if(!main.inventar.RemoveItem(soItemSelectForAction))
            {
				hide_item_action_button();
            }
            inventarShow();
            weaponItem.gameObject.GetComponent<Button>().enabled = true;
			//Оружие
			main.weaponGO = main.CreatWeaponObject(soItemSelectForAction.gameObject, soItemSelectForAction.name);
			//Інструмент рибалка.
			if(main.weapon.isTool && main.weaponGO.GetComponent<Fishing>() != null)
			{
				// Only a tool whose created object has a Fishing component is initialised for
				// fishing.
				Fishing wfish = main.weaponGO.GetComponent<Fishing>();
				wfish.Init();
			}
        }
        else
        {
            // The |= only ever turns build mode on; b_cancel_build turns it off.
            main.isBuild.Value |= soItemSelectForAction.isBuild;
        }
	}

	/// <summary>
	/// The weapon is returned by the id stored in weaponItem.id, and the slot goes back to the hand
	/// sprite and attack icon 0.
	/// </summary>
	public void b_weapon_item_click()
	{
		VSound.Tap();
		main.weapon = null;
		changeSpriteButtonAction(0);
		weaponItem.ItemImage.sprite = spr_hand;
		main.inventar.AddDropItem(main.sceneObjectCollection.SoList[weaponItem.id]);
		inventarShow();
		weaponItem.gameObject.GetComponent<Button>().enabled = false;
		Destroy(main.weaponGO);
	}

	public void b_cancel_build()
	{
		VSound.Tap();
		main.isBuild.Value = false;
		main.builder.cancelBuild();
	}

	/// <summary>
	/// The object is built first, then the inventory is closed and the used item is removed.
	/// </summary>
	public void b_build()
	{
		main.builder.BuildObject();
		b_inventarClose();
        if(!main.inventar.RemoveItem(main.builder.buildItem.so))
        {
			hide_item_action_button();
        }
	}

	public void b_attackOn()
	{
			// Started by name so that b_attackOff can stop it with StopCoroutine using the same
			// name.
			StartCoroutine("crtAttackMelee");
	}
	public void b_attackOff()
	{
			StopCoroutine("crtAttackMelee");
	}
	/// <summary>
	/// Polls every 0.1 s. An attack fires only when timeAttackCurrent is at or below zero, and that
	/// cooldown is reset to timeAttack. A weapon object with WeaponShot fires a shot after the hand
	/// turns 10 degrees; otherwise the hand animates and the melee target, if any, takes damage.
	/// </summary>
	IEnumerator crtAttackMelee()
	{
		while(true)
		{
			if(main.timeAttackCurrent <= 0)
			{
				main.timeAttackCurrent = main.timeAttack;

				//rx event
				AtackEvent.OnNext(Unit.Default);

				//дальнее оружие есть
				if(main.weaponGO != null && main.weaponGO.GetComponent<WeaponShot>() != null)
				{
					WeaponShot gun = main.weaponGO.GetComponent<WeaponShot>();
					gun.transBowLine.DOLocalMove(gun.positionBowLineV3[0], 0.1f);
					main.player.Hand.transform.DOLocalRotate(Vector3.forward * 10f, 0.1f).OnComplete(()=>{
						VSound.Play("miss");
						gun.attackShot();
						main.player.Hand.transform.DOLocalRotate(Vector3.forward * -10f, 0.1f);
					});
				}
				else
					//ближнее оружие
				{
					main.player.handAttack();
					SceneObject targetSO = main.MeleeAttack();
					if(targetSO != null)
					{
						main.getDamageToTarget(targetSO.GetComponent<Attackable>());
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void b_jump()
	{
		// The jump sound plays only while grounded.
		if(main.player.rfps.Grounded)
		{
			VSound.Play("jump");
		}
	}

	public void b_menu_pause()
	{
		VSound.Tap();
        // Progress is saved before the menu scene loads, and then an ad is shown.
        main.SaveProgress(false, true);
		Application.LoadLevel("Menu");
		Ads.Instance.ShowAd();
	}

	public void b_menu_lose()
	{
		VSound.Tap();
		Application.LoadLevel("Menu");
	}

	public void b_restart()
	{
		VSound.Tap();
		Application.LoadLevel("Game");
	}

	public void b_under_water()
	{
        main.isUnderWater.Value = true;
	}

	public void b_fishing()
	{
		main.weaponGO.GetComponent<Fishing>().isFishingAction.Value = true;
	}

	/// <summary>
	/// Each bonus is applied only when ShowRewAd returns true: +35 hp or +40 food, clamped to 100.
	/// </summary>
	public void add_bonus_ads(string name)
	{
		if(name == "hp")
		if(Ads.Instance.ShowRewAd())
		{
			main.hp.Value = Mathf.Clamp(35f + main.hp.Value, 0f, 100f);
		}
		if(name == "food")
		if(Ads.Instance.ShowRewAd())
		{
			main.food.Value = Mathf.Clamp(40f + main.food.Value, 0f, 100f);
		}
	}

	/// <summary>
	/// num indexes attackIconList, where 0 is the icon used when no weapon is equipped.
	/// </summary>
	public void changeSpriteButtonAction(int num)
	{
		b_attackImage.sprite = attackIconList[num];
	}
}
