using UnityEngine;

/// <summary>
/// On-device log; here the lines go to the console.
/// </summary>
public class DebugConsole
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
