/*
 * Places a sprite at an anchor on the UI camera's view or on another sprite's bounds, moved inward
 * by half its own size and shifted by an offset given as a fraction of the view or of that sprite.
 * Start hides the renderer, keeps the authored offset and calls CalculatePosition, which may defer
 * itself through Invoke before placing and restoring visibility. RecalculatePosition reapplies the
 * authored offset plus extra fractions.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRoot))]
public class PositionRelative : MonoBehaviour {
	public enum Position {
		UPPER_LEFT,
		UPPER_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_RIGHT,
		CENTER,
		ALIGN_RIGHT,
		ALIGN_LEFT,
		BOTTOM_CENTER,
		TOP_CENTER,
		RIGHT
	}
	
	public Position position = Position.CENTER;
	/// <summary>
	/// Viewport fractions, 0 to 1 on each axis, used as the anchor only by ALIGN_RIGHT.
	/// </summary>
	public float alignX, alignY;
	/// <summary>
	/// Fractions of the view's half extents, or of relativeTo's size when set; UPPER_LEFT,
	/// UPPER_RIGHT, BOTTOM_RIGHT and TOP_CENTER flip signs so positive values point away from the
	/// anchored edge.
	/// </summary>
	public Vector2 offset = Vector2.zero;
	public SpriteRoot relativeTo;
	/// <summary>
	/// CalculatePosition scales offset in place, so each recalculation starts again from this copy.
	/// </summary>
	private Vector2 originalOffset;
	
	// designates the frames that should be waited initially before
	// calculating position. allows relativeTo to reposition itself
	public int framesToWait = 0;
	private int initialFrames;

	public bool repositionOnEnable = false;
	/// <summary>
	/// Renderer state that placement restores once the sprite has moved.
	/// </summary>
	private bool rendererWasActive;
	
	// if this gets disabled, reposition it again
	// if we didn't destroy / reenable the sprite root itself, then
	// we might not get repositioned
	private bool disabled, initialized; // bool to wait until we are finished
	
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		if (renderer)
		{
			rendererWasActive = renderer.enabled;
			// Hidden until placed so the sprite does not show at its old spot.
			renderer.enabled = false;
		}
		
		originalOffset = offset;
		if (relativeTo != null && framesToWait == 0)
		{
			// A sprite anchor forces at least one deferral so relativeTo can size and place itself
			// first.
			framesToWait = 1;
		}
		initialFrames = framesToWait;
		
		CalculatePosition();
	}
	
	public void RecalculatePosition ()
	{
		RecalculatePosition(0, 0);
	}
	
	public void RecalculatePosition (float xOffset, float yOffset)
	{
		offset = originalOffset;
		// Extra offsets are fractions like offset, so xOffset 0.1 adds a tenth of the horizontal
		// scale.
		offset.x += xOffset;
		offset.y += yOffset;
		CalculatePosition();
	}
	
	void OnEnable ()
	{
		if (disabled)
		{
			// Only when repositionOnEnable is set and placement has already run does re-enabling
			// repeat the frame wait and placement, from the authored offset.
			if (renderer)
			{
				// Visibility is remembered across disables so a renderer switched off here is
				// restored by the placement.
				rendererWasActive = renderer.enabled || rendererWasActive;
				renderer.enabled = false;
			}
			framesToWait = initialFrames;
			offset = originalOffset;
			CalculatePosition();
			disabled = false;
		}
	}
	
	void OnDisable()
	{
		if (repositionOnEnable && initialized)
		{
			disabled = true;
		}
	}
	
	void CalculatePosition()
	{
		// wait a frame or so for our sprites to size themselves, renders hud sizes very long
		
		if (framesToWait-- > 0)
		{
			// Post-decrement: framesToWait 1 defers once and ends at -1 after placement, so
			// RecalculatePosition places at once until OnEnable restores initialFrames.
			Invoke("CalculatePosition", 0.001f);
			return;
		}
		
		// orthographicSize is half the view height, so both values are half extents; with size 5
		// and aspect 2, offset.x 0.1 moves 1 unit.
		float height = HudManager.UICamera.orthographicSize;
		float width = height * HudManager.UICamera.aspect;
		
		SpriteRoot root = GetComponent<SpriteRoot>();
		if (root)
		{
			// Size is refreshed before its halves move the sprite inside the anchor.
			root.CalcSize();
		}
		
		Vector2 pos = Vector2.one * 0.5f;
		switch (position)
		{
		case Position.CENTER:
			if (relativeTo)
			{
				pos = RelativePosition(Vector3.one * 0.5f);
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(Vector3.one * 0.5f);
			}
			break;
		case Position.BOTTOM_LEFT:
			if (relativeTo)
			{
				pos = RelativePosition(Vector3.zero);
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(Vector3.zero);
			}
				  
			// Moving the centre half a sprite right and up puts the corner of a centre-positioned
			// sprite on the anchor.
			if (root)
			{
				pos.x += root.width * 0.5f;
				pos.y += root.height * 0.5f;
			}
			break;
		case Position.BOTTOM_RIGHT:
			if (relativeTo)
			{
				pos = RelativePosition(Vector3.right);
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(Vector3.right);
			}
			
			offset.x *= -1;
			
			if (root)
			{
				pos.x -= root.width * 0.5f;
				pos.y += root.height * 0.5f;
			}
			break;
		case Position.UPPER_LEFT:
			if (relativeTo)
			{
				pos = RelativePosition(Vector3.up);
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(Vector3.up);
			}
			
			offset.y *= -1;
			
			if (root)
			{
				pos.x += root.width * 0.5f;
				pos.y -= root.height * 0.5f;
			}
			break;
		case Position.UPPER_RIGHT:
			if (relativeTo)
			{
				pos = RelativePosition(Vector3.one);
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(Vector3.one);
			}
			
			offset.x *= -1;
			offset.y *= -1;
			
			if (root)
			{
				pos.x -= root.width * 0.5f;
				pos.y -= root.height * 0.5f;
			}
			break;
		case Position.ALIGN_RIGHT:
			if (relativeTo)
			{
				pos = RelativePosition(new Vector3(alignX, alignY, 0));
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(new Vector3(alignX, alignY, 0));
			}
			
			if (root)
			{
				// Only x is shifted, so the sprite's left side sits on the anchor while its centre
				// stays at the anchor's height.
				pos.x += root.width * 0.5f;
			}
			break;
		case Position.BOTTOM_CENTER:
			if (relativeTo)
			{
				pos = RelativePosition(new Vector3(0.5f, 0, 0));
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(new Vector3(0.5f, 0, 0));
			}
				
			if (root)
			{
				pos.y += root.height * 0.5f;
			}
			break;
		case Position.TOP_CENTER:
			pos.y = 0;
			if (relativeTo)
			{
				pos = RelativePosition(new Vector3(0.5f, 1f, 0));
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(new Vector3(0.5f, 1f, 0));
			}
			
			if (root)
			{
				pos.y -= root.height * 0.5f;
			}
			
			offset.y *= -1;
			
			break;
		case Position.RIGHT:
			if (relativeTo)
			{
				pos = RelativePosition(new Vector3(1f, 0.5f, 0));
			}
			else
			{
				pos = HudManager.UICamera.ViewportToWorldPoint(new Vector3(1f, 0.5f, 0));
			}
			// No size shift here, so the sprite's centre lands on the edge point.
			break;
		}
		
		if (relativeTo)
		{
			// Example: relativeTo 4 units wide with offset.x 0.25 moves 1 unit.
			offset.x *= relativeTo.width;
			offset.y *= relativeTo.height;
		}
		else
		{
			offset.x *= width;
			offset.y *= height;
		}
		Vector3 p = pos + offset;
		// Only x and y change; the current z is kept.
		p.z = transform.position.z;
		transform.position = p;
		
		if (renderer)
		{
			renderer.enabled = rendererWasActive;
		}
		
		// Marks placement done so OnDisable can arm a new placement.
		initialized = true;
	}
	
	/// <summary>
	/// Maps a 0..1 fraction onto relativeTo's bounds around its transform position, x=0 at its left
	/// edge and y=1 at its top; centre (10,5), width 4, height 2 and fraction (1,0) give (12,4).
	/// </summary>
	private Vector3 RelativePosition (Vector3 screenSpace)
	{
		if (!relativeTo)
		{
			// Callers only reach here with relativeTo set, so this branch returns the fraction
			// unchanged.
			return screenSpace;
		}
		
		Vector3 position = Vector3.zero;
		position.x = relativeTo.transform.position.x - relativeTo.width * 0.5f + screenSpace.x * relativeTo.width;
		
		position.y = relativeTo.transform.position.y + relativeTo.height * 0.5f - (1-screenSpace.y) * relativeTo.height;
		
		return position;
	}
}
