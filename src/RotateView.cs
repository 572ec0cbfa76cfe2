/*
 * Follows the device into portrait or upside-down portrait; any other device orientation leaves
 * the screen orientation as it is.
 */
using UnityEngine;

public class RotateView : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
    {
        if(Input.deviceOrientation == DeviceOrientation.Portrait)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            Screen.orientation = ScreenOrientation.PortraitUpsideDown;
        }
	}
}
