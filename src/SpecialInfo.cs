using UnityEngine;

/// <summary>
/// Serialized settings for one special mode segment, edited in the inspector and read by unshown
/// code.
/// </summary>
[System.Serializable]
public class SpecialInfo{
	public string name;
	public SpecialMode mode;
	public float triggerDistance;
	public float length;
	public bool obstacles;
	public float obstacleChance;
}
