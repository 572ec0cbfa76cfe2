using UnityEngine;

/// <summary>
/// Serialized settings for one special mode segment; the Spawner loads them from StreamingAssets
/// and hands them out in turn.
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
