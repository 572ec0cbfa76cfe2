using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EconomyTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "economy-" + Guid.NewGuid().ToString("N"));

	public EconomyTests()
	{
		Directory.CreateDirectory(Path.Combine(dir, "ItemData"));
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", dir);
		Engine.Reset();
		GoldManager.goldChanged = null;
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", null);
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", null);
		Directory.Delete(dir, true);
	}

	// The shop list with one field, on the category holding only the given item, as the list shows it.
	ItemField Shop(ItemCategory category, string item, int price)
	{
		ItemDataList list = new ItemDataList { name = category.ToString(), itemCategory = category };
		list.itemData = new[] { new ItemData { uniqueName = item, price = price } };
		using (FileStream file = File.Create(Path.Combine(dir, "ItemData", "test.txt")))
			new BinaryFormatter().Serialize(file, new[] { list });

		GameObject shop = new GameObject("shop");
		ItemList itemList = shop.AddComponent<ItemList>();
		GameObject go = new GameObject("field");
		go.transform.parent = shop.transform;
		ItemField field = go.AddComponent<ItemField>();
		GameObject parts = new GameObject("parts");
		parts.active = false;
		parts.transform.parent = go.transform;
		field.title = parts.AddComponent<TextSprite>();
		field.price = parts.AddComponent<TextSprite>();
		field.buttonText = parts.AddComponent<TextSprite>();
		field.description = parts.AddComponent<TextMesh>();
		parts.AddComponent<MeshRenderer>();
		field.button = parts.AddComponent<HudElement>();
		field.icon = parts.AddComponent<ItemFieldIcon>();
		field.icon.icon = new GameObject("icon").AddComponent<PackedSprite>();
		field.icon.doubleIcon = new GameObject("doubleIcon").AddComponent<PackedSprite>();
		Engine.RunFrame(0.02f);

		itemList.SetCategory(category);
		field.uniqueName = item;
		field.price.text = price.ToString();
		return field;
	}

	static void Press(ItemField field)
	{
		field.button.mouseReleased(field.button);
	}

	[Fact]
	public void BuyingIsRefusedWhenGoldIsShort()
	{
		GoldManager.Gold = 100;
		ItemField field = Shop(ItemCategory.UTILITY, "magnet_3pack", 500);

		Press(field);

		Assert.Equal(100, GoldManager.Gold);
		Assert.Equal(0, Inventory.ItemCount("magnet"));
	}

	[Fact]
	public void GoldPackAnsweredUnpaidLeavesGoldUnchanged()
	{
		GoldManager.Gold = 100;
		ItemField field = Shop(ItemCategory.GOLD, "gold_1", 1);

		Press(field);

		Assert.Equal(100, GoldManager.Gold);
	}

	[Fact]
	public void InventoryCountsAreKeptAcrossARestart()
	{
		Inventory.AddItem("magnet");
		Inventory.AddItem("magnet");
		Inventory.AddItem("headstart");
		Inventory.RemoveItem("headstart");
		Inventory.RemoveItem("headstart");
		Application.Quit();
		Engine.Reset();

		Assert.Equal(2, Inventory.ItemCount("magnet"));
		Assert.Equal(0, Inventory.ItemCount("headstart"));
		Assert.Equal(new[] { "magnet" }, Inventory.GetInventory().Keys);
	}

	[Fact]
	public void UpgradeItemNamesGiveUpgradeAndLevel()
	{
		int level = 0;

		Assert.Equal(Upgrade.ADAMANTITE_DRILL, Inventory.UpgradeFromString("upgrade_adamantite_drill_2", ref level));
		Assert.Equal(2, level);
		Assert.Equal(Upgrade.NONE, Inventory.UpgradeFromString("upgrade_equipslot", ref level));
	}
}
