// Stand-in for the Propeller tournament SDK: no service here, so it runs one local tournament in memory.
using System;
using System.Collections.Generic;

public static class PropellerSDK
{
	public const int LocalTournamentId = 1;
	public static event Action<int> challengeCountChanged;
	public static event Action<int> tournamentInfo;
	public static readonly List<int> results = new List<int>();
	private static int matches;

	// Opens a new match of the local tournament.
	public static void Launch(IPropellerSDKListener listener)
	{
		matches++;
		listener.SdkCompletedWithMatch(LocalTournamentId, matches);
	}

	// Records the score of the played match, then closes.
	public static void LaunchWithMatchResult(int score, IPropellerSDKListener listener)
	{
		results.Add(score);
		listener.SdkCompletedWithExit();
	}

	// Reports the matches opened and not yet given a result.
	public static void SyncChallengeCounts()
	{
		if (challengeCountChanged != null) challengeCountChanged(matches - results.Count);
	}

	public static void SyncTournamentInfo()
	{
		if (tournamentInfo != null) tournamentInfo(LocalTournamentId);
	}
}
