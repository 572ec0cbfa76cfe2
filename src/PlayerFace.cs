/*
 * Shows a character's face in a popup window as a timed sequence. The window plays "open", the
 * face animation starts 0.25 s later and runs for 2 s, then the window plays "close" and is hidden
 * 0.25 s after that. A flag blocks new requests until the window is hidden. Characters not named
 * in a switch show nothing.
 */
using UnityEngine;

public class PlayerFace : MonoBehaviour
{
	public PackedSprite face;
	public GameObject window;
	
	private bool canShow = true;
	
	private string faceAnim = string.Empty;
	
	public Transform T;
	
	private void Awake()
	{
		T = transform;
	}
	
	private void Start()
	{
	  	face.gameObject.active = false;
		window.SetActiveRecursively(false);
	}
	
	public void Smile(Character c)
	{
		switch(c)
		{
			case Character.BLONDE:
				PlayAnim("smile_blonde");
				break;
			case Character.REDHEAD:
				PlayAnim("smile_redhead");
				break;
			case Character.RICHDUDE:
				PlayAnim("smile_richdude");
				break;
		}
	}
	
	public void Scared(Character c)
	{
		switch(c)
		{
			case Character.BLONDE:
				PlayAnim("scared_blonde");
				break;
			case Character.REDHEAD:
				PlayAnim("scared_redhead");
				break;
			case Character.RICHDUDE:
				PlayAnim("scared_richdude");
				break;
		}
	}
	
	public void Epic(Character c)
	{
		switch(c)
		{
			case Character.BLONDE:
				PlayAnim("epic_blonde");
				break;
			case Character.REDHEAD:
				PlayAnim("epic_redhead");
				break;
			case Character.RICHDUDE:
				PlayAnim("epic_richdude");
				break;
		}
	}
	
	private void PlayAnim(string anim)
	{
		// Requests that arrive while a sequence runs are dropped, not queued.
		if(!canShow) return;
		
		canShow = false;
		faceAnim = anim;
		
		window.SetActiveRecursively(true);
		// Rewinding to zero makes "open" start from its first frame every time.
		window.animation["open"].time = 0;
		window.animation.Play("open");
		
		Invoke("ShowFace", 0.25f);
	}
	
	private void ShowFace()
	{
		face.gameObject.active = true;
		face.PlayAnim(faceAnim);
		Invoke("HideFace", 2);
	}
	
	private void HideFace()
	{
		face.gameObject.active = false;
		
		window.SetActiveRecursively(true);
		window.animation["close"].time = 0;
		window.animation.Play("close");
		Invoke("HideWindow", 0.25f);
	}
	
	private void HideWindow()
	{
		window.SetActiveRecursively(false);
		canShow = true;
	}
	
	private void Update()
	{
		// Bobs the face up and down by up to 2.5 units, one full swing every pi (about 3.14)
		// seconds, offset one unit along negative z.
		face.transform.localPosition = (Vector3.up * 2.5f) * Mathf.Sin(Time.time * 2) - Vector3.forward;
	}
}
