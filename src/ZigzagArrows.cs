/*
 * Scrolls and fades one arrow sprite through static state, so callers use Show and Hide without a
 * reference. Awake copies the instance's sprite, transform, renderer and material into statics, so
 * a second instance would overwrite them. Update scrolls the texture each unpaused frame and runs
 * the fade step that Show or Hide put in updateFunction. FadeIn clears it at MAX_ALPHA; FadeOut
 * clears it at zero alpha and disables the renderer.
 */
using UnityEngine;

// Zigzag pillar arrow animator
//
[ RequireComponent( typeof( Sprite ) ) ]
public class ZigzagArrows : MonoBehaviour
{
	const float MAX_ALPHA = 0.35f;

	static Sprite sprite = null;
	static Transform cachedTransform = null;
	static Renderer arrowRenderer = null;
	static Material material = null;
	static CallBack updateFunction = null;
	static Color color;
	static float width = 0;
	static Vector2 texOffset = new Vector2();

	void Awake()
	{
		cachedTransform = transform;
		sprite = GetComponent<Sprite>();
		width = sprite.width;
		arrowRenderer = renderer;
		material = arrowRenderer.material;
	}

	void Start()
	{
		// color starts as all zeros, so FadeOut reaches zero alpha on the first unpaused frame and
		// disables the renderer.
		Hide();
	}

	void Update()
	{
		if ( PauseManager.Paused ) return;

		texOffset.x -= Time.deltaTime;
		while(texOffset.x < -1 ) texOffset.x++;
		material.mainTextureOffset = texOffset;

		if(updateFunction != null) updateFunction();
	}

	static void FadeIn()
	{
		color.a += Time.deltaTime;
		color.a = Mathf.Clamp(color.a, 0, MAX_ALPHA);
		sprite.SetColor(color);

		if(color.a >= MAX_ALPHA)
		{
			updateFunction = null;
		}
	}

	static void FadeOut()
	{
		color.a -= Time.deltaTime;
		sprite.SetColor(color);

		if(color.a <= 0)
		{
			arrowRenderer.enabled = false;
			updateFunction = null;
		}
	}

	//
	//	Show the arrows
	//
	public static void Show( Vector3 position, Side side  )
	{
		// LEFT forces the width negative and RIGHT forces it positive; NONE keeps the sign from
		// the previous call.
		switch(side)
		{
			case Side.LEFT:
				width = -Mathf.Abs(width);
				break;

			case Side.RIGHT:
				width = Mathf.Abs(width);
				break;
		}

		cachedTransform.position = position;
		sprite.SetSize(width, sprite.height);

		color = Color.white;
		color.a = 0;
		sprite.SetColor( color );

		arrowRenderer.enabled = true;
		updateFunction = FadeIn;
	}

	//
	// Hide the arrows
	//
	public static void Hide()
	{
		updateFunction = FadeOut;
	}
}
