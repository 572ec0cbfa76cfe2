using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owned item counts in PlayerPrefs ("item_" + name, names in "inventory"); upgrades are items "upgrade_" + animation + "_" + level.
/// </summary>
public class Inventory {

	static string[] Names() {
		return PlayerPrefs.GetString("inventory").Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
	}
	
	public static void AddItem(string item) {
		if(System.Array.IndexOf(Names(), item) < 0) {
			PlayerPrefs.SetString("inventory", PlayerPrefs.GetString("inventory") + item + ",");
		}
		PlayerPrefs.SetInt("item_" + item, ItemCount(item) + 1);
	}
	
	public static void RemoveItem(string item) {
		int count = ItemCount(item);
		if(count > 0) {
			PlayerPrefs.SetInt("item_" + item, count - 1);
			ObjectiveData.currentRun.itemsUsed += item + ",";
		}
	}
	
	public static int ItemCount(string item) {
		return PlayerPrefs.GetInt("item_" + item);
	}
	
	/// <summary>
	/// Owned items only: names whose count dropped to 0 are left out.
	/// </summary>
	public static Dictionary<string, int> GetInventory() {
		Dictionary<string, int> items = new Dictionary<string, int>();
		foreach(string name in Names()) {
			int count = ItemCount(name);
			if(count > 0) {
				items[name] = count;
			}
		}
		return items;
	}
	
	public static int NumberOfItemsContaining(string part) {
		int matches = 0;
		foreach(string name in GetInventory().Keys) {
			if(name.Contains(part)) {
				matches++;
			}
		}
		return matches;
	}
	
	public static void SetWagon(string uniqueName) {
		Player.Singleton.SetWagon(uniqueName);
	}
	
	public static void SetDrill(string uniqueName) {
		Player.Singleton.SetDrill(uniqueName);
	}
	
	public static int GetUpgradeLevel(Upgrade up) {
		return PlayerPrefs.GetInt("upgradeLevel_" + AnimationFromUpgrade(up));
	}
	
	public static void SetUpgradeLevel(Upgrade up, int level) {
		PlayerPrefs.SetInt("upgradeLevel_" + AnimationFromUpgrade(up), level);
	}
	
	/// <summary>
	/// Reads the upgrade and its level from an item name; NONE for other names ("upgrade_equipslot").
	/// </summary>
	public static Upgrade UpgradeFromString(string uniqueName, ref int level) {
		for(int i = 0; i < (int)Upgrade.AMOUNT; i++) {
			string prefix = "upgrade_" + AnimationFromUpgrade((Upgrade)i) + "_";
			if(uniqueName.StartsWith(prefix) && int.TryParse(uniqueName.Substring(prefix.Length), out level)) {
				return (Upgrade)i;
			}
		}
		return Upgrade.NONE;
	}
	
	public static Upgrade UpgradeFromAnimation(string animation) {
		for(int i = 0; i < (int)Upgrade.AMOUNT; i++) {
			if(AnimationFromUpgrade((Upgrade)i) == animation) {
				return (Upgrade)i;
			}
		}
		return Upgrade.NONE;
	}
	
	/// <summary>
	/// The icon animation of an upgrade is its lower-case name, e.g. "adamantite_drill".
	/// </summary>
	public static string AnimationFromUpgrade(Upgrade up) {
		return up.ToString().ToLower();
	}
}
