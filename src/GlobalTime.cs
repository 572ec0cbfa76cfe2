using UnityEngine;

/// <summary>
/// Frame time of the game world: zero while the game is paused.
/// </summary>
public class GlobalTime
{
	public static float deltaTime
	{
		get { return PauseManager.Paused ? 0f : Time.deltaTime; }
	}
}
