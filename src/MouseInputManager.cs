/*
 * Keeps touch and button state for the current frame in static flags that any script can query.
 * Update clears the flags at the start of each frame. UI code calls RegisterUICollision to claim
 * the input for the rest of that frame, and the query methods then return false unless the caller
 * passes UIPriority.
 */
using UnityEngine;

public class MouseInputManager : MonoBehaviour 
{	
	RaycastHit hit;
	Ray ray;
	public int layer = 8;

	#region Static
	static bool mousePressed = false;
	static bool mouseDown = false;
	static bool mouseReleased = false;
	static Vector3 lastMousePosition = Vector3.zero;
	
	public static bool UICollision = false;
	
	public static Vector3 MousePosition
	{
		get
		{
			// With no finger down, the last touch position is returned, starting at Vector3.zero.
			if(Input.touchCount > 0)
			{
				lastMousePosition = Input.touches[0].position;
			}
			
			return lastMousePosition;
		}
	}

	public static bool MouseReleased(bool UIPriority = false)
	{
		if(UICollision && !UIPriority)
		{
			return false;
		}
		
		return mouseReleased;
	}
	
	public static bool MouseDown(bool UIPriority = false)
	{
		if(UICollision && !UIPriority)
		{
			return false;
		}
		
		return mouseDown;
	}
	
	public static bool MousePressed(bool UIPriority)
	{
		if(UICollision && !UIPriority)
		{
			return false;
		}
		
		return mousePressed;
	}
	#endregion
	
	bool ShouldRaycast
	{
		get
		{
			return false;
		}
	}
	
	void Update()
	{
		UICollision = false;
		mousePressed = mouseDown = false;
		
		// A release stays readable for one whole frame; the next Update clears it and reads no
		// input that frame.
		if(mouseReleased)
		{
			mouseReleased = false;
			return;
		}
		
		mouseReleased = mouseDown = mousePressed = false;
		
		// mouseDown comes from the Fire1 axis, while pressed and released come only from the Began
		// and Ended phases of the first touch.
		mouseDown = Input.GetAxis("Fire1") > 0;

		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase.Equals(TouchPhase.Began))
			{
				if(ShouldRaycast)
				{
					ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				
					if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << layer)) 
					{ 
						hit.transform.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
					}
				}
				
				mousePressed = true;
			}
			else if(Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
			{
				if(ShouldRaycast)
				{
					ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				
					if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << layer)) 
					{ 
						hit.transform.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
					}
				}
				mouseReleased = true;
			}
		}
	}
	
	public static void RegisterUICollision()
	{
		UICollision = true;
	}
}
