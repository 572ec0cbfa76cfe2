// Stand-in for the SpriteManager 2 sprite library: SpriteRoot, the base of every sprite (size and colour; nothing is drawn).
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	public Camera renderCamera;
	public float worldPixelRatio = 1f;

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

	// Sizes come from SetSize; no frame pixels here to size by.
	public void CalcSize()
	{
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}
