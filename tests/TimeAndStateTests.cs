/*
 * Drives the pause, invoke and timer managers in fixed 0.1 s frames from a fresh engine. The
 * constructor clears the pause handlers and resumes the game, so no earlier test leaves it paused.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TimeAndStateTests
{
	public TimeAndStateTests()
	{
		Engine.Reset();
		PauseManager.onPause = null;
		PauseManager.onResume = null;
		PauseManager.Resume();
	}

	static void Run(float seconds)
	{
		// Rounds to whole frames, so 0.2 gives 2 frames and 0.8 gives 8.
		for (int i = (int)System.Math.Round(seconds / 0.1f); i > 0; i--)
			Engine.RunFrame(0.1f);
	}

	[Fact]
	public void PauseStopsGlobalTimeAndInvokesUntilResume()
	{
		int calls = 0;
		InvokeManager.Invoke(() => calls++, 0.5f);
		Run(0.2f);
		Assert.Equal(0.1f, GlobalTime.deltaTime);
		PauseManager.Pause();
		Run(1f);
		Assert.Equal(0f, GlobalTime.deltaTime);
		Assert.Equal(0, calls);
		PauseManager.Resume();
		// The invoke was due at 0.5 s and 0.2 s had run before the pause, so 0.3 s remain. The
		// next 0.2 s is too short, and the 0.2 s after it fires the call.
		Run(0.2f);
		Assert.Equal(0, calls);
		Run(0.2f);
		Assert.Equal(1, calls);
		Run(1f);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void PauseForSecondsResumesByItself()
	{
		int paused = 0, resumed = 0;
		PauseManager.onPause += () => paused++;
		PauseManager.onResume += () => resumed++;
		PauseManager.PauseForSeconds(1f);
		// At 0.8 s of the 1 s pause the game is still paused, and by 1.2 s it has resumed once on
		// its own.
		Run(0.8f);
		Assert.True(PauseManager.Paused);
		Run(0.4f);
		Assert.False(PauseManager.Paused);
		Assert.Equal(1, paused);
		Assert.Equal(1, resumed);
	}

	[Fact]
	public void TimerCallsBackOnceWhenItRunsOut()
	{
		int calls = 0;
		Timer timer = TimerManager.Create(() => calls++, 0.5f, 0.5f, true, false);
		Run(0.4f);
		Assert.Equal(0, calls);
		Run(1f);
		Assert.Equal(1, calls);
		Assert.False(timer.Running);
	}

	[Fact]
	public void LoopingTimerStoppedInItsCallbackStaysStopped()
	{
		int calls = 0;
		Timer timer = null;
		// The callback stops the looping timer from inside, and no further calls may follow in the
		// remaining frames.
		timer = TimerManager.Create(() => { calls++; timer.Stop(); }, 0.2f, 0.2f, true, true);
		Run(1f);
		Assert.Equal(1, calls);
		Assert.False(timer.Running);
	}
}
