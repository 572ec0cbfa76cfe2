using UnityEngine;

/// <summary>
/// A HUD sprite that pops up at a point, rises and is parked off-screen again.
/// </summary>
public class FloatingSprite : MonoBehaviour
{
	private const float FLOAT_TIME = 1f;
	public float riseDistance = 30f;

	private Vector3 start;
	private float timer = -1f;

	/// <summary>
	/// Shows the sprite at the point (keeping its own depth) and lets it rise for FLOAT_TIME.
	/// </summary>
	public void Animate(Vector3 position)
	{
		position.z = transform.position.z;
		start = position;
		transform.position = position;
		timer = 0f;
	}

	private void Awake()
	{
		AwakeFunction();
	}

	protected virtual void AwakeFunction()
	{
	}

	private void Update()
	{
		if (timer < 0f)
			return;
		timer += Time.deltaTime;
		if (timer < FLOAT_TIME)
			transform.position = start + Vector3.up * riseDistance * timer / FLOAT_TIME;
		else
		{
			// Parked at x = -500, as SecondCollectedSprite does at start.
			timer = -1f;
			Vector3 p = transform.position;
			p.x = -500f;
			transform.position = p;
		}
	}
}
