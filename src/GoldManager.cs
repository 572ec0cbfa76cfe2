using UnityEngine;

/// <summary>
/// The player's gold (PlayerPrefs "gold"); the bought gold doubler (Cloud "golddoubler") doubles pickup gold.
/// </summary>
public class GoldManager {

	public static CallBack goldChanged;
	public static bool goldDoubler = Cloud.GetInt("golddoubler") == 1;
	
	public static int Gold {
		get {
			return PlayerPrefs.GetInt("gold");
		}
		set {
			PlayerPrefs.SetInt("gold", value);
			if(goldChanged != null) {
				goldChanged();
			}
		}
	}
	
	public static int GoldMultiplier {
		get {
			return goldDoubler ? 2 : 1;
		}
	}
}
