/*
 * Lets the player choose standard or high-resolution graphics by clicking a collider named "SD" or
 * "HD", which sets HighresGraphicReplace.FORCE_HIGHRES, hides allObjects and loads the
 * "graphics_check" level a tenth of a second later.
 */
using UnityEngine;

public class GraphicSelect : MonoBehaviour
{
	public GameObject allObjects;
	private bool goingToLoad = false;
	private bool mouseDown = false;
	
	private void Awake()
	{
		GetComponent<Camera>().enabled = true;
	}
	private RaycastHit hitInfo;
	private Ray mouseRay;
	
	void LateUpdate()
	{
		// Once a choice is made, goingToLoad ignores all later clicks until the level changes.
		if(goingToLoad) return;
		
		// The click counts on release: released is true only in the first frame Fire1 reads zero
		// after being held the frame before.
		bool released = mouseDown && Input.GetAxis("Fire1") <= 0;
		mouseDown = Input.GetAxis("Fire1") > 0;
		if(released)
		{
			mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(mouseRay, out hitInfo))
			{
				switch(hitInfo.collider.name)
				{
				case "SD":
					HighresGraphicReplace.FORCE_HIGHRES = false;
					allObjects.SetActiveRecursively(false);
					goingToLoad = true;
					Invoke("LoadCheck", 0.1f);
					break;
				case "HD":
					HighresGraphicReplace.FORCE_HIGHRES = true;
					allObjects.SetActiveRecursively(false);
					goingToLoad = true;
					Invoke("LoadCheck", 0.1f);
					break;
				}
			}
		}
	}
	
	private void LoadCheck()
	{
		Application.LoadLevel("graphics_check");
	}
}
