/*
 * Drives the shop through the booted game by tapping its buttons and dragging its list as a player
 * would. Each test starts from Shop with a set amount of gold and then checks gold, inventory and
 * equipment. Row only returns an item row whose position is inside the screen, so ScrollTo drags
 * the list up until that row appears. Reopen sends the shop through the start menu and back, so
 * anything laid out again on enable is redone.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests
{
	// The game with this much gold, in the shop.
	static ShopMenu Shop(int gold)
	{
		Host.Boot();
		GoldManager.Gold = gold;
		Host.Tap(((StartUI)HudManager.GetActiveUI()).shop);
		Host.Type("wait 1");
		return (ShopMenu)HudManager.GetActiveUI();
	}

	// The row of the item on the screen, or null.
	static ItemField Row(string item)
	{
		foreach (ItemField f in Object.FindObjectsOfType(typeof(ItemField)))
			if (f.uniqueName == item && new Rect(0f, 0f, Screen.width, Screen.height).Contains(HudManager.UICamera.WorldToScreenPoint(f.transform.position)))
				return f;
		return null;
	}

	static void Buy(string item)
	{
		Host.Tap(Row(item).button);
	}

	// Drags the list up from its lowest row on the screen until the item's row shows.
	internal static ItemField ScrollTo(string item)
	{
		// At most eight drags are made, and if the row never shows the result is null.
		for (int i = 0; i < 8 && Row(item) == null; i++)
		{
			float y = float.MaxValue;
			// The lowest visible row is found in screen space, where y grows upward, so the drag
			// starts on a row and pulls the list up by 80 pixels.
			foreach (ItemField f in Object.FindObjectsOfType(typeof(ItemField)))
				if (Row(f.uniqueName) == f)
					y = System.Math.Min(y, HudManager.UICamera.WorldToScreenPoint(f.transform.position).y);
			Host.Type("hold 48 " + (int)y, "hold 48 " + (int)(y + 40), "hold 48 " + (int)(y + 80), "release", "wait 1");
		}
		return Row(item);
	}

	// Leaves the shop for the start menu and opens it again.
	static void Reopen(ShopMenu shop)
	{
		Host.Tap(shop.exitButton);
		Host.Type("wait 1");
		Host.Tap(((StartUI)HudManager.GetActiveUI()).shop);
		Host.Type("wait 1");
	}

	static void Own(Upgrade upgrade)
	{
		// For example, AFTERBURNER gives the item "upgrade_afterburner_1", which matches the names
		// MakeData writes.
		Inventory.AddItem("upgrade_" + Inventory.AnimationFromUpgrade(upgrade) + "_1");
		Inventory.SetUpgradeLevel(upgrade, 1);
	}

	[Fact]
	public void ConsumablePackIsBoughtWithGoldAndKeptAcrossARestart()
	{
		ShopMenu shop = Shop(5000);
		Host.Tap(shop.utilityButton);
		Buy("headstart_3pack");
		// The 3-pack costs 2500, so 5000 - 2500 leaves 2500, and the pack adds three headstarts.
		Assert.Equal(2500, GoldManager.Gold);
		Assert.Equal(3, Inventory.ItemCount("headstart"));

		Application.Quit();
		// Booting again with the saved prefs must bring back both the item count and the gold.
		Host.Boot(1, Host.Prefs);
		Assert.Equal(3, Inventory.ItemCount("headstart"));
		Assert.Equal(2500, GoldManager.Gold);
	}

	[Fact]
	public void BuyingIsRefusedWhenGoldIsShort()
	{
		ShopMenu shop = Shop(2000);
		Host.Tap(shop.utilityButton);
		// At 2000 gold the 2500 pack's buy button is hidden, and the tap below must not charge or
		// grant anything.
		Assert.False(Row("headstart_3pack").button.gameObject.active);

		Host.Tap(Row("headstart_3pack").button);
		Assert.Equal(2000, GoldManager.Gold);
		Assert.Equal(0, Inventory.ItemCount("headstart"));
	}

	[Fact]
	public void BoughtWagonsAndDrillsAreEquippedAndOwnedOnesEquipAgain()
	{
		ShopMenu shop = Shop(10000);
		Host.Tap(shop.drillsButton);
		Buy("drill_saiyan");
		Assert.Equal(WagonType.SAIYAN, Player.Singleton.selectedDrill);

		Host.Tap(shop.backButton);
		Host.Tap(shop.wagonsButton);
		Buy("wagon_scrap");
		Assert.Equal(WagonType.SCRAPTANK, Player.Singleton.selectedWagon);
		// Prices follow the vehicle index: saiyan at 1 costs 2000 and scrap at 2 costs 5000, so
		// 10000 - 2000 - 5000 = 3000.
		Assert.Equal(3000, GoldManager.Gold);

		// The normal wagon sits at index 0 and costs 0, so equipping it leaves the gold at 3000.
		Buy("wagon_normal");
		Assert.Equal(WagonType.NORMAL, Player.Singleton.selectedWagon);
		Assert.Equal(3000, GoldManager.Gold);
	}

	[Fact]
	public void RowLeftOverFromTheLastCategoryCannotBeBought()
	{
		ShopMenu shop = Shop(100000);
		Host.Tap(shop.wagonsButton);
		Host.Tap(shop.backButton);
		Host.Tap(shop.diggersButton);
		int owned = Inventory.GetInventory().Count;

		// Diggers have three items, so field 4 can only be left over from the wagons list, and
		// tapping it must neither add an item nor take gold.
		Host.Tap(shop.itemFieldButtons[4].GetComponent<ItemField>().button);
		Assert.Equal(owned, Inventory.GetInventory().Count);
		Assert.Equal(100000, GoldManager.Gold);
	}

	[Fact]
	public void ListLeftScrolledStillReachesItsLastItemWhenTheShopOpensAgain()
	{
		ShopMenu shop = Shop(0);
		Host.Tap(shop.utilityButton);
		// A short drag up from the lowest row shown leaves the list partway down.
		Host.Type("hold 48 56", "hold 48 96", "release", "wait 1");
		Reopen(shop);
		Host.Tap(shop.utilityButton);
		Assert.NotNull(ScrollTo("permanent_magnet_medium"));
	}

	// The second upgrade slot as a scene may set it up: placed again each time it is shown.
	[Fact]
	public void UpgradeSlotPlacedAgainWhenShownKeepsItsPlaceAndShows()
	{
		ShopMenu shop = Shop(0);
		Inventory.AddItem("upgrade_equipslot");
		// This makes the slot's layout run again each time the shop is shown, so its position
		// after two reopens must match the first.
		shop.rightUpgrade.GetComponent<PositionRelative>().repositionOnEnable = true;
		Reopen(shop);
		float x = shop.rightUpgrade.transform.position.x;
		Reopen(shop);
		Assert.Equal(x, shop.rightUpgrade.transform.position.x);
		Assert.True(shop.rightUpgrade.renderer.enabled);
	}

	// The first upgrade slot aligned by its left edge on the middle of the screen.
	[Fact]
	public void UpgradeSlotAlignedRightHasItsLeftEdgeOnTheAnchor()
	{
		ShopMenu shop = Shop(0);
		PositionRelative slot = shop.leftUpgrade.GetComponent<PositionRelative>();
		slot.position = PositionRelative.Position.ALIGN_RIGHT;
		slot.alignX = slot.alignY = 0.5f;
		Reopen(shop);
		// The slot's centre minus half its width must land on the world x of the screen's middle,
		// to three decimals.
		Assert.Equal(HudManager.UICamera.ViewportToWorldPoint(Vector3.one * 0.5f).x, shop.leftUpgrade.transform.position.x - shop.leftUpgrade.width / 2, 3);
	}

	[Fact]
	public void GoldPackAndRestoreGoThroughTheStoreAndUnpaidLeaveGoldUnchanged()
	{
		ShopMenu shop = Shop(100);
		int unpaid = 0;
		// Both handlers count a failure; the test store is expected to fail the purchase and the
		// restore, so gold and items stay as they were.
		PurchaseFailed failed = e => unpaid++;
		RestoreFailed notRestored = e => unpaid++;
		Global.ActiveStore.purchaseFailed += failed;
		Global.ActiveStore.restoreFailed += notRestored;
		Host.Tap(shop.goldButton);
		Buy("gold_1");
		Host.Tap(ScrollTo("restore").button);
		Global.ActiveStore.purchaseFailed -= failed;
		Global.ActiveStore.restoreFailed -= notRestored;

		// One failure comes from gold_1 and one from restore.
		Assert.Equal(2, unpaid);
		Assert.Equal(100, GoldManager.Gold);
		Assert.Equal(0, Inventory.ItemCount("gold_1"));
	}

	[Fact]
	public void UpgradeChosenForTheSlotIsEquipped()
	{
		ShopMenu shop = Shop(0);
		Own(Upgrade.CARBON_HULL);
		Host.Tap(shop.leftUpgrade);
		UpgradeSelect select = Assert.IsType<UpgradeSelect>(HudManager.GetActiveOverlay());

		// The upgrade buttons are indexed by the enum's value.
		Host.Tap(select.upgradeButtons[(int)Upgrade.CARBON_HULL]);
		Assert.Equal(Upgrade.CARBON_HULL, Player.Upgrades[0]);
		Assert.Null(HudManager.GetActiveOverlay());
	}

	[Fact]
	public void SecondSlotTakesAnUpgradeOnlyWithTheEquipSlotItem()
	{
		ShopMenu shop = Shop(30000);
		Own(Upgrade.AFTERBURNER);
		Own(Upgrade.CARBON_HULL);
		Host.Tap(shop.upgradeButton);
		Buy("upgrade_afterburner_1");
		Buy("upgrade_carbon_hull_1");
		// With only one slot, the upgrade bought last takes slot 0 and the second slot stays NONE
		// and hidden.
		Assert.Equal(new[] { Upgrade.CARBON_HULL, Upgrade.NONE }, Player.Upgrades);
		Assert.False(shop.rightUpgrade.gameObject.active);

		Buy("upgrade_equipslot");
		Assert.True(shop.rightUpgrade.gameObject.active);
		Buy("upgrade_afterburner_1");
		Assert.Equal(new[] { Upgrade.CARBON_HULL, Upgrade.AFTERBURNER }, Player.Upgrades);
	}

	[Fact]
	public void UpgradeItemNamesGiveUpgradeAndLevel()
	{
		int level = 0;
		// The trailing number is returned through ref as the level, and an upgrade name with no
		// level gives NONE.
		Assert.Equal(Upgrade.ADAMANTITE_DRILL, Inventory.UpgradeFromString("upgrade_adamantite_drill_2", ref level));
		Assert.Equal(2, level);
		Assert.Equal(Upgrade.NONE, Inventory.UpgradeFromString("upgrade_equipslot", ref level));
	}
}
