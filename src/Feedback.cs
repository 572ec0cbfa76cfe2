using UnityEngine;

/// <summary>
/// Touch feedback in the shop: the device vibrates when an item is bought or equipped.
/// </summary>
public class Feedback {

	public static void ItemBought() {
		Handheld.Vibrate();
	}
	
	public static void ItemEquipped() {
		Handheld.Vibrate();
	}
}
