// Stand-in for the Google Play Game Services plug-in: no service here, so it stays signed out and takes nothing.
using UnityEngine;

public static class PlayGameServices
{
	public static void authenticate()
	{
		Debug.Log("PlayGameServices: no service, not signed in");
	}

	public static bool isSignedIn()
	{
		return false;
	}

	public static void submitScore(string leaderboardId, long score)
	{
	}

	public static void unlockAchievement(string achievementId)
	{
		Debug.Log("PlayGameServices: not signed in, achievement " + achievementId + " not sent");
	}

	public static void showAchievements()
	{
	}
}
