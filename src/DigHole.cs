using UnityEngine;

/// <summary>
/// Tunnel piece left behind the drill; goes back to the pool once scrolled above the screen.
/// </summary>
public class DigHole : Poolable
{
	private void Update()
	{
		if (transform.position.y > 300f)
			Deactivate();
	}
}
