/*
 * Connects the game to the Propeller SDK. Launches pass the shared listener, and a completed match
 * stores the tournament id and starts a match on the scene's StartUI. An exit asks the SDK to
 * resync, and the results come back through the events subscribed in the static constructor.
 */
using UnityEngine;

/// <summary>
/// Opens the Propeller tournament SDK: a match starts a tournament run, challenge counts go to the Grantoo button.
/// </summary>
public class GDPropellerListener : IPropellerSDKListener {

	static GDPropellerListener listener = new GDPropellerListener();
	public static int TournamentID;
	
	/// <summary>
	/// Runs once, on first use of the type, so the handlers are attached a single time.
	/// </summary>
	static GDPropellerListener() {
		PropellerSDK.challengeCountChanged += ChallengeCountChanged;
		PropellerSDK.tournamentInfo += TournamentInfo;
	}
	
	public static void LaunchSDK() {
		PropellerSDK.Launch(listener);
	}
	
	public static void LaunchSDKWithResult(int score) {
		PropellerSDK.LaunchWithMatchResult(score, listener);
	}
	
	public void SdkCompletedWithMatch(int tournamentId, int matchId) {
		TournamentID = tournamentId;
		StartUI startUI = Object.FindObjectOfType(typeof(StartUI)) as StartUI;
		startUI.StartTournamentMatch();
	}
	
	public void SdkCompletedWithExit() {
		PropellerSDK.SyncChallengeCounts();
		PropellerSDK.SyncTournamentInfo();
	}
	
	static void ChallengeCountChanged(int count) {
		StartUI startUI = Object.FindObjectOfType(typeof(StartUI)) as StartUI;
		startUI.UpdateChallengeCount(count);
	}
	
	static void TournamentInfo(int tournamentId) {
		TournamentID = tournamentId;
	}
}
