/*
 * Tests the spawn-queue editor. The first test saves, loads and clears queues in a temporary
 * streaming-assets folder. The second checks that an editor added at boot passes its sequence
 * settings to Spawner. xUnit builds a new instance for each test, so dir is new each time, and
 * Dispose runs after each test. Dispose puts back the environment variable and resets the Spawner
 * and Preloader statics that the editor sets, then deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class QueueEditorTests : IDisposable
{
	/// <summary>
	/// Read when the instance is built, which is before the test changes the variable, so Dispose
	/// can restore it.
	/// </summary>
	readonly string assets = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
	readonly string dir = Path.Combine(Path.GetTempPath(), "queues-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", assets);
		Spawner.fixedSequence = -1;
		Spawner.sequencePrefix = string.Empty;
		Preloader.fromQueue = false;
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static T One<T>() where T : SpawnablePrefab
	{
		return (T)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(T)));
	}

	[Fact]
	public void SaveLoadAndClearKeepTheQueue()
	{
		// The SpawnQueues folder is created before any save is written into it.
		Directory.CreateDirectory(Path.Combine(dir, "SpawnQueues"));
		Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", dir);
		Engine.Reset();
		QueueEditor editor = new GameObject("editor").AddComponent<QueueEditor>();
		SpawnObstaclePrefab rock = new GameObject("rock").AddComponent<SpawnObstaclePrefab>();
		rock.minSize = 1;
		rock.maxSize = 3;
		rock.shouldRotate = true;
		rock.rotationSpeed = 45f;
		rock.transform.position = new Vector3(40f, -500f, 0f);
		SpawnMountainPrefab hill = new GameObject("hill").AddComponent<SpawnMountainPrefab>();
		hill.bergType = MountainType.RIGHT_BIG;
		hill.flipHorizontal = true;
		hill.transform.position = new Vector3(-80f, -900f, 0f);
		editor.difficultyPhase = "2,3";

		// The second save under "7" with false does not replace the first file: loading "7" below
		// gives minSize 1. The newer state with minSize 2 is the one that reaches "autosave".
		editor.Save("7", false);
		rock.minSize = 2;
		editor.Save("7", false);
		// Clear(false) leaves both objects in the scene. Clear(true) destroys them and sets
		// difficultyPhase back to "1,2,3".
		editor.Clear(false);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(SpawnablePrefab)).Length);
		editor.Clear(true);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(SpawnablePrefab)));
		Assert.Equal("1,2,3", editor.difficultyPhase);

		editor.Load("autosave");
		Assert.Equal(2, One<SpawnObstaclePrefab>().minSize);
		editor.Clear(true);
		editor.Load("7");
		rock = One<SpawnObstaclePrefab>();
		hill = One<SpawnMountainPrefab>();
		Assert.Equal(new[] { 1f, 3f, 45f }, new[] { rock.minSize, rock.maxSize, rock.rotationSpeed });
		// canInvertRotationSpeed was never set and must load as false.
		Assert.True(rock.shouldRotate && !rock.canInvertRotationSpeed);
		// Vector3 equality is approximate, so positions read back from the file need only match to
		// within about 1e-5.
		Assert.Equal(new Vector3(40f, -500f, 0f), rock.transform.position);
		Assert.True(hill.flipHorizontal);
		Assert.Equal(MountainType.RIGHT_BIG, hill.bergType);
		Assert.Equal(new Vector3(-80f, -900f, 0f), hill.transform.position);
		Assert.Equal("2,3", editor.difficultyPhase);
	}

	[Fact]
	public void StartingTheEditorPlaysItsQueuesThroughTheGame()
	{
		Host.Boot();
		QueueEditor editor = new GameObject("editor").AddComponent<QueueEditor>();
		editor.fixedSequence = 2;
		editor.prefix = "test_";

		// Once the editor starts, the graphics_select level is loaded.
		Host.Type("wait 0.2");
		Assert.Equal("graphics_select", Application.loadedLevelName);
		// The tap picks SD, and the wait lets the start menu appear after the editor has set
		// Spawner's sequence and prefix.
		Host.Type("tap 64 240", "wait 6");
		Assert.IsType<StartUI>(HudManager.GetActiveUI());
		Assert.Equal(2, Spawner.fixedSequence);
		Assert.Equal("test_", Spawner.sequencePrefix);
	}
}
