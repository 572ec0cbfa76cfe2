// Writes the data files the game loads into StreamingAssets/. Run from the repo root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// The index of each name sets its prices below, so "normal" at 0 is free.
	/// </summary>
	static readonly string[] vehicles = { "normal", "saiyan", "scrap", "chariot", "clock", "rainbow", "death", "hoefijzer", "keg", "magma", "nemo", "sherrif", "time", "burger", "mech", "worm" };
	/// <summary>
	/// Resolved against the working directory.
	/// </summary>
	static string root = Path.GetFullPath("StreamingAssets");

	public static void Main()
	{
		// The output folder is exported for the game types used below.
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", root);
		List<ItemData> wagons = new List<ItemData>(), drills = new List<ItemData>(), upgrades = new List<ItemData>();
		for (int i = 0; i < vehicles.Length; i++)
		{
			// Wagons cost index × 2500 and drills index × 2000; for example, scrap at index 2
			// costs 5000 and 4000.
			wagons.Add(Item("wagon_" + vehicles[i], Title(vehicles[i]) + " wagon", "Carries your digger's load.", i * 2500));
			drills.Add(Item("drill_" + vehicles[i], Title(vehicles[i]) + " drill", "Bores the way down.", i * 2000));
		}
		upgrades.Add(Item("upgrade_equipslot", "Second slot", "Equip two upgrades at once.", 25000));
		// The number of levels for each upgrade enum value from 0 to 8; a 3 writes levels 1, 2 and
		// 3.
		int[] levels = { 3, 1, 1, 3, 3, 1, 1, 1, 3 };
		for (int u = 0; u < levels.Length; u++)
			for (int l = 1; l <= levels[u]; l++)
			{
				string name = "upgrade_" + Inventory.AnimationFromUpgrade((Upgrade)u) + "_";
				// Underscores in the upgrade's name become spaces in the title, and the price is
				// 5000 per level.
				ItemData d = Item(name + l, Title(Inventory.AnimationFromUpgrade((Upgrade)u).Replace('_', ' ')) + " " + l, "An upgrade for your digger.", 5000 * l);
				// Each level above 1 needs the level below, so "_3" requires "_2" and level 1
				// requires nothing.
				d.requirement = l > 1 ? name + (l - 1) : string.Empty;
				upgrades.Add(d);
			}
		// This ends up as ItemData/test.txt under the output folder, and the category order here
		// is the order written.
		Write("ItemData/test", new[] {
			Category("Wagons", ItemCategory.WAGONS, wagons.ToArray()),
			Category("Drills", ItemCategory.DRILLS, drills.ToArray()),
			Category("Gold", ItemCategory.GOLD,
				Item("gold_1", "20,000 gold", "A pile of gold.", 1),
				Item("gold_2", "50,000 gold", "A sack of gold.", 2),
				Item("gold_3", "100,000 gold", "A cart of gold.", 4),
				Item("gold_4", "250,000 gold", "A wagon of gold.", 8),
				Item("gold_5", "500,000 gold", "A vault of gold.", 15),
				Item("gold_6", "1,000,000 gold", "A mountain of gold.", 25),
				Item("gold_doubler", "Gold doubler", "Doubles all gold you collect.", 5),
				Item("restore", "restore", "Restore earlier purchases.", 0)),
			Category("Utility", ItemCategory.UTILITY,
				Item("headstart", "Headstart", "Blast through the start of a run.", 1000),
				Item("headstart_3pack", "Headstart 3-pack", "Three headstarts.", 2500),
				Item("super_headstart", "Super headstart", "Blast further at the start of a run.", 3000),
				Item("super_headstart_3pack", "Super headstart 3-pack", "Three super headstarts.", 7500),
				Item("magnet", "Magnet", "Pulls gold to you for a run.", 500),
				Item("magnet_3pack", "Magnet 3-pack", "Three magnets.", 1250),
				Item("resurrection", "Resurrection", "Dig on once after a crash.", 2000),
				Item("resurrection_3pack", "Resurrection 3-pack", "Three resurrections.", 5000),
				Item("permanent_magnet_small", "Small magnet upgrade", "Every magnet reaches further.", 15000),
				Item("permanent_magnet_medium", "Medium magnet upgrade", "Every magnet reaches further still.", 40000, "permanent_magnet_small")),
			Category("Diggers", ItemCategory.DIGGERS,
				Item("blonde", "Blonde", "The first digger.", 0),
				Item("redhead", "Bambi", "Takes one extra hit.", 20000),
				Item("richdude", "Caldwell", "A digger with money.", 50000)),
			Category("Upgrades", ItemCategory.UPGRADE, upgrades.ToArray()),
		});

		// Three phases by distance (in tenths of ground units, as Spawner compares them), each harder than the last.
		float[] bounds = { 0, 300, 1000, 100000 };
		SpawnInfo[] phases = new SpawnInfo[3];
		// Each phase is harder than the one before: gaps shrink from 120..200 to 60..120, spawns
		// grow from 3 to 7, pillar tilt widens to ±40, spinners appear from phase 2, and worm
		// clusters grow from 1 to 3 every 15 to 9.
		for (int p = 0; p < 3; p++)
			phases[p] = new SpawnInfo {
				name = "phase " + (p + 1), minDistance = bounds[p], maxDistance = bounds[p + 1], spawnRocks = p > 0,
				minInterdistance = 120 - 30 * p, maxInterdistance = 200 - 40 * p,
				obstacleSequence = new ObstacleSequence {
					name = "obstacles " + (p + 1), minSpawns = 3 + 2 * p, possibleLocations = new float[] { -40, 0, 40 },
					NormalObstacles = new[] { new NormalObstacle { name = "pillar", minWidth = 60, maxWidth = 100, minRotation = -20 * p, maxRotation = 20 * p } },
					RotatingObstacles = p == 0 ? new RotatingObstacle[0] : new[] { new RotatingObstacle { name = "spinner", rotationSpeed = 30 * p, minWidth = 60, maxWidth = 100 } },
				},
				wormInterval = new WormInterval { name = "worms " + (p + 1), wormClusters = new[] { new WormCluster { name = "cluster", numberOfWorms = 1 + p, timeInterval = 15 - 3 * p } } },
				goldClusterSequences = new[] { new GoldClusterSequence { name = "gold", possibleLocations = new float[] { -50, 0, 50 }, clusterShapes = new[] { "line", "pair" }, numberOfClusters = 2 } },
			};
		Write("SpawnInfo/" + Global.SpawnInfoFile, phases);
		// All three specials share a trigger distance of 750 and differ in length; only the rail
		// carts carry obstacles.
		Write("SpecialInfo/" + Global.SpecialInfoFile, new[] {
			new SpecialInfo { name = "Rail carts", mode = SpecialMode.RAILCARTS, triggerDistance = 750, length = 300, obstacles = true, obstacleChance = 30 },
			new SpecialInfo { name = "Lava path", mode = SpecialMode.LAVA, triggerDistance = 750, length = 500 },
			new SpecialInfo { name = "Mother worm", mode = SpecialMode.MOTHERWORM, triggerDistance = 750, length = 200 },
		});

		// The queues are laid out as in the queue editor scene (x -100..100, y 0..-1000) and saved by QueueEditor.Save.
		// Each leaves a way through for the digger (x -50..50, 20 wide): pillars and mountains stand to one side or leave
		// a lane, and where the way changes side there are 200 units to steer over.
		Directory.CreateDirectory(Path.Combine(root, "SpawnQueues"));
		// A single editor is reused for all four queues, and whatever is placed in the scene up to
		// each Save goes into that queue.
		QueueEditor editor = new GameObject("QueueEditor").AddComponent<QueueEditor>();
		// The pillars alternate sides every 200 units, so the open lane swaps between x ≥ 0 and x
		// ≤ 0.
		Pillar(-35, -100, 1, 2, 0, 0); Pillar(35, -300, 1, 2, 0, 0); Pillar(-35, -500, 1, 2, 0, 0); Pillar(35, -700, 1, 2, 0, 0);
		Place<SpawnDummyPrefab>(0, -850);
		Save(editor, 1);
		Pillar(-30, -100, 1, 1, 60, 0); Mountain(-50, -400, MountainType.LEFT); Mountain(50, -850, MountainType.RIGHT_BIG);
		Place<SpawnDummyPrefab>(-30, -950);
		Save(editor, 2);
		Pillar(-20, -100, 1, 2, 0, 30); Mountain(-50, -250, MountainType.LEFT_BIG); Pillar(20, -550, 1, 2, 0, 30); Mountain(50, -700, MountainType.RIGHT_BIG); Pillar(0, -950, 1, 1, 0, 0);
		Place<SpawnDummyPrefab>(-35, -850);
		Save(editor, 3);
		Mountain(-70, -200, MountainType.CENTER); Pillar(-40, -500, 1, 1, 0, 0); Pillar(40, -500, 1, 1, 0, 0); Mountain(-75, -750, MountainType.LEFT); Mountain(75, -750, MountainType.RIGHT);
		Place<SpawnDummyPrefab>(0, -950);
		Save(editor, 4);
	}

	/// <summary>
	/// The requirement defaults to empty, which is how most items mark that they need nothing.
	/// </summary>
	static ItemData Item(string uniqueName, string title, string description, int price, string requirement = "")
	{
		return new ItemData { uniqueName = uniqueName, title = title, description = description, price = price, requirement = requirement };
	}

	// ItemData.itemCategory is internal and no code sets it (the shop reads it from the file), so it is set through reflection.
	static ItemDataList Category(string name, ItemCategory category, params ItemData[] items)
	{
		foreach (ItemData d in items)
			typeof(ItemData).GetField("itemCategory", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d, category);
		return new ItemDataList { name = name, itemCategory = category, itemData = items };
	}

	/// <summary>
	/// Capitalises only the first letter, so "burger" becomes "Burger".
	/// </summary>
	static string Title(string s) { return char.ToUpper(s[0]) + s.Substring(1); }

	static void Write(string file, object data)
	{
		// For "ItemData/test" this creates ItemData, and ".txt" is appended to the file name only.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
		using (FileStream stream = File.Create(Path.Combine(root, file + ".txt")))
			new BinaryFormatter().Serialize(stream, data);
	}

	static T Place<T>(float x, float y) where T : SpawnablePrefab
	{
		// Each piece gets a new object named after its type, so every queue save finds all of them
		// by type.
		T t = new GameObject(typeof(T).Name).AddComponent<T>();
		t.transform.position = new Vector3(x, y, 0);
		return t;
	}

	// A fire pillar of minSize..maxSize sections; a speed makes it rotate, an angle tilts it (both either way).
	static void Pillar(float x, float y, int minSize, int maxSize, float speed, float angle)
	{
		SpawnObstaclePrefab o = Place<SpawnObstaclePrefab>(x, y);
		o.minSize = minSize;
		o.maxSize = maxSize;
		// A speed of zero turns off both rotation and its random reversal, and the same holds for
		// the angle below.
		o.shouldRotate = o.canInvertRotationSpeed = speed != 0;
		o.rotationSpeed = speed;
		o.startRotation = angle;
		o.canInvertStartRotation = angle != 0;
	}

	static void Mountain(float x, float y, MountainType type)
	{
		Place<SpawnMountainPrefab>(x, y).bergType = type;
	}

	static void Save(QueueEditor editor, int number)
	{
		// After saving, every placed piece is destroyed so the next queue starts from an empty
		// scene.
		editor.Save(number.ToString(), true);
		foreach (Object o in Object.FindObjectsOfType(typeof(SpawnablePrefab)))
			Object.DestroyImmediate(((Component)o).gameObject);
	}
}
