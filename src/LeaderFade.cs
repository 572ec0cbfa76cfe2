/*
 * Fades the leader renderer's shared material in, holds it, then fades it out, and hands off to
 * the preloader when the fade ends or on a Fire1 release.
 */
using UnityEngine;

public class LeaderFade : MonoBehaviour 
{
	public Renderer leader;
	private Color color;
	public Preloader preloaderScript;
	
	private int frames;
	
	/// <summary>
	/// Starting below zero keeps alpha at 0 for 0.25 s before the fade-in, and reaching this value
	/// again while falling ends the fade-out.
	/// </summary>
	private float time = -0.25f;
	private int dir = 1;
	void Update ()
	{
		frames++;	
		time += dir * Time.deltaTime;
		if(time > 1.5f)
		{
			time = 1.5f;
			dir *= -1;
		}				
			
		float alpha = Mathf.Clamp01(time);			
		color = leader.sharedMaterial.color;
		color.a = alpha;
		leader.sharedMaterial.color = color;
		
		if(Input.GetButtonUp("Fire1") ||
			(time <= -0.25f && dir == -1) )
		{
			preloaderScript.enabled = true;
			gameObject.SetActiveRecursively(false);
		}
	}
}
