using System.Collections.Generic;
using System.IO;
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
		Host.Type("wait 0.5");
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
		}
		finally
		{
			System.Console.SetError(stderr);
		}
		Assert.False(errors.ToString().Contains("Exception"), errors.ToString());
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
}
