/*
 * Shows Play Games achievements when the HUD element is released, and starts sign-in when not
 * signed in.
 */
using UnityEngine;

public class PlayServicesButton : MonoBehaviour {

	void Start () {
		GetComponent<HudElement>().mouseReleased += Clicked;
	
	}
	
	void Clicked( object sender )
	{
		if( PlayGameServices.isSignedIn() )
		{
			PlayGameServices.showAchievements();
		}
		else
		{
			PlayGameServices.authenticate();
		}
		
	}

}
