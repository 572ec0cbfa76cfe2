using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RunTests
{
	// Taps to start a run and plays until the digger has come down and set off.
	static Player Start()
	{
		Host.Type("tap 160 240");
		for (int i = 0; i < 900 && !Player.Started; i++)
			Engine.RunFrame(Program.Frame);
		Host.Type("wait 0.3");
		return Player.Singleton;
	}

	static ConsumableButton Offered(string item)
	{
		foreach (ConsumableButton b in Object.FindObjectsOfType(typeof(ConsumableButton)))
			if (b.icon.name == item)
				return b;
		return null;
	}

	[Fact]
	public void OwnedConsumablesAreOfferedAndTheTappedOneIsUsed()
	{
		Host.Boot();
		foreach (string item in new[] { "super_headstart", "headstart", "magnet" })
			Inventory.AddItem(item);
		Start();
		Assert.NotNull(Offered("headstart"));
		Assert.NotNull(Offered("magnet"));
		Host.Tap(Offered("super_headstart").icon);
		Assert.True(Ground.HeadstartActive);
		Assert.Equal(0, Inventory.ItemCount("super_headstart"));
		Assert.Equal(1, Inventory.ItemCount("headstart"));
		Assert.Null(Offered("headstart"));
		Host.Type("wait 6");
		Assert.False(Ground.HeadstartActive);
		Assert.True(ObjectiveData.currentRun.distanceReached >= 1500);
	}

	[Fact]
	public void MagnetTappedReachesFartherWithTheSmallPermanentMagnet()
	{
		Host.Boot();
		Inventory.AddItem("magnet");
		Inventory.AddItem("permanent_magnet_small");
		Start();
		Host.Tap(Offered("magnet").icon);
		Assert.True(Player.Singleton.magnetActive);
		Assert.Equal(45f, Player.Singleton.MagnetSize);
		Assert.Equal(0, Inventory.ItemCount("magnet"));
	}

	[Fact]
	public void HeldFingerSteersAndHitsCostWagonsUntilTheRunEnds()
	{
		Host.Boot();
		Player p = Start();
		Host.Type("hold 300 400", "wait 1");
		Assert.True(p.Position.x > 40f);
		Host.Type("release", "hold 20 400", "wait 1");
		Assert.True(p.Position.x < -40f);
		Host.Type("release");
		int lives = p.Lives, lost = 0;
		for (int i = 0; i < 9000 && !p.Dead; i++)
		{
			Engine.RunFrame(Program.Frame);
			Assert.True(p.Lives >= lives - 1);
			lost += lives - p.Lives;
			lives = p.Lives;
		}
		Assert.True(p.Dead);
		Assert.Equal(3, lost);
	}

	[Fact]
	public void EscapePodCarriesOnPastTheLastWagonBeforeTheRunEnds()
	{
		Host.Boot();
		Player.ActivateUpgrade(Upgrade.ESCAPE_POD);
		Inventory.SetUpgradeLevel(Upgrade.ESCAPE_POD, 1);
		Player p = Start();
		for (int i = 0; i < 9000 && p.Lives > 0; i++)
			Engine.RunFrame(Program.Frame);
		float distance = Ground.Distance;
		Host.Type("wait 5");
		Assert.True(Ground.Distance - distance >= 900f);
		Assert.True(p.Dead);
	}

	// Kept unhurt, the digger meets every special of SpecialInfo in turn, normal digging between them, and nothing throws.
	[Fact]
	public void SpecialModesFollowInTurnAfterASuperHeadstart()
	{
		StringWriter errors = new StringWriter();
		TextWriter stderr = System.Console.Error;
		System.Console.SetError(errors);
		try
		{
			Host.Boot();
			Inventory.AddItem("super_headstart");
			Start();
			Host.Tap(Offered("super_headstart").icon);
			Player p = Player.Singleton;
			List<GameMode> seen = new List<GameMode>();
			for (int i = 0; i < 30 * 200 && seen.Count < 6; i++)
			{
				if (i % 15 == 0)
					Player.Invulnirable(1f);
				Engine.RunFrame(Program.Frame);
				if (p.currentMode != GameMode.IDLE && p.currentMode != GameMode.PRE_RAILCARTS && (seen.Count == 0 ? p.currentMode != GameMode.NORMAL : seen[seen.Count - 1] != p.currentMode))
					seen.Add(p.currentMode);
			}
			Assert.Equal(new[] { GameMode.LAVAPATH, GameMode.NORMAL, GameMode.RAILCARTS, GameMode.NORMAL, GameMode.MOTHERWORM, GameMode.NORMAL }, seen);
			// Each red ground boundary passed counts one layer, not one a wagon: into and out of the lava, and of the rails' cave
			// when they lie in one.
			Assert.InRange(ObjectiveData.currentRun.layersPassed, 2, 4);
			// The mother worm found the digger in its way when it bit.
			Assert.True(ObjectiveData.currentRun.motherWormHits > 0);
		}
		finally
		{
			System.Console.SetError(stderr);
		}
		Assert.False(errors.ToString().Contains("Exception"), errors.ToString());
	}

	// A run quit while the mother worm's bite is on its way: the bite does not land on the worm put back at rest.
	[Fact]
	public void MotherWormBitePendingWhenTheRunIsQuitIsDropped()
	{
		Host.Boot();
		Inventory.AddItem("super_headstart");
		Start();
		Host.Tap(Offered("super_headstart").icon);
		MotherWorm worm = (MotherWorm)Object.FindObjectOfType(typeof(MotherWorm));
		System.Reflection.FieldInfo biting = typeof(MotherWorm).GetField("biting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		for (int i = 0; i < 30 * 220 && !(bool)biting.GetValue(worm); i++)
		{
			if (i % 15 == 0)
				Player.Invulnirable(1f);
			Engine.RunFrame(Program.Frame);
		}
		Assert.True((bool)biting.GetValue(worm));
		Host.Tap(((InGameUI)HudManager.GetActiveUI()).pauseButton);
		Host.Type("wait 1");
		Host.Tap(((ObjectiveScreen)HudManager.GetActiveOverlay()).quit);
		for (int i = 0; i < 90; i++)
		{
			Engine.RunFrame(Program.Frame);
			Assert.DoesNotContain(Object.FindObjectsOfType(typeof(ParticleEmitter)), e => e.name == "lavaParticle(Clone)");
		}
	}

	// On the rails a swipe sideways moves the digger one lane over.
	[Fact]
	public void SwipeOnTheRailsChangesLane()
	{
		Host.Boot();
		Inventory.AddItem("super_headstart");
		Player p = Start();
		Host.Tap(Offered("super_headstart").icon);
		for (int i = 0; i < 30 * 200 && p.currentMode != GameMode.RAILCARTS; i++)
		{
			if (i % 15 == 0)
				Player.Invulnirable(1f);
			Engine.RunFrame(Program.Frame);
		}
		Player.Invulnirable(3f);
		Host.Type("wait 1");
		// The lanes lie 50 apart, the middle one on the rails' base.
		float x = p.Position.x;
		int to = x <= Spawner.railBasePosition ? 1 : -1;
		Host.Type("hold 160 240", "hold " + (160 + 100 * to) + " 240", "release", "wait 1");
		Assert.Equal(GameMode.RAILCARTS, p.currentMode);
		Assert.Equal(x + 50f * to, p.Position.x, 1f);
	}

	// Held to the side, the unhurt digger lets the worms that come up the middle pass close by: near misses, while the goal
	// asks for them.
	[Fact]
	public void WormPassingCloseByIsANearMiss()
	{
		Host.Boot();
		ObjectiveData.ActiveObjectives = new[] { "miss_worms_8", "nosteer_750", "gold_800" }.Select(n => ObjectiveData.objectiveData.Find(o => o.name == n)).ToArray();
		Start();
		Host.Type("hold 224 240");
		for (int i = 0; i < 60 && ObjectiveData.currentRun.wormNearMiss == 0; i++)
		{
			Player.Invulnirable(1f);
			Host.Type("wait 1");
		}
		Assert.True(ObjectiveData.currentRun.wormNearMiss > 0);
	}

	[Fact]
	public void PauseButtonAndEscapeStopTheRunAndResumeGoesOn()
	{
		Host.Boot();
		Start();
		Host.Tap(((InGameUI)HudManager.GetActiveUI()).pauseButton);
		Host.Type("wait 2");
		ObjectiveScreen pause = (ObjectiveScreen)HudManager.GetActiveOverlay();
		float distance = Ground.Distance;
		Host.Type("wait 1");
		Assert.True(PauseManager.Paused);
		Assert.Equal(distance, Ground.Distance);
		Host.Tap(pause.resume);
		Host.Type("wait 2");
		Assert.False(PauseManager.Paused);
		Assert.Null(HudManager.GetActiveOverlay());
		Assert.True(Ground.Distance > distance);
		Host.Type("key Escape", "wait 2");
		Assert.True(PauseManager.Paused);
		Host.Type("key Escape", "wait 2");
		Assert.False(PauseManager.Paused);
	}

	// Once the lava fills the screen, the finger holds the path's middle, then beside it, in turns: frame by frame the digger
	// burns where it is off the path's strip and never on it.
	[Fact]
	public void LavaBurnsBesideThePathButNotOnIt()
	{
		Host.Boot();
		Inventory.AddItem("super_headstart");
		Player p = Start();
		Host.Tap(Offered("super_headstart").icon);
		Ground ground = (Ground)Object.FindObjectOfType(typeof(Ground));
		// Kept unhurt until the lava comes; the special's slow start, when nothing burns, and the last cover run out.
		Player.Invulnirable(0.5f);
		for (int i = 0; i < 30 * 60 && (ground.GetTopLayer().type != LayerType.LAVA || !ground.GetTopLayer().FullScreen || Ground.SpecialActive || p.IsInvulnirable); i++)
		{
			if (ground.GetTopLayer().type != LayerType.LAVA)
				Player.Invulnirable(Program.Frame);
			Engine.RunFrame(Program.Frame);
		}
		Transform path = ((PathMesh)Object.FindObjectOfType(typeof(PathMesh))).transform;
		Vector3[] v = path.GetComponent<MeshFilter>().sharedMesh.vertices;
		// The strip's rows lie 1 apart downward from the path's top: the middle and half width of the row at a height.
		System.Func<Vector3, float, Vector2> row = (at, y) => {
			int r = (int)System.Math.Round(at.y - y);
			return new Vector2(at.x + (v[2 * r].x + v[2 * r + 1].x) / 2, (v[2 * r + 1].x - v[2 * r].x) / 2);
		};
		int on = 0, off = 0;
		for (int f = 0; f < 150 && !p.Dead; f++)
		{
			Vector3 at = path.position;
			Vector2 r = row(at, p.Position.y);
			Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(f % 30 < 20 ? r.x : r.x > 0 ? r.x - r.y - 40 : r.x + r.y + 40, 0, 0)), true);
			float lava = ObjectiveData.currentRun.distanceThroughLava;
			bool safe = p.IsInvulnirable;
			Engine.RunFrame(Program.Frame);
			// The ray looked before the level moved on, with the digger where it is now.
			r = row(at, p.Position.y);
			float d = System.Math.Abs(p.Position.x - r.x) - r.y;
			bool burnt = ObjectiveData.currentRun.distanceThroughLava > lava;
			if (d < -2)
			{
				on++;
				Assert.False(burnt, "burnt on the path");
			}
			else if (d > 2 && !safe)
			{
				off++;
				Assert.True(burnt, "unburnt beside the path");
			}
		}
		Assert.True(on > 10 && off > 10, on + " on, " + off + " off");
	}

	// The lava path's strip is centred on each of its points at the point's height.
	[Fact]
	public void LavaPathRunsThroughItsPoints()
	{
		Host.Boot();
		PathMesh path = PathMesh.pathMeshes[0].GetComponent<PathMesh>();
		List<PathPoint> points = (List<PathPoint>)typeof(PathMesh).GetField("pathPoints", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(path);
		Vector3[] v = path.GetComponent<MeshFilter>().sharedMesh.vertices;
		for (int k = 1; k < 4; k++)
		{
			int r = (int)System.Math.Round(path.transform.position.y - points[k].y);
			Assert.Equal(points[k].x, path.transform.position.x + (v[2 * r].x + v[2 * r + 1].x) / 2, 2);
		}
	}

	// Nuggets out of turn: after two from the middle of those handed out come back, a pool reset takes back every nugget.
	[Fact]
	public void PoolResetTakesBackEveryNuggetAfterSomeCameBackOutOfTurn()
	{
		Host.Boot();
		Start();
		GameObject[] nuggets = new GameObject[4];
		for (int i = 0; i < 4; i++)
			nuggets[i] = Pickup.Create();
		nuggets[1].SendMessage("CallDeactivate");
		nuggets[2].SendMessage("CallDeactivate");
		GameObject last = Pickup.Create();
		PoolManager.ResetPools();
		Assert.False(nuggets[0].active || nuggets[3].active || last.active);
	}

	// Each cog of the pool shows on its first spawn, not only the pool's seed.
	[Fact]
	public void EverySpawnedSecondsCogShows()
	{
		Host.Boot();
		SecondsCog.Spawn();
		SecondsCog.Spawn();
		Host.Type("wait 0.1");
		Assert.Equal(2, Object.FindObjectsOfType(typeof(SecondsCog)).Length);
	}

	// A level left behind, as on a scene change, leaves no pool-reset handler on its headstart trail, sidebars or mother worm.
	[Fact]
	public void LevelLeftBehindLeavesNoPoolResetHandlerOnItsObjects()
	{
		Host.Boot();
		Engine.LoadLevel("graphics_select");
		Engine.RunFrame(Program.Frame);
		foreach (System.Delegate d in PoolManager.resetPools.GetInvocationList())
			Assert.False(d.Target is HeadstartTrail || d.Target is Sidebars || d.Target is MotherWorm, d.Target + " kept");
	}

	// With the worm repellor equipped at the start menu the railgun shoots the first worm coming up, also in a game that
	// loads the level again.
	[Fact]
	public void WormRepellorShootsAgainAfterTheLevelIsLoadedAgain()
	{
		for (int game = 0; game < 2; game++)
		{
			Host.Boot();
			Player.ActivateUpgrade(Upgrade.WORM_REPELLOR);
			Inventory.SetUpgradeLevel(Upgrade.WORM_REPELLOR, 1);
			Start();
			for (int i = 0; i < 30 * 60 && !Object.FindObjectsOfType(typeof(Worm)).Any(w => ((Worm)w).Dead); i++)
			{
				Player.Invulnirable(1f);
				Engine.RunFrame(Program.Frame);
			}
			Assert.Contains(Object.FindObjectsOfType(typeof(Railgun)), r => ((Railgun)r).enabled);
			Host.Type("wait 1");
		}
	}
}
