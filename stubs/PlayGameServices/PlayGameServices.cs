// Stand-in for the Google Play Game Services plug-in: no server here, so authenticate signs a local player in and answers the
// start menu as the plug-in does; while signed in it prints what is sent and keeps the achievements, signed out it takes nothing.
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices
{
	static bool signedIn;
	// The achievements the signed-in player unlocked, in order, for showAchievements.
	static readonly List<string> achievements = new List<string>();

	public static void authenticate()
	{
		signedIn = true;
		Debug.Log("PlayGameServices: local player signed in");
		// The plug-in answers with a message to the start menu's object, which resends the unlocked achievements.
		GameObject start = GameObject.Find("StartUI");
		if (start)
			start.SendMessage("PlayerAuthed", SendMessageOptions.DontRequireReceiver);
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	// Signs out and forgets what was sent, as a new start of the game does.
	public static void signOut()
	{
		signedIn = false;
		achievements.Clear();
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!signedIn)
			return;
		Debug.Log("PlayGameServices: score " + score + " submitted to " + leaderboardId);
	}

	public static void unlockAchievement(string achievementId)
	{
		if (!signedIn)
		{
			Debug.Log("PlayGameServices: not signed in, achievement " + achievementId + " not sent");
			return;
		}
		if (!achievements.Contains(achievementId))
			achievements.Add(achievementId);
		Debug.Log("PlayGameServices: achievement " + achievementId + " unlocked");
	}

	public static void showAchievements()
	{
		if (signedIn)
			Debug.Log("PlayGameServices: achievements unlocked: " + (achievements.Count > 0 ? string.Join(", ", achievements) : "none"));
	}
}
