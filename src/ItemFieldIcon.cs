using UnityEngine;

/// <summary>
/// Picture of a shop item. Wagons, drills and diggers are drawn from the double-size icon atlas,
/// everything else from the normal one; the animation is named after the item.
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
