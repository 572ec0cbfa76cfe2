using UnityEngine;

/// <summary>
/// Full-screen black sprite: Fade darkens it and calls back once when black; Continue fades it back.
/// </summary>
public class BlackScreen : MonoBehaviour
{
	private enum FadeState { NONE, OUT, BLACK, IN }

	private const float FADE_TIME = 0.3f;

	private static FadeState state = FadeState.NONE;
	private static CallBack callback;
	private static float alpha;

	private SpriteRoot sprite;

	/// <summary>
	/// True from Fade until Continue has faded the screen back.
	/// </summary>
	public static bool Fading
	{
		get { return state != FadeState.NONE; }
	}

	public static void Fade(CallBack onBlack)
	{
		callback = onBlack;
		state = FadeState.OUT;
	}

	/// <summary>
	/// Only a screen that is black fades back, so a callback still pending is never skipped.
	/// </summary>
	public static void Continue()
	{
		if (state == FadeState.BLACK)
			state = FadeState.IN;
	}

	private void Awake()
	{
		sprite = GetComponent<SpriteRoot>();
		state = FadeState.NONE;
		alpha = 0f;
		Apply();
	}

	private void Update()
	{
		if (state == FadeState.OUT)
		{
			alpha += Time.deltaTime / FADE_TIME;
			if (alpha >= 1f)
			{
				alpha = 1f;
				state = FadeState.BLACK;
				Apply();
				// Cleared before the call, as the callback may start the next fade itself.
				CallBack onBlack = callback;
				callback = null;
				onBlack();
				return;
			}
		}
		else if (state == FadeState.IN)
		{
			alpha -= Time.deltaTime / FADE_TIME;
			if (alpha <= 0f)
			{
				alpha = 0f;
				state = FadeState.NONE;
			}
		}
		Apply();
	}

	private void Apply()
	{
		sprite.SetColor(new Color(0f, 0f, 0f, alpha));
		sprite.renderer.enabled = alpha > 0f;
	}
}
