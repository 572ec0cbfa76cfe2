/*
 * Plays whole runs through Host and checks what the end of a run leaves behind. Each test boots
 * the game with seed 2, taps components by their screen position and moves time with "wait"
 * commands. The state it checks covers the end screen, goals and gold, the minigame, the saved
 * totals, the rate prompt, the games-services log and the tournament result. Tests that restart
 * call Application.Quit and then Boot with the same Host.Prefs folder, so that the same player's
 * saved data is read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class EndOfRunTests
{
	static ObjectiveScreen Screen()
	{
		return (ObjectiveScreen)Object.FindObjectOfType(typeof(ObjectiveScreen));
	}

	// Waits, a second at a time, until the test holds or two minutes pass.
	static void WaitFor(Func<bool> done)
	{
		// Makes at most 120 one-second waits and stops as soon as the condition holds. The final
		// assert turns a timeout into a failure.
		for (int i = 0; i < 120 && !done(); i++)
			Host.Type("wait 1");
		Assert.True(done());
	}

	static Objective Named(string name)
	{
		// Gives the first objective in the catalogue whose name matches exactly.
		return ObjectiveData.objectiveData.Find(o => o.name == name);
	}

	// A run that picks up a seconds cog, as the cog does on touch, ends in the minigame.
	static MiniGameUI RunToMinigame(int seconds)
	{
		Host.Boot(2);
		// The tap at (160, 100) on the start menu starts a run, and the wait lets it get going
		// before the seconds are added.
		Host.Type("tap 160 100", "wait 2");
		// Calls CollectSecond directly in place of touching a cog, so the test fixes how many
		// seconds the minigame receives.
		for (int i = 0; i < seconds; i++)
			Player.Singleton.CollectSecond();
		// Waits for the fade to finish as well, so that taps on the minigame screen are not lost
		// during the transition.
		WaitFor(() => HudManager.GetActiveUI() is MiniGameUI && !BlackScreen.Fading);
		return (MiniGameUI)HudManager.GetActiveUI();
	}

	// With this much gold, buys a utility item in the shop from the start menu and leaves the shop.
	static void BuyUtility(string item, int gold)
	{
		// Sets the gold directly, so the purchase depends only on the price.
		GoldManager.Gold = gold;
		Host.Tap(((StartUI)HudManager.GetActiveUI()).shop);
		// Gives the shop a second to open before its buttons are tapped.
		Host.Type("wait 1");
		Host.Tap(((ShopMenu)HudManager.GetActiveUI()).utilityButton);
		// ShopTests.ScrollTo brings the item's field into view, and tapping its button buys the
		// item.
		Host.Tap(ShopTests.ScrollTo(item).button);
		Host.Tap(((ShopMenu)HudManager.GetActiveUI()).exitButton);
	}

	[Fact]
	public void EndOfRunCountsDistanceAndGoldPaysACompletedGoalAndKeepsTheBest()
	{
		Host.Boot(2);
		// Fixes the three goals, so the result does not depend on which goals the fresh player
		// happened to draw.
		ObjectiveData.ActiveObjectives = new[] { Named("new_pilot"), Named("nosteer_750"), Named("gold_800") };
		Inventory.AddItem("redhead");
		StartUI start = (StartUI)HudManager.GetActiveUI();
		Host.Tap(start.face);
		Host.Tap(((CharacterSelect)Object.FindObjectOfType(typeof(CharacterSelect))).characters[1]);
		Host.Tap(((CharacterSelectUI)HudManager.GetActiveUI()).back);
		// Waits for the return to the start menu, then starts the run. No steering input follows,
		// which matters for the nosteer_750 goal.
		Host.Type("wait 3", "tap 160 100");
		// The end screen's quit button becomes active only once the screen is ready to take input.
		WaitFor(() => Screen().quit.gameObject.active);

		ObjectiveScreen screen = Screen();
		// The cast truncates the distance, and both the screen text and the stored best use this
		// whole number.
		int metres = (int)ObjectiveData.currentRun.distanceReached;
		Assert.True(metres > 0);
		Assert.Equal(metres + " m", screen.distance.text);
		Assert.Equal(metres, Cloud.GetInt("personalBest"));
		// The new pilot's goal paid 150 on top of the run's gold and gave way to a new goal; the others show what is left.
		Assert.NotEqual("new_pilot", ObjectiveData.ActiveObjectives[0].name);
		Assert.True(GoldManager.Gold >= 150);
		// The balance and the run's gold count must agree, so the goal's 150 is counted in
		// goldCollected too.
		Assert.Equal(GoldManager.Gold, ObjectiveData.currentRun.goldCollected);
		Assert.Equal("" + GoldManager.Gold, screen.goldCounter.text);
		// Runs of whitespace are collapsed because the text mesh may wrap the remaining amount of
		// the second goal across lines.
		Assert.Contains("to go)", Regex.Replace(screen.entries[1].textMesh.text, @"\s+", " "));

		Host.Tap(screen.quit);
		Host.Type("wait 2");
		// The quit returns to the very same StartUI object, not a new one.
		Assert.Same(start, HudManager.GetActiveUI());
		// The start menu writes "m" with no space, unlike the end screen.
		Assert.Equal(metres + "m", start.personalBest.text);
		Assert.Equal("" + GoldManager.Gold, start.currentGold.text);
	}

	[Fact]
	public void MagnetBoughtAndUsedInARunCompletesItsGoal()
	{
		Host.Boot(2);
		ObjectiveData.ActiveObjectives = new[] { Named("magnet"), Named("nosteer_750"), Named("gold_800") };
		BuyUtility("magnet", 500);
		Host.Type("wait 3", "tap 160 100");
		// Waits until the run shows the consumable button for the magnet that was bought.
		WaitFor(() => Object.FindObjectOfType(typeof(ConsumableButton)) != null);
		Host.Tap(((ConsumableButton)Object.FindObjectOfType(typeof(ConsumableButton))).icon);
		Assert.True(Player.Singleton.magnetActive);
		WaitFor(() => Screen().quit.gameObject.active);
		Assert.NotEqual("magnet", ObjectiveData.ActiveObjectives[0].name);
		Assert.True(GoldManager.Gold >= 150);
	}

	// The menus' texts keep their letters through the resets that end each run: a headstart bought, two runs, the shop.
	[Fact]
	public void TwoRunsThenTheShopOpensFromTheStartMenu()
	{
		Host.Boot(2);
		// Error output is captured across both runs and the shop, and "Exception" in it fails the
		// test even when the game keeps going.
		StringWriter errors = new StringWriter();
		TextWriter was = Console.Error;
		Console.SetError(errors);
		BuyUtility("headstart", 5000);
		Host.Type("wait 3", "tap 160 100");
		WaitFor(() => Screen().retry.gameObject.active);
		Host.Tap(Screen().retry);
		// Once the overlay is gone after retry, the second run is under way, and the next wait is
		// for that run's end screen.
		WaitFor(() => HudManager.GetActiveOverlay() == null);
		WaitFor(() => Screen().quit.gameObject.active);
		Host.Tap(Screen().quit);
		WaitFor(() => HudManager.GetActiveUI() is StartUI);
		Host.Tap(((StartUI)HudManager.GetActiveUI()).shop);
		Host.Type("wait 1");
		// The real error stream is back before the asserts run.
		Console.SetError(was);
		Assert.IsType<ShopMenu>(HudManager.GetActiveUI());
		Assert.DoesNotContain("Exception", errors.ToString());
	}

	[Fact]
	public void RatePromptComesOnTheEighthStartAndOnlyThen()
	{
		Host.Boot(2);
		// The boot above is the first start. Each pass checks the menu, then restarts: the pass
		// with i = 2 makes start 2 and the pass with i = 8 makes start 8, so the prompt is checked
		// right after the eighth start.
		for (int i = 2; i <= 8; i++)
		{
			Assert.IsType<StartUI>(HudManager.GetActiveUI());
			Application.Quit();
			Host.Boot(2, Host.Prefs);
		}
		RateScreen rate = Assert.IsType<RateScreen>(HudManager.GetActiveUI());
		// The prompt pauses the game, and choosing later lifts the pause.
		Assert.True(PauseManager.Paused);
		Host.Tap(rate.later);
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
		Assert.False(PauseManager.Paused);

		// The ninth start must go straight to the start menu.
		Application.Quit();
		Host.Boot(2, Host.Prefs);
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
	}

	[Fact]
	public void MinigameGivesTheCollectedSecondsAndTapsOnTheMoundWinGold()
	{
		RunToMinigame(2);
		int seconds = Player.Singleton.SecondsCollected, gold = GoldManager.Gold;
		// The run may pick up more seconds itself, so the check is only for at least the two that
		// were added.
		Assert.True(seconds >= 2);
		// The minigame's clock takes the collected seconds, and the player's count drops to 0 once
		// the minigame starts.
		Assert.Equal(seconds, Minigame.TimeLeft);
		WaitFor(() => Minigame.Started);
		Assert.Equal(0, Player.Singleton.SecondsCollected);

		// Three taps at the centre of the screen hit the mound. The gold they win is added to the
		// balance at once.
		Host.Type("tap 160 240", "tap 160 240", "tap 160 240");
		Assert.True(Minigame.GoldCollected >= 9);
		Assert.Equal(gold + Minigame.GoldCollected, GoldManager.Gold);
		WaitFor(() => Screen().quit.gameObject.active);
		Host.Tap(Screen().quit);
		Host.Type("wait 2");
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
		Assert.Equal(GState.STARTUP, GameState.gameState);
	}

	[Fact]
	public void CashingInBeforeTheMinigamePaysThirtyGoldASecond()
	{
		MiniGameUI ui = RunToMinigame(2);
		int seconds = Player.Singleton.SecondsCollected, gold = GoldManager.Gold;
		// Cashing in turns each collected second into 30 gold, so 2 seconds give 60.
		Host.Tap(ui.cacheInButton);
		Assert.Equal(gold + 30 * seconds, GoldManager.Gold);
		Assert.Equal(0, Player.Singleton.SecondsCollected);
		// After cashing in, the end-of-run screen is shown as an overlay.
		Assert.IsType<ObjectiveScreen>(HudManager.GetActiveOverlay());
	}

	[Fact]
	public void RunTotalsAndAnUnlockedAchievementAreKeptAcrossStarts()
	{
		Host.Boot(2);
		// This is enough gold for the wagon, and the buy button is tapped only on the wagon_saiyan
		// field while it is active.
		GoldManager.Gold = 50000;
		StringWriter console = new StringWriter();
		TextWriter was = Console.Out;
		Console.SetOut(console);
		Host.Tap(((StartUI)HudManager.GetActiveUI()).shop);
		Host.Type("wait 1");
		Host.Tap(((ShopMenu)HudManager.GetActiveUI()).wagonsButton);
		foreach (ItemField f in Object.FindObjectsOfType(typeof(ItemField)))
			if (f.uniqueName == "wagon_saiyan" && f.button.gameObject.active)
				Host.Tap(f.button);
		Console.SetOut(was);
		// While signed out, the achievement is kept in PlayerPrefs and the games-services stub
		// only logs that it was not sent.
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_BUY_WAGON"));
		Assert.Contains("PlayGameServices: not signed in, achievement BUY_WAGON not sent", console.ToString());

		Host.Tap(((ShopMenu)HudManager.GetActiveUI()).exitButton);
		Host.Type("wait 3", "tap 160 100");
		WaitFor(() => Screen().quit.gameObject.active);
		float first = ObjectiveData.currentRun.distanceReached;
		Host.Tap(Screen().quit);
		Application.Quit();

		Host.Boot(2, Host.Prefs);
		// Boot clears the totals, so this value can only come from the saved prefs, and it equals
		// the first run alone.
		Assert.Equal(first, ObjectiveData.runningTotals.distanceReached);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_BUY_WAGON"));
		// Boot has already waited on the start menu, so the run can start at once.
		Host.Type("tap 160 100");
		WaitFor(() => Screen().quit.gameObject.active);
		float second = ObjectiveData.currentRun.distanceReached;
		Host.Tap(Screen().quit);
		// The second run's distance is added to the total that was read back.
		Assert.Equal(first + second, ObjectiveData.runningTotals.distanceReached);
	}

	// Every first-tier goal but one was seen before the restart: that one comes next, then the second tier.
	[Fact]
	public void ObjectivesSeenBeforeARestartAreNotDrawnAgain()
	{
		Host.Boot(2);
		ObjectiveData.ActiveObjectives = new[] { Named("new_pilot"), Named("nosteer_750"), Named("gold_800") };
		List<string> phase1 = ObjectiveData.phase1.ConvertAll(o => o.name);
		// phase1_seen holds the names joined by ";". Every first-tier name except switch_lane_5 is
		// marked as seen.
		PlayerPrefs.SetString("phase1_seen", string.Join(";", phase1.FindAll(n => n != "switch_lane_5")));
		Application.Quit();

		Host.Boot(2, Host.Prefs);
		// The first draw after the restart must give the one unseen first-tier goal. The second
		// draw must come from outside the first tier.
		ObjectiveData.NewObjectiveForIndex(0);
		Assert.Equal("switch_lane_5", ObjectiveData.ActiveObjectives[0].name);
		ObjectiveData.NewObjectiveForIndex(0);
		Assert.DoesNotContain(ObjectiveData.ActiveObjectives[0].name, phase1);
	}

	[Fact]
	public void SignedInTheRunsDistanceIsSubmitted()
	{
		Host.Boot(2);
		StringWriter console = new StringWriter();
		TextWriter was = Console.Out;
		Console.SetOut(console);
		// The games-services button signs the player in, as the log asserted below shows.
		Host.Tap(((StartUI)HudManager.GetActiveUI()).gameCenterButton);
		Host.Type("tap 160 100");
		WaitFor(() => Screen().quit.gameObject.active);
		// The distance is cast to long to match the whole number the submission log prints.
		long distance = (long)ObjectiveData.currentRun.distanceReached;
		Host.Tap(Screen().quit);
		Console.SetOut(was);
		Assert.Contains("PlayGameServices: local player signed in", console.ToString());
		Assert.Contains("PlayGameServices: score " + distance + " submitted to LEADERBOARD_ID_PLACEHOLDER", console.ToString());
	}

	[Fact]
	public void TournamentButtonPlaysAMatchAndReportsItsDistanceBack()
	{
		Host.Boot(2);
		// Counts the results already reported, so the new one is read at index reported.
		int reported = PropellerSDK.results.Count;
		StartUI start = (StartUI)HudManager.GetActiveUI();
		Host.Tap(start.grantooButton);
		Assert.IsType<InGameUI>(HudManager.GetActiveUI());

		// The match ends without buttons and the start menu, back by itself, reports the distance.
		WaitFor(() => PropellerSDK.results.Count > reported);
		Assert.Same(start, HudManager.GetActiveUI());
		// For a fresh player the single match is also the personal best, so the two must be equal.
		Assert.Equal(Cloud.GetInt("personalBest"), PropellerSDK.results[reported]);
	}
}
