using UnityEngine;

/// <summary>
/// Main camera mover: plays the camera animation named after a game state and shakes the view.
/// </summary>
public class CameraAnimation : MonoBehaviour
{
	private const float SHAKE_AMOUNT = 2.5f;

	public static CameraAnimation Singleton;

	private float shakeTime;
	private Vector3 offset = Vector3.zero;

	/// <summary>
	/// Plays the camera clip of that name, for example "PLAY" when a run starts.
	/// </summary>
	public static void SetState(string state)
	{
		Singleton.animation.Play(state);
	}

	/// <summary>
	/// Shakes every frame for the given seconds; a longer running shake is not cut short.
	/// </summary>
	public static void ShakeFor(float seconds)
	{
		Singleton.shakeTime = Mathf.Max(Singleton.shakeTime, seconds);
	}

	/// <summary>
	/// One jolt: moves the view to a new random offset of up to amount on x and y.
	/// </summary>
	public void Shake(float amount)
	{
		transform.position -= offset;
		offset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
		transform.position += offset;
	}

	/// <summary>
	/// Ends any shake and puts the view back where it was.
	/// </summary>
	public void StopShaking()
	{
		shakeTime = 0f;
		transform.position -= offset;
		offset = Vector3.zero;
	}

	private void Awake()
	{
		Singleton = this;
	}

	private void LateUpdate()
	{
		if (shakeTime > 0f)
		{
			shakeTime -= Time.deltaTime;
			if (shakeTime > 0f)
				Shake(SHAKE_AMOUNT);
			else
				StopShaking();
		}
	}
}
