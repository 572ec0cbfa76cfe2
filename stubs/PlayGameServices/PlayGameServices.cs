// Stand-in for the Google Play Game Services plug-in: no service here, so it stays signed out unless a test signs in.
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices
{
	private static bool signedIn;
	public static readonly List<string> unlockedAchievements = new List<string>();
	public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

	public static void SignInForTest(bool signIn)
	{
		signedIn = signIn;
	}

	public static void authenticate()
	{
		Debug.Log("PlayGameServices: no service, not signed in");
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void submitScore(string leaderboardId, long score)
	{
		long best;
		if (signedIn && (!scores.TryGetValue(leaderboardId, out best) || score > best))
		{
			scores[leaderboardId] = score;
		}
	}

	public static void unlockAchievement(string achievementId)
	{
		if (signedIn && !unlockedAchievements.Contains(achievementId))
		{
			unlockedAchievements.Add(achievementId);
		}
	}

	public static void showAchievements()
	{
		if (signedIn)
		{
			Debug.Log("PlayGameServices: achievements " + string.Join(", ", unlockedAchievements));
		}
	}
}
