// Stand-in for the Propeller tournament SDK: the listener that a launch reports back to.
public interface IPropellerSDKListener
{
	// The player is sent into a match of a tournament.
	void SdkCompletedWithMatch(int tournamentId, int matchId);

	// The SDK closed without a match to play.
	void SdkCompletedWithExit();
}
