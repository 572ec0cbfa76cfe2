/*
 * Shows a sprite and a trail that follow the player while a headstart is active, then fades them
 * out once it ends. Reset, called on a pool reset, hides them at once.
 */
using UnityEngine;

public class HeadstartTrail : MonoBehaviour 
{
	private TronTrail trail = null;
	private bool visible = false;
	private Sprite sprite;
	private Color color = Color.white;
	private float alpha = 1;
	private void Start()
	{
		trail = GetComponentInChildren<TronTrail>();
		sprite = gameObject.GetComponent<Sprite>();
		renderer.enabled = false;
		trail.renderer.enabled = false;
		trail.enabled = false;
		PoolManager.resetPools += Reset;
	}
	
	private void OnDestroy()
	{
		PoolManager.resetPools -= Reset;
	}
	
	private void Reset()
	{
		color.a = 0;
		trail.startColor = color;
		trail.endColor = color;
		sprite.SetColor(color);
		renderer.enabled = false;
		trail.renderer.enabled = false;
		trail.enabled = false;
		visible = false;
	}
	
	private void Update()
	{
		// visible makes setup and fade-out each start only once for each headstart.
		if(Ground.HeadstartActive && !visible)
		{
			color = Color.white;
			trail.startColor = color;
			trail.endColor = color;
			alpha = 1;
			sprite.SetColor(color);
			renderer.enabled = true;
			trail.renderer.enabled = true;
			trail.enabled = true;
			visible = true;
		}
		else if(!Ground.HeadstartActive && visible)
		{
			// Alpha drops by 4 per second from 1, so everything is hidden about 0.25 s after the
			// headstart ends.
			alpha -= Time.deltaTime*4;
			color.a = alpha;
			trail.startColor = color;
			trail.endColor = color;
			sprite.SetColor(color);
			if(alpha <= 0)
			{
				renderer.enabled = false;
				trail.renderer.enabled = false;
				trail.enabled = false;
				visible = false;
			}
		}
		if(visible)
		{
			// Keeps the effect 5 units along +z and 10 units below the player.
			transform.position = Player.Singleton.Position + Vector3.forward * 5 - Vector3.up * 10;
		}
	}
}
