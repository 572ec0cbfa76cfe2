// Stand-in for the SpriteManager 2 sprite library: SpriteRoot, the base of every sprite (size and colour; nothing is drawn).
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	public Camera renderCamera;
	public float worldPixelRatio = 1f;
	// Pixel-perfect sprites take their size from their frame's pixels times worldPixelRatio.
	public bool pixelPerfect;
	public Vector2 pixelDimensions;

	public Transform T
	{
		get { return transform; }
	}

	protected virtual void Awake()
	{
	}

	public virtual void Start()
	{
		CalcSize();
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void CalcSize()
	{
		if (pixelPerfect)
		{
			SetSize(pixelDimensions.x * worldPixelRatio, pixelDimensions.y * worldPixelRatio);
		}
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}
