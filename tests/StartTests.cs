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
}
