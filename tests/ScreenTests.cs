/*
 * Checks two screen behaviours against the engine host. The black screen's fade is driven frame by
 * frame and must call back once at full black. The Escape key on the start menu must first close
 * the open options menu and only then ask to quit.
 */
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
		// Two seconds at 30 frames a second is enough for the fade to go black, but it must then
		// hold there until Continue is called.
		for (int i = 0; i < 60; i++)
			Engine.RunFrame(1f / 30f);
		Assert.Equal(1, calls);
		Assert.Equal(1f, alphaAtCall);
		Assert.True(BlackScreen.Fading);

		// Once released, the fade clears within a further second and leaves the callback count at
		// one.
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
		Host.Boot();
		StartUI start = (StartUI)HudManager.GetActiveUI();
		Host.Tap(start.options.button);
		Assert.True(start.options.Open);

		Host.Type("key Escape");
		Assert.False(start.options.Open);
		Assert.False(Engine.QuitRequested);

		Host.Type("key Escape");
		Assert.True(Engine.QuitRequested);
	}
}
