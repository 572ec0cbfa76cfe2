/*
 * Checks that the shipped data files load and make sense: the shop prices the items the game
 * names, the spawner reads its phases, specials and queues both directly and through WWW, and
 * every queue leaves a gap the digger fits through. Each test gets a reset engine and its own
 * temporary prefs folder through GAME_PREFS_DIR, and Dispose resets again, clears both variables
 * and deletes that folder. The xUnit "Engine" collection keeps these tests from running in
 * parallel with others in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The shipped StreamingAssets files, loaded by the game's own loaders.
[Collection("Engine")]
public class DataTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh folder name.
	/// </summary>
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
		// Only one test sets this variable, so it is cleared here to keep later tests reading
		// assets directly.
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", null);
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
		// Goes from 0 up to AMOUNT, with AMOUNT itself excluded, and checks the first level of
		// each upgrade.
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
		// Each read moves to the next special, and the fourth read is expected to give RAILCARTS
		// again.
		foreach (SpecialMode mode in new[] { SpecialMode.RAILCARTS, SpecialMode.LAVA, SpecialMode.MOTHERWORM, SpecialMode.RAILCARTS })
			Assert.Equal(mode, spawner.NextSpecialEventInfo.mode);

		QueueEditor editor = new GameObject("editor").AddComponent<QueueEditor>();
		for (int n = 1; n <= 4; n++)
		{
			editor.Load(n.ToString());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SpawnObstaclePrefab)));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(SpawnDummyPrefab)));
			// Leftover prefabs are destroyed, so the next load's checks only see what that queue
			// spawned.
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(SpawnablePrefab)))
				UnityEngine.Object.DestroyImmediate(((Component)o).gameObject);
		}
	}

	// Read through WWW, as from an archive, the loaders take frames: the spawner is ready only once every queue is in.
	[Fact]
	public void SpawnerReadThroughWwwIsReadyOnlyWithAllQueues()
	{
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", "file://" + Application.streamingAssetsPath);
		Spawner spawner = new GameObject("spawner").AddComponent<Spawner>();
		foreach (string loader in new[] { "LoadSpawnQueues", "LoadSpawnInfoCoroutine", "LoadSpecialInfoCoroutine" })
			spawner.StartCoroutine(loader);
		for (int i = 0; i < 10 && !Spawner.Ready; i++)
			Engine.RunFrame(0.02f);
		Assert.True(Spawner.Ready);
		Assert.Equal(4, ((List<SpawnQueue>)typeof(Spawner).GetField("spawnQueues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawner)).Count);
	}

	// Every queue the game loads, spawned as it spawns them, leaves the digger a way wider than itself within the
	// steering range beside each pillar and mountain.
	[Fact]
	public void EveryQueueLeavesTheDiggerAWayThrough()
	{
		Host.Boot(1, prefs);
		Spawner spawner = Spawner.Singleton;
		float digger = 2f * Player.Singleton.colliders[0].radius;
		List<SpawnQueue> queues = (List<SpawnQueue>)typeof(Spawner).GetField("spawnQueues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawner);
		Assert.Equal(4, queues.Count);
		foreach (SpawnQueue queue in queues)
		{
			// Hit boxes by centre and half size: a mountain's wall; a pillar's box as tilted, or as far as its corners turn.
			var boxes = new List<(float x, float y, float w, float h)>();
			foreach (Spawnable o in queue.objects)
			{
				Transform t = o.Spawn();
				if (t == null) continue;
				Vector3 half = t.GetComponent<SideMountain>() ? t.GetComponent<SideMountain>().wall.size / 2f : t.GetComponent<BoxCollider>().size / 2f;
				// These are the half extents of the tilted box along each axis. At 90° with half
				// (2, 1), it is 1 wide and 2 tall. r is the half diagonal, for example 5 for half
				// (3, 4), and it bounds a box at any angle.
				float a = t.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Abs(Mathf.Cos(a)), s = Mathf.Abs(Mathf.Sin(a)), r = (float)Math.Sqrt(half.x * half.x + half.y * half.y);
				if (t.GetComponent<Obstacle>() && t.GetComponent<Obstacle>().shouldRotate) boxes.Add((o.xPos, o.depth, r, r));
				else boxes.Add((o.xPos, o.depth, c * half.x + s * half.y, s * half.x + c * half.y));
			}
			// The widest free stretch of xMin..xMax among the boxes level with each box.
			foreach (var b in boxes)
			{
				float from = spawner.xMin, gap = 0f;
				// Only boxes that overlap b in height are used, b included. They are sorted by
				// left edge.
				foreach (var o in boxes.Where(o => Math.Abs(o.y - b.y) < o.h + b.h).OrderBy(o => o.x - o.w))
				{
					// Example: with xMin -10, xMax 10 and boxes at -4..0 and 2..6, the gaps are 6
					// and then 2, leaving from at 6.
					gap = Math.Max(gap, Math.Min(o.x - o.w, spawner.xMax) - from);
					from = Math.Max(from, o.x + o.w);
				}
				// The stretch from the last right edge to xMax counts too, 4 in that example, so
				// the widest gap is 6.
				Assert.True(Math.Max(gap, spawner.xMax - from) > digger, "queue " + queue.originalIndex + " at " + b.y);
			}
		}
	}
}
