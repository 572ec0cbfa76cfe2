using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SdChoiceLoadsTheGameToTheStartMenu()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid()));
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel("graphics_select");
		Engine.RunFrame(Program.Frame);
		Input.SetMouse(new Vector3(64f, 240f, 0f), true);
		Engine.RunFrame(Program.Frame);
		Input.SetMouse(new Vector3(64f, 240f, 0f), false);
		for (int i = 0; i < 600 && !(HudManager.GetActiveUI() is StartUI); i++)
			Engine.RunFrame(Program.Frame);
		Assert.False(HighresGraphicReplace.FORCE_HIGHRES);
		Assert.Equal("1", Application.loadedLevelName);
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
	}
}
