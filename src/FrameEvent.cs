using UnityEngine;

/// <summary>
/// Runs Execute when the sprite on this object or below it shows the chosen animation frame.
/// </summary>
public class FrameEvent : MonoBehaviour
{
	public int frame;

	private void Start()
	{
		GetComponentInChildren<PackedSprite>().SetAnimFrameDelegate(FrameReached);
	}

	private void FrameReached(SpriteBase sprite, int frame)
	{
		if (frame == this.frame)
			Execute();
	}

	protected virtual void Execute()
	{
	}
}
