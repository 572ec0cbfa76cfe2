// Stand-in for the SpriteManager 2 sprite library: UVAnimation, a named run of frames (set up by the scene).
[System.Serializable]
public class UVAnimation
{
	public string name;
	public int frameCount = 1;
	public float framerate = 15f;

	public int GetFrameCount()
	{
		return frameCount;
	}

	// Seconds for one pass through the frames.
	public float GetLength()
	{
		return frameCount / framerate;
	}

	// Seconds until the animation ends.
	public float GetDuration()
	{
		return GetLength();
	}
}
