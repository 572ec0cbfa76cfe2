/*
 * Drives the start menu through Host taps on a new player for each test. Restart quits and boots
 * again on the same prefs folder with seed 1, so choices that are saved, such as sound, music and
 * the chosen character, must still be in force afterwards.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MenuTests
{
	static StartUI Start()
	{
		return (StartUI)HudManager.GetActiveUI();
	}

	static void Restart()
	{
		Application.Quit();
		// Seed 1 matches the default that Host.Boot uses.
		Host.Boot(1, Host.Prefs);
	}

	[Fact]
	public void TapStartsARun()
	{
		Host.Boot();
		Host.Type("tap 160 100");
		InGameUI ui = Assert.IsType<InGameUI>(HudManager.GetActiveUI());
		// On a device the phone controls are the ones shown.
		Assert.True(ui.PhoneControls.active);
		Assert.False(ui.TabletControls.active);

		// Player.Started is checked only after 15 seconds of play.
		Host.Type("wait 15");
		Assert.True(Player.Started);
	}

	[Fact]
	public void TapWithAMenuOpenClosesItInsteadOfStarting()
	{
		Host.Boot();
		Host.Tap(Start().options.button);
		// The same tap that starts a run only closes the open options here, and the menu stays.
		Host.Type("tap 160 100");
		Assert.False(Start().options.Open);
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
	}

	[Fact]
	public void SoundAndMusicSwitchedOffStayOffAfterARestart()
	{
		Host.Boot();
		OptionsCollapsable options = (OptionsCollapsable)Start().options;
		Host.Tap(options.button);
		Host.Tap(options.soundButton);
		Host.Tap(options.musicButton);
		Assert.False(SFX.Enabled);
		Assert.False(Music.Enabled);

		Restart();
		Assert.False(SFX.Enabled);
		Assert.False(Music.Enabled);
	}

	[Fact]
	public void CreditsOpenAndBackReturnsToTheStartMenu()
	{
		Host.Boot();
		Host.Tap(Start().options.button);
		Host.Tap(((OptionsCollapsable)Start().options).creditsButton);
		CreditsUI credits = Assert.IsType<CreditsUI>(HudManager.GetActiveUI());

		Host.Tap(credits.back);
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
		Assert.Equal(GState.STARTUP, GameState.gameState);
	}

	[Fact]
	public void OnlyOwnedCharactersAreChosenAndTheChoiceIsKept()
	{
		Host.Boot();
		Inventory.AddItem("redhead");
		Host.Tap(Start().face);
		HudElement[] characters = ((CharacterSelect)Object.FindObjectOfType(typeof(CharacterSelect))).characters;
		// The rich character is not owned, so the tap leaves the default blonde selected.
		Host.Tap(characters[(int)Character.RICHDUDE]);
		Assert.Equal(Character.BLONDE, Player.Singleton.Character);

		Host.Tap(characters[(int)Character.REDHEAD]);
		Host.Tap(((CharacterSelectUI)HudManager.GetActiveUI()).back);
		// Gives the character screen time to hand back to the start menu before it is checked.
		Host.Type("wait 2");
		Assert.IsType<StartUI>(HudManager.GetActiveUI());

		Restart();
		Assert.Equal(Character.REDHEAD, Player.Singleton.Character);
	}
}
