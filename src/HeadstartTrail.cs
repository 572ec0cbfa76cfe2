using UnityEngine;

public class HeadstartTrail : MonoBehaviour 
{
	private TronTrail trail = null;
	private bool visible = false;
	private Sprite s;
	private Color c = Color.white;
	private float a = 1;
	private void Start()
	{
		trail = GetComponentInChildren<TronTrail>();
		s = gameObject.GetComponent<Sprite>();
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
		c.a = 0;
		trail.startColor = c;
		trail.endColor = c;
		s.SetColor(c);
		renderer.enabled = false;
		trail.renderer.enabled = false;
		trail.enabled = false;
		visible = false;
	}
	
	private void Update()
	{
		// Shows the trail at full opacity the first frame a headstart is active.
		if(Ground.HeadstartActive && !visible)
		{
			c = Color.white;
			trail.startColor = c;
			trail.endColor = c;
			a = 1;
			s.SetColor(c);
			renderer.enabled = true;
			trail.renderer.enabled = true;
			trail.enabled = true;
			visible = true;
		}
		else if(!Ground.HeadstartActive && visible)
		{
			// Fades out over a quarter second after the headstart ends, then hides.
			a -= Time.deltaTime*4;
			c.a = a;
			trail.startColor = c;
			trail.endColor = c;
			s.SetColor(c);
			if(a <= 0)
			{
				renderer.enabled = false;
				trail.renderer.enabled = false;
				trail.enabled = false;
				visible = false;
			}
		}
		if(visible)
		{
			// Follows the player, offset 5 along z and 10 below, only while visible.
			transform.position = Player.Singleton.Position + Vector3.forward * 5 - Vector3.up * 10;
		}
	}
}
