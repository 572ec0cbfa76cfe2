using UnityEngine;

/// <summary>
/// Full-screen white sprite that flashes on hits and heals and fades out again.
/// </summary>
public class WhiteScreen : MonoBehaviour
{
	private static WhiteScreen singleton;

	private SpriteRoot sprite;
	private float duration;
	private float timeLeft;
	private float maxAlpha;

	/// <summary>
	/// Jumps to the given alpha and fades linearly to clear, in real frame time so a pause does not hold the flash.
	/// </summary>
	public static void BlinkForSeconds(float seconds, float alpha)
	{
		singleton.duration = seconds;
		singleton.timeLeft = seconds;
		singleton.maxAlpha = alpha;
		singleton.Apply();
	}

	private void Awake()
	{
		singleton = this;
		sprite = GetComponent<SpriteRoot>();
		Apply();
	}

	private void Update()
	{
		if (timeLeft > 0f)
		{
			timeLeft -= Time.deltaTime;
			Apply();
		}
	}

	private void Apply()
	{
		float alpha = timeLeft > 0f ? maxAlpha * timeLeft / duration : 0f;
		sprite.SetColor(new Color(1f, 1f, 1f, alpha));
		sprite.renderer.enabled = alpha > 0f;
	}
}
