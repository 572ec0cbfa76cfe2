// Stand-in for the TestFlight beta-testing SDK: checkpoints are logged and kept in a list.
using System.Collections.Generic;
using UnityEngine;

public static class TestFlightSDK
{
	public static readonly List<string> checkpoints = new List<string>();

	public static void PassCheckpoint(string checkpoint)
	{
		checkpoints.Add(checkpoint);
		Debug.Log("TestFlight: checkpoint " + checkpoint);
	}

	public static void OpenFeedbackView()
	{
		Debug.Log("TestFlight: feedback view (not shown)");
	}
}
