/*
 * Shows a scrolling shop list of items for one category, handles buying and equipping them, and
 * turns store purchase results into gold. Item data is read once from a binary file under
 * streaming assets into itemDataList. SetCategory copies, filters and reorders one category into
 * categoryData and fills a ring of ItemField slots, which ScrolledUp and ScrolledDown refill as
 * they wrap. Buying with gold goes through Bought, while gold packs go to the active store and
 * come back through Purchased and the failure handlers, which clear purchaseInQueue. SetCategory
 * needs the load coroutine to have finished, because itemDataList is null until then.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

public class ItemList : MonoBehaviour {

	/// <summary>
	/// Set in Awake. The static helpers fall back to FindObjectOfType when it is still null.
	/// </summary>
	static ItemList instance;
	/// <summary>
	/// Every ItemField child, inactive ones included, treated as a ring of display slots.
	/// </summary>
	ItemField[] items;
	ItemDataList[] itemDataList;
	public AudioClip buySound;
	public AudioClip equipSound;
	/// <summary>
	/// Slot index just above the first shown item. It is kept in 0..items.Length-1 by the scroll
	/// methods.
	/// </summary>
	int scrollOffset;
	
	public CallBack listChanged;
	
	/// <summary>
	/// Returns -1 when no ItemList exists, 0 after writing the price, and 1 when the name is
	/// unknown, leaving price untouched.
	/// </summary>
	public static int PriceForItem(string item, ref int price) {
		if(instance == null) {
			instance = FindObjectOfType(typeof(ItemList)) as ItemList;
			if(instance == null) {
				return -1;
			}
		}
		int ourPrice = instance.GetPrice(item);
		if(ourPrice != -1) {
			price = ourPrice;
			return 0;
		}
		return 1;
	}
	
	public static bool CanAfford(string item) {
		// Starting at -1 means both failure results of PriceForItem leave -1, so they read as
		// unaffordable.
		int price = -1;
		PriceForItem(item, ref price);
		if(price == -1) {
			return false;
		}
		if(GoldManager.Gold >= price) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True while a store request is pending. Any of the four store callbacks clears it, and Bought
	/// sends no new request while it is set.
	/// </summary>
	bool purchaseInQueue;
	
	/// <summary>
	/// Linear search over every category. The first entry whose uniqueName matches wins, and -1
	/// means not found.
	/// </summary>
	int GetPrice(string itemName) {
		for(int i = 0; i< itemDataList.Length; i++) {
			for(int j = 0; j < itemDataList[i].itemData.Length; j++) {
				if(itemName.Equals(itemDataList[i].itemData[j].uniqueName)) {
					return itemDataList[i].itemData[j].price;
				}
			}
		}
		return -1;
	}
	
	string itemDataFile;
	
	public static void EquipSound() {
		if(instance) {
			SFX.Play(ref instance.equipSound);
		}
	}

	internal ItemDataList categoryData;
	
	/// <summary>
	/// Subscriptions are paired with OnDisable so re-enabling the object never adds a second
	/// handler.
	/// </summary>
	void OnEnable() {
		Global.ActiveStore.purchaseConfirmed += Purchased;
		Global.ActiveStore.purchaseFailed += NotPurchased;
		Global.ActiveStore.restoreFailed += RestoreFail;
		Global.ActiveStore.restoreSuccess += RestoreSuccess;
	}
	
	void OnDisable() {
		Global.ActiveStore.purchaseConfirmed -= Purchased;
		Global.ActiveStore.purchaseFailed -= NotPurchased;
		Global.ActiveStore.restoreFailed -= RestoreFail;
		Global.ActiveStore.restoreSuccess -= RestoreSuccess;
	}
	
	void Awake() {
		instance = this;
	}
	
	void Start() {
		items = GetComponentsInChildren<ItemField>(true);
		
		// StartCoroutine runs up to the first yield at once, so for a plain file path the data is
		// loaded before the handlers below are attached.
		Load("test");
		
		for(int i = 0; i < items.Length; i++) {
			items[i].onBought += Bought;
			items[i].onEquipped += Equipped;
		}
	}
	
	/// <summary>
	/// Credits gold for a confirmed store product. silent skips the sound, feedback and list
	/// refresh, but the reward, queue reset and cloud save still happen.
	/// </summary>
	void Purchased(StorePurchase product, bool silent) {	
		switch(product) {
			case StorePurchase.GOLD_1:
				GoldManager.Gold += 20000;
				break;
			case StorePurchase.GOLD_2:
				GoldManager.Gold += 50000;
				break;
			case StorePurchase.GOLD_3:
				GoldManager.Gold += 100000;
				break;
			case StorePurchase.GOLD_4:
				GoldManager.Gold += 250000;
				break;
			case StorePurchase.GOLD_5:
				GoldManager.Gold += 500000;
				break;
			case StorePurchase.GOLD_6:
				GoldManager.Gold += 1000000;
				break;
			case StorePurchase.GOLD_DOUBLER:
				Cloud.SetInt("golddoubler", 1);
				GoldManager.goldDoubler = true;
				break;
		}
		
		if(!silent) {
			SFX.Play(ref buySound);
			Feedback.ItemBought();
		
			if(listChanged != null) {
				listChanged();
			}
		}
		purchaseInQueue = false;
		
		Cloud.Save();
	}
	
	void RestoreSuccess () {
		purchaseInQueue = false;
	}
	
	void NotPurchased (string error) {
		purchaseInQueue = false;
	}
	
	void RestoreFail (string error) {
		purchaseInQueue = false;
	}
	
	/// <summary>
	/// Handler for an ItemField's buy action. The price comes from the displayed text, so text that
	/// is not a number parses as 0.
	/// </summary>
	void Bought(object sender) {
		ItemField field = sender as ItemField;
		int price;
		int.TryParse(field.price.text, out price);
		string fieldName = field.uniqueName;
		
		// These category effects run whenever Bought fires, before the gold check below.
		switch(categoryData.itemCategory) {
			case ItemCategory.DIGGERS:
				if(field.uniqueName == "richdude") {
					TestFlightSDK.PassCheckpoint("Bought Caldwell");
					Achievements.UnlockAchievement(GDAchievement.CALDWELL);
				} else if(field.uniqueName == "redhead") {
					TestFlightSDK.PassCheckpoint("Bought Bambi");
					Achievements.UnlockAchievement(GDAchievement.BAMBI);
				}
				
				Player.Singleton.SetDigger("digger_" + field.uniqueName);
				break;
			case ItemCategory.DRILLS:
				TestFlightSDK.PassCheckpoint("Bought Drill");
				break;
			case ItemCategory.UPGRADE:
				TestFlightSDK.PassCheckpoint("Bought Upgrade");
				if(fieldName.Substring(0, 7) == "upgrade") {
					if(fieldName == "upgrade_equipslot") {
						ShopMenu shop = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
						shop.CheckUpgradeSlots(true);
					} else {
						int level = 0;
						Upgrade up = Inventory.UpgradeFromString(fieldName, ref level);
						if(up != Upgrade.NONE) {
							Player.ActivateUpgrade(up);
							Inventory.SetUpgradeLevel(up, level);
							if(UpgradeSelect.upgradeChanged != null) {
								UpgradeSelect.upgradeChanged();
							}
						}
					}
				}
				break;
			case ItemCategory.WAGONS:
				Achievements.UnlockAchievement(GDAchievement.BUY_WAGON);
				TestFlightSDK.PassCheckpoint("Bought Wagon");
				// The item being bought is not added yet, hence the +1. For example, 4 owned
				// wagons give 5 / 16 = 0.3125, reported as 31.25.
				int numWagons = Inventory.NumberOfItemsContaining("wagon") + 1;
				float completion = numWagons / 16.0f;
				Achievements.UnlockAchievement(GDAchievement.WAGON_COLLECTOR, completion*100.0f);
				if(field.uniqueName == "wagon_time") {
					Achievements.UnlockAchievement(GDAchievement.BIG_SPENDER);
				}
				break;
			case ItemCategory.UTILITY:
				TestFlightSDK.PassCheckpoint("Bought Utility");
				break;
		}
		
		// Real-money entries go to the store and never spend gold. goldThing is set even when a
		// request is already queued, so a repeated tap just returns.
		bool goldThing = false;
		
		switch(field.uniqueName) {
			case "gold_1":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_1);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "gold_2":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_2);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "gold_3":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_3);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "gold_4":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_4);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "gold_5":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_5);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "gold_6":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_6);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "gold_doubler":
				if(!purchaseInQueue) {
					Global.ActiveStore.RequestPurchase(StorePurchase.GOLD_DOUBLER);
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
			case "restore":
				if(!purchaseInQueue) {
					Global.ActiveStore.RestorePurchases();
					purchaseInQueue = true;
				}
				goldThing = true;
				break;
		}
		
		if(goldThing) {
			return;
		}
		
		if (GoldManager.Gold >= price) {
			switch(fieldName) {
				// Each 3-pack adds three single units of its base item instead of the pack name.
				case "resurrection_3pack":
					Inventory.AddItem("resurrection");
					Inventory.AddItem("resurrection");
					Inventory.AddItem("resurrection");
					break;
				case "magnet_3pack":
					Inventory.AddItem("magnet");
					Inventory.AddItem("magnet");
					Inventory.AddItem("magnet");
					break;
				case "headstart_3pack":
					Inventory.AddItem("headstart");
					Inventory.AddItem("headstart");
					Inventory.AddItem("headstart");
					break;
				case "super_headstart_3pack":
					Inventory.AddItem("super_headstart");
					Inventory.AddItem("super_headstart");
					Inventory.AddItem("super_headstart");
					break;
				default:
					Inventory.AddItem(fieldName);
					break;
			}
			
			Global.LogEvent("Beta Data", "Purchases", fieldName, GoldManager.Gold);
			
			// Gold is taken only after the item is added, and the new total is written to the
			// "gold" preference.
			GoldManager.Gold -= price;
			PlayerPrefs.SetInt("gold", GoldManager.Gold);
			field.UpdateInformation();
			SFX.Play(ref buySound);
			Feedback.ItemBought();
			
			// A bought drill or wagon is equipped at once, so its own equip control is turned off
			// and every other slot's is turned on.
			switch(categoryData.itemCategory) {
				case ItemCategory.DRILLS:
					Inventory.SetDrill(fieldName);	
					for(int i = 0; i < items.Length; i++) {
						if(items[i] == field) {
							items[i].DeactivateEquip();
						} else {
							items[i].ActivateEquip();
						}
					}
					break;
				case ItemCategory.WAGONS:
					Inventory.SetWagon(fieldName);
					for(int i = 0; i < items.Length; i++) {
						if(items[i] == field) {
							items[i].DeactivateEquip();
						} else {
							items[i].ActivateEquip();
						}
					}
					break;
			}
			
			if(listChanged != null) {
				listChanged();
			}
		}
	}
	
	/// <summary>
	/// Equip handler for a slot that is already owned. Only wagons, drills and upgrades change
	/// state, but sound, feedback and the list refresh run for any category.
	/// </summary>
	void Equipped(object sender) {
		ItemField field = sender as ItemField;
		
		switch(categoryData.itemCategory) {
			case ItemCategory.WAGONS:
				Inventory.SetWagon(field.uniqueName);
				for(int i = 0; i < items.Length; i++) {
					if(items[i] == field) {
						items[i].DeactivateEquip();
					} else {
						items[i].ActivateEquip();
					}
				}
				break;
			case ItemCategory.DRILLS:
				Inventory.SetDrill(field.uniqueName);
				for(int i = 0; i < items.Length; i++) {
					if(items[i] == field) {
						items[i].DeactivateEquip();
					} else {
						items[i].ActivateEquip();
					}
				}
				break;
			case ItemCategory.UPGRADE:
				if(field.uniqueName.Substring(0, 7) == "upgrade") {
					int level = 0;
					Upgrade up = Inventory.UpgradeFromString(field.uniqueName, ref level);
					if(up != Upgrade.NONE) {
						// ActivateUpgrade returning false leads to the two ReplaceUpgrade calls.
						// The stored level is only ever raised here, never lowered.
						if(!Player.ActivateUpgrade(up)) {
							Player.ReplaceUpgrade(Player.Upgrades[0], 1);
							Player.ReplaceUpgrade(up, 0);
							if(UpgradeSelect.upgradeChanged != null) {
								UpgradeSelect.upgradeChanged();
							}
							if(Inventory.GetUpgradeLevel(up) < level) {
								Inventory.SetUpgradeLevel(up, level);
							}
						}
					}
				}				
				break;
		}
		
		Feedback.ItemEquipped();
		SFX.Play(ref equipSound);
		
		if(listChanged != null) {
			listChanged();
		}
	}

	/// <summary>
	/// Stores the file name for LoadItemData to read, since the coroutine is started by name
	/// without arguments.
	/// </summary>
	public void Load(string fileName) {
		itemDataFile = fileName;
		StartCoroutine("LoadItemData");
	}
	
	
	IEnumerator LoadItemData() {
		// For example, "test" resolves to streamingAssets/ItemData/test.txt.
		string url = Path.Combine(Application.streamingAssetsPath, "ItemData/"+this.itemDataFile+".txt");
		
		byte[] bytes;
		
		if (url.Contains("://")) {
			var www = new WWW(url);
			yield return www;

			// In Unity/Android, Application.dataPath points to the APK file which has its own non file system structure.
			// Files are stored in the APK zip file and can't be accessed with normal File APIs.  You can use WWW to access
			// the file, even though it was not downloaded.
			
			bytes = www.bytes;
		} else {
			bytes = File.ReadAllBytes(url);
		}
		
		MemoryStream stream = new MemoryStream(bytes);
		
		try {
			BinaryFormatter bformatter = new BinaryFormatter();
			// The file holds a serialized array of ItemDataList, one per category.
			itemDataList = (ItemDataList[])bformatter.Deserialize(stream);
		} catch(SerializationException e) {
			Debug.LogError("Exception when loading ItemData: " + e.Message);
		} finally {
			stream.Close();
		}

		// Insertion-style sort by ascending price for wagons, drills and diggers. After a swap, j
		// -= 2 plus the loop increment steps back one, so the moved entry meets its new
		// predecessor. Prices 300,100,200 become 100,300,200, then 100,200,300. An entry never
		// swaps past a predecessor named upgrade_equipslot.
		for(int i = 0; i < itemDataList.Length; i++) {
			ItemDataList cdat = itemDataList[i];
			for(int j = 1; j < cdat.itemData.Length; j++) {
				// After a swap at j = 1, the increment leaves j at 0. This resets it so
				// itemData[j-1] stays in range.
				if(j < 1) {
					j = 1;
				}
				ItemData data = cdat.itemData[j];
				ItemData prev = cdat.itemData[j-1];
				switch(data.itemCategory) {
					case ItemCategory.WAGONS:
					case ItemCategory.DRILLS:
					case ItemCategory.DIGGERS:
						break;
					default:
						continue;
				}
				if(data.price < prev.price && prev.uniqueName != "upgrade_equipslot") {
					cdat.itemData[j] = prev;
					cdat.itemData[j-1] = data;
					j -= 2;
				}
			}
			itemDataList[i] = cdat;
		}
	}
	
	/// <summary>
	/// Makes categoryData a copy of the matching category. The cloned array lets the removals and
	/// swaps below leave itemDataList in load order. An unknown category leaves categoryData null
	/// and the slots untouched.
	/// </summary>
	public void SetCategory(ItemCategory cat) {
		categoryData = null;
		for(int i = 0; i < itemDataList.Length; i++) {
			if(itemDataList[i].itemCategory == cat) {
				categoryData = new ItemDataList();
				categoryData.itemCategory = itemDataList[i].itemCategory;
				categoryData.itemData = (ItemData[])itemDataList[i].itemData.Clone();
				categoryData.name = itemDataList[i].name;
				break;
			}
		}
		
		if(categoryData == null) {
			return;
		}
		
		if(categoryData.itemCategory == ItemCategory.UPGRADE) {
			// Get rid of bought upgrades
			var ownedNames = Inventory.GetInventory().Keys;
			for(int i = 0; i < categoryData.itemData.Length; i++) {
				// Both removals pass i--, so after the shift the same index is checked again.
				if(categoryData.itemData[i].uniqueName == "upgrade_equipslot" && Inventory.ItemCount("upgrade_equipslot") > 0) {
					RemoveItemFromData(ref categoryData.itemData, i--);
				} else {
					for(int j = 0; j < categoryData.itemData.Length; j++) {
						// An upgrade is hidden once any owned item names it as its requirement.
						// The equip slot is hidden once owned.
						if(ownedNames.Contains(categoryData.itemData[j].uniqueName) && categoryData.itemData[j].requirement == categoryData.itemData[i].uniqueName) {
							RemoveItemFromData(ref categoryData.itemData, i--);
							break;
						}
					}
				}
			}
		}
		
		// Same step-back sort. An owned entry moves ahead of an unowned predecessor, and the
		// selected drill or wagon keeps moving toward index 0. Substring(6) drops a six-character
		// prefix, so "wagon_time" gives "time".
		for(int i = 1; i < categoryData.itemData.Length; i++) {
			if(i < 1) {
				i = 1;
			}
			ItemData cur = categoryData.itemData[i];
			ItemData prev = categoryData.itemData[i-1];
			switch(cur.itemCategory) {
				case ItemCategory.WAGONS:
				case ItemCategory.DRILLS:
				case ItemCategory.DIGGERS:
				case ItemCategory.UPGRADE:
					if((Inventory.ItemCount(cur.uniqueName) > 0 && Inventory.ItemCount(prev.uniqueName) <= 0) || 
						(cur.itemCategory == ItemCategory.DRILLS && Player.StringToWagonType(cur.uniqueName.Substring(6)) == Player.Singleton.selectedDrill) ||
						(cur.itemCategory == ItemCategory.WAGONS && Player.StringToWagonType(cur.uniqueName.Substring(6)) == Player.Singleton.selectedWagon)) {
						categoryData.itemData[i] = prev;
						categoryData.itemData[i-1] = cur;
						i -= 2;
					}
					break;
			}
			
		}
		
		for(int i = 0; i < items.Length; i++) {
			items[i].ClearInformation();
		}
		
		// Item i-1 goes to slot (i + scrollOffset) % items.Length, leaving slot scrollOffset free.
		// With 5 slots, offset 0 and 4 items, slots 1..4 get items 0..3.
		for(int i = 1; i < items.Length && i <= categoryData.itemData.Length; i++) {
			int index = (i + scrollOffset) % items.Length;
			items[index].SetInformation(categoryData.itemData[i-1]);
		}
		
		// With more than 3 items, the slot at scrollOffset, just above the first item, shows the
		// last item so the list wraps. With 3 or fewer, the unfilled slots up to index 4 are
		// hidden. For example, with 2 items, slots at i = 3 and 4 are deactivated.
		if(categoryData.itemData.Length > 3) {
			items[scrollOffset].SetInformation(categoryData.itemData[categoryData.itemData.Length-1]);
		} else if(categoryData.itemData.Length <= 3) {
			for(int i = categoryData.itemData.Length+1; i < 5; i++) {
				int index = (i + scrollOffset) % items.Length;
				items[index].gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Shifts entries after index left, then copies into a one-shorter array. The copy reads
	/// categoryData.itemData, which is the array both callers pass by ref.
	/// </summary>
	void RemoveItemFromData(ref ItemData[] oldData, int index) {
		for(int i = index; i < oldData.Length-1; i++) {
			oldData[i] = oldData[i+1];
		}
		ItemData[] newData = new ItemData[oldData.Length - 1];
		for(int i = 0; i < newData.Length; i++) {
			newData[i] = categoryData.itemData[i];
		}
		oldData = newData;
	}
	
	/// <summary>
	/// Called when field wraps to the top. It takes the item of the slot before it, wrapping to the
	/// last slot, and shows the next category item, wrapping to the first. With 5 slots and field
	/// at 0, slot 4 is read, and if slot 4 shows item 2, field gets item 3. An unmatched name
	/// counts as item 0.
	/// </summary>
	public void ScrolledUp(ItemField field) {

		
		// get dis field's item index
		int index = 0;
		for(int i = 0; i < items.Length; i++) {
			if(field == items[i]) {
				index = i;
				break;
			}
		}
		
		index--;
		if(index < 0) {
			index = items.Length-1;
		}
		
		int catIndex = 0;
		for(int i = 0; i < categoryData.itemData.Length; i++) {
			if(categoryData.itemData[i].uniqueName == items[index].uniqueName) {
				catIndex = i;
				break;
			}
		}
		
		int newIndex = (catIndex + 1) % categoryData.itemData.Length;
		field.SetInformation(categoryData.itemData[newIndex]);
		
		scrollOffset++;
		scrollOffset = scrollOffset % items.Length;
	}
	
	/// <summary>
	/// Mirror of ScrolledUp. It reads the slot after field and shows the previous category item, so
	/// item 0 wraps to the last item, then moves scrollOffset back one with wraparound.
	/// </summary>
	public void ScrolledDown(ItemField field) {
		int index = 0;
		for(int i = 0; i < items.Length; i++) {
			if(field == items[i]) {
				index = i;
				break;
			}
		}
		
		index = (index+1) % items.Length;
		
		int catIndex = 0;
		for(int i = 0; i < categoryData.itemData.Length; i++) {
			if(categoryData.itemData[i].uniqueName == items[index].uniqueName) {
				catIndex = i;
				break;
			}
		}
		
		int newIndex = catIndex-1;
		if(newIndex < 0) {
			newIndex = categoryData.itemData.Length-1;
		}
		
		field.SetInformation(categoryData.itemData[newIndex]);
		scrollOffset--;
		if(scrollOffset < 0) {
			scrollOffset = items.Length-1;
		}
	}
}
