using UnityEngine;

// Zigzag pillar arrow animator
//
[ RequireComponent( typeof( Sprite ) ) ]
public class ZigzagArrows : MonoBehaviour
{
	/// <summary>
	/// Fade-in stops at this alpha, so the arrows never become fully opaque.
	/// </summary>
	const float MAX_ALPHA = 0.35f;

	/// <summary>
	/// State is static, so only one ZigzagArrows instance can exist; a second Awake overwrites the
	/// first.
	/// </summary>
	static Sprite s = null;
	static Transform T = null;
	static Renderer r = null;
	static Material m = null;
	static CallBack updateFunction = null;
	static Color c;
	static float width = 0;
	static Vector2 texOffset = new Vector2();

	void Awake()
	{
		T = transform;
		s = GetComponent<Sprite>();
		width = s.width;
		r = renderer;
		m = r.material;
	}

	void Start()
	{
		Hide();
	}

	void Update()
	{
		// While paused, neither the scroll nor the fades advance.
		if ( PauseManager.Paused ) return;

		// Scrolls the texture left one unit per second; the loop keeps the offset in (-1, 0] so it
		// never grows without bound.
		texOffset.x -= Time.deltaTime;
		while(texOffset.x < -1 ) texOffset.x++;
		m.mainTextureOffset = texOffset;

		if(updateFunction != null) updateFunction();
	}

	static void FadeIn()
	{
		c.a += Time.deltaTime;
		c.a = Mathf.Clamp(c.a, 0, MAX_ALPHA);
		s.SetColor(c);

		if(c.a >= MAX_ALPHA)
		{
			updateFunction = null;
		}
	}

	static void FadeOut()
	{
		c.a -= Time.deltaTime;
		// Alpha may go slightly below zero here; the renderer is disabled at that point, so it is
		// not shown.
		s.SetColor(c);

		if(c.a <= 0)
		{
			r.enabled = false;
			updateFunction = null;
		}
	}

	//
	//	Show the arrows
	//
	public static void Show( Vector3 position, Side side  )
	{
		switch(side)
		{
			case Side.LEFT:
				// A negative width mirrors the sprite so the arrows point the other way; Abs keeps
				// repeated calls from flipping it back.
				width = -Mathf.Abs(width);
				break;

			case Side.RIGHT:
				width = Mathf.Abs(width);
				break;
		}

		T.position = position;
		s.SetSize(width, s.height);

		// Every Show restarts from fully transparent white, even if a fade-out was still running.
		c = Color.white;
		c.a = 0;
		s.SetColor( c );

		r.enabled = true;
		updateFunction = FadeIn;
	}

	//
	// Hide the arrows
	//
	public static void Hide()
	{
		// Hide only starts the fade; the renderer stays enabled until FadeOut reaches zero alpha.
		updateFunction = FadeOut;
	}
}
