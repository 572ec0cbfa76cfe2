/*
 * Keeps one game-wide pause flag in static state. Pause sets it, may mute Music and raises
 * onPause; Resume clears it and raises onResume. Only PauseForSeconds creates the object whose
 * Update runs the timed resume.
 */
using UnityEngine;

/// <summary>
/// Game-wide pause raising onPause/onResume on change; PauseForSeconds resumes by itself after real seconds.
/// </summary>
public class PauseManager : MonoBehaviour
{
	public static CallBack onPause;
	public static CallBack onResume;

	private static PauseManager _singleton;
	private static bool paused;
	private static bool musicMuted;
	private static float resumeTimer;

	public static bool Paused
	{
		get { return paused; }
	}

	public static void Pause()
	{
		Pause(true, true);
	}

	/// <summary>
	/// notify raises onPause; muteMusic silences the music until Resume.
	/// </summary>
	public static void Pause(bool notify, bool muteMusic)
	{
		// Cleared even when nothing else changes, so any direct Pause or Resume call cancels a
		// pending timed resume.
		resumeTimer = 0;
		if (paused)
		{
			return;
		}
		paused = true;
		// Remembered so Resume unmutes only music that this pause muted.
		musicMuted = muteMusic;
		if (muteMusic)
		{
			Music.Muted = true;
		}
		if (notify && onPause != null)
		{
			onPause();
		}
	}

	public static void Resume()
	{
		resumeTimer = 0;
		if (!paused)
		{
			return;
		}
		paused = false;
		if (musicMuted)
		{
			Music.Muted = false;
		}
		if (onResume != null)
		{
			onResume();
		}
	}

	public static void PauseForSeconds(float seconds)
	{
		Pause(true, false);
		resumeTimer = seconds;
		if (_singleton == null)
		{
			_singleton = new GameObject("PauseManager", typeof(PauseManager)).GetComponent<PauseManager>();
		}
	}

	void Update()
	{
		if (resumeTimer > 0)
		{
			// Uses Time.deltaTime because GlobalTime.deltaTime is zero while paused and the timer
			// would never run out.
			resumeTimer -= Time.deltaTime;
			if (resumeTimer <= 0)
			{
				Resume();
			}
		}
	}
}
