// Stand-in for the TestFlight beta-testing SDK: checkpoints are logged.
using UnityEngine;

public static class TestFlightSDK
{
	public static void PassCheckpoint(string checkpoint)
	{
		Debug.Log("TestFlight: checkpoint " + checkpoint);
	}

	public static void OpenFeedbackView()
	{
		Debug.Log("TestFlight: feedback view (not shown)");
	}
}
