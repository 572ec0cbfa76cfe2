using UnityEngine;

/// <summary>
/// Shop item picture, animation named after the item; wagons, drills and diggers come from the double-size atlas.
/// </summary>
public class ItemFieldIcon : MonoBehaviour
{
	public PackedSprite icon;
	public PackedSprite doubleIcon;

	public void SetIcon(ItemCategory category, string uniqueName)
	{
		bool large = category == ItemCategory.WAGONS || category == ItemCategory.DRILLS || category == ItemCategory.DIGGERS;
		PackedSprite shown = large ? doubleIcon : icon;
		(large ? icon : doubleIcon).gameObject.active = false;
		shown.gameObject.active = true;
		shown.PlayAnim(uniqueName);
	}

	public void Hide()
	{
		icon.gameObject.active = false;
		doubleIcon.gameObject.active = false;
	}
}
