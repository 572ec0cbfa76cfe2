using System;
using System.IO;
using UnityEngine;
using Xunit;

// The shipped StreamingAssets files, loaded by the game's own loaders.
[Collection("Engine")]
public class DataTests : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));

	public DataTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", prefs);
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", null);
		if (Directory.Exists(prefs)) Directory.Delete(prefs, true);
	}

	[Fact]
	public void ShopPricesEveryItemTheGameNames()
	{
		new GameObject("shop").AddComponent<ItemList>();
		Engine.RunFrame(0.02f);
		int price = -1;
		foreach (string item in new[] { "wagon_normal", "wagon_time", "drill_normal", "redhead", "richdude", "upgrade_equipslot",
			"headstart", "super_headstart", "magnet", "resurrection", "headstart_3pack", "super_headstart_3pack", "magnet_3pack", "resurrection_3pack",
			"permanent_magnet_small", "permanent_magnet_medium", "gold_1", "gold_2", "gold_3", "gold_4", "gold_5", "gold_6", "gold_doubler", "restore" })
			Assert.True(ItemList.PriceForItem(item, ref price) == 0, item);
		for (Upgrade up = 0; up < Upgrade.AMOUNT; up++)
			Assert.Equal(0, ItemList.PriceForItem("upgrade_" + Inventory.AnimationFromUpgrade(up) + "_1", ref price));
		Assert.Equal(1, ItemList.PriceForItem("wagon_unknown", ref price));
	}

	[Fact]
	public void SpawnerLoadsPhasesSpecialsAndQueues()
	{
		Spawner spawner = new GameObject("spawner").AddComponent<Spawner>();
		spawner.StartCoroutine("LoadSpawnQueues");
		spawner.StartCoroutine("LoadSpawnInfoCoroutine");
		spawner.StartCoroutine("LoadSpecialInfoCoroutine");
		Engine.RunFrame(0.02f);
		Assert.True(Spawner.Ready);
		foreach (SpecialMode mode in new[] { SpecialMode.RAILCARTS, SpecialMode.LAVA, SpecialMode.MOTHERWORM, SpecialMode.RAILCARTS })
			Assert.Equal(mode, spawner.NextSpecialEventInfo.mode);

		QueueEditor editor = new GameObject("editor").AddComponent<QueueEditor>();
		for (int n = 1; n <= 4; n++)
		{
			editor.Load(n.ToString());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SpawnObstaclePrefab)));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SpawnDummyPrefab)));
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(SpawnablePrefab)))
				UnityEngine.Object.DestroyImmediate(((Component)o).gameObject);
		}
	}
}
