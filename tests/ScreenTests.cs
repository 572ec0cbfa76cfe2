using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScreenTests
{
	[Fact]
	public void FadeCallsBackOnceWhenBlackAndWaitsForContinue()
	{
		Engine.Reset();
		GameObject go = new GameObject("BlackScreen");
		go.AddComponent<MeshRenderer>();
		Sprite sprite = go.AddComponent<Sprite>();
		go.AddComponent<BlackScreen>();
		int calls = 0;
		float alphaAtCall = 0f;
		BlackScreen.Fade(() => { calls++; alphaAtCall = sprite.color.a; });
		for (int i = 0; i < 60; i++)
			Engine.RunFrame(1f / 30f);
		Assert.Equal(1, calls);
		Assert.Equal(1f, alphaAtCall);
		Assert.True(BlackScreen.Fading);

		BlackScreen.Continue();
		for (int i = 0; i < 30; i++)
			Engine.RunFrame(1f / 30f);
		Assert.False(BlackScreen.Fading);
		Assert.Equal(0f, sprite.color.a);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void EscapeClosesOpenMenusBeforeQuitting()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "screen-tests-" + Guid.NewGuid()));
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel("graphics_select");
		Engine.RunFrame(Program.Frame);
		Tap(new Vector3(64f, 240f, 0f));
		// Compared with Unity's ==, so a destroyed screen left active by an earlier test does not count.
		StartUI start = null;
		for (int i = 0; i < 600 && start == null; i++)
		{
			Engine.RunFrame(Program.Frame);
			start = HudManager.GetActiveUI() as StartUI;
		}
		Program.Run(1f);

		Tap(HudManager.UICamera.WorldToScreenPoint(start.options.button.transform.position));
		Assert.True(start.options.Open);

		Input.PressKey(KeyCode.Escape);
		Program.Run(Program.Frame * 2);
		Assert.False(start.options.Open);
		Assert.False(Engine.QuitRequested);

		Input.PressKey(KeyCode.Escape);
		Program.Run(Program.Frame * 2);
		Assert.True(Engine.QuitRequested);
		// Leaves HudManager and GoldManager, which outlive Engine.Reset, without this screen.
		start.Deactivate();
	}

	static void Tap(Vector3 screen)
	{
		Input.SetMouse(screen, true);
		Program.Run(Program.Frame * 2);
		Input.SetMouse(screen, false);
		Program.Run(Program.Frame * 6);
	}
}
