/*
 * Boots the game once with the standard choice and once with the high-resolution choice. The first
 * must reach the start menu of level "1" without forced high resolution. The second must load the
 * _HD textures and start a run when the screen is tapped.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void SdChoiceLoadsTheGameToTheStartMenu()
	{
		Host.Boot();
		Assert.False(HighresGraphicReplace.FORCE_HIGHRES);
		Assert.Equal("1", Application.loadedLevelName);
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
	}

	[Fact]
	public void HdChoiceLoadsTheHighResolutionTexturesAndPlays()
	{
		Host.Boot(hd: true);
		TextureManager tm = (TextureManager)Object.FindObjectOfType(typeof(TextureManager));
		Assert.Equal("Textures/Android/LOGO_SPRITE_HD", tm.materials[(int)MaterialIndex.LOGO_SPRITE].mainTexture.name);
		Assert.Equal("Textures/Android/UI_MAINPAGE_HD", tm.materials[(int)MaterialIndex.UI_MAINPAGE].mainTexture.name);
		Host.Type("tap 160 100");
		Assert.IsType<InGameUI>(HudManager.GetActiveUI());
	}
}
