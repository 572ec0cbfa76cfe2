using UnityEngine;

public class Utils
{
	/// <summary>
	/// Sets only the local x of t; pos is the caller's scratch vector and holds the new position.
	/// </summary>
	public static void SetXPosition(ref Vector3 pos, Transform t, float x)
	{
		pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}
}
