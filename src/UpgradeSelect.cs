/*
 * Overlay for choosing an upgrade for a slot. SelectFor stores the slot index and opens it.
 * Buttons are enabled only for upgrades with a level above zero. A press equips the pressed
 * button's upgrade into that slot, then closes the overlay.
 */
using UnityEngine;

public class UpgradeSelect : UIScreen 
{
	public HudElement back;
	public HudElement[] upgradeButtons;
	public static CallBack upgradeChanged;
	
	private static int selectionIndex = 0;
	private static Color grayNoAlpha = new Color(0.25f, 0.25f, 0.25f, 1f);
	
	protected override void StartFunction()
	{
		base.StartFunction();
		for (int i = 0; i < upgradeButtons.Length; i++)
			upgradeButtons[i].mouseReleased += ButtonPressed;
	}
	
	private void Back(object sender)
	{
		Deactivate();
	}

	public static void SelectFor(int index)
	{
		// A second request while open is ignored, so the stored slot stays unchanged.
		if (HudManager.GetActiveOverlay() is UpgradeSelect)
			return;
		selectionIndex = index;
		HudManager.ActivateOverlay(typeof(UpgradeSelect));
	}	

	public override void Activate(bool overlay)
	{
		base.Activate(overlay);
		Invoke("UpdateButtons", 0.01f);
	}

	private void ButtonPressed(object sender)
	{
		for (int i = 0; i < upgradeButtons.Length; i++)
			if (sender == upgradeButtons[i])
			{
				// The button's array position is cast directly to Upgrade. An upgrade that is
				// already active is not replaced, but the overlay still closes.
				if (!Player.UpgradeActive((Upgrade)i, true))
				{
					ItemList.EquipSound();
					Player.ReplaceUpgrade((Upgrade)i, selectionIndex);
					upgradeChanged();
				}
				Deactivate();
			}
	}

	private void UpdateButtons()
	{
		for (int i = 0; i < upgradeButtons.Length; i++)
		{
			// The upgrade is read from the button's current animation name; NONE leaves the button
			// unchanged.
			Upgrade upgrade = Inventory.UpgradeFromAnimation(upgradeButtons[i].GetCurAnim().name);
			if (upgrade == Upgrade.NONE)
				continue;
			if (Inventory.GetUpgradeLevel(upgrade) > 0)
			{
				upgradeButtons[i].Clickable = true;
				upgradeButtons[i].SetColor(Color.white);
			}
			else
			{
				upgradeButtons[i].Clickable = false;
				upgradeButtons[i].SetColor(grayNoAlpha);
			}
		}
	}
	
	private void LateUpdate()
	{
		// Any release while this overlay is on top closes it.
		if (HudManager.GetActiveOverlay() == this && MouseInputManager.MouseReleased())
			Back(null);
	}
}
