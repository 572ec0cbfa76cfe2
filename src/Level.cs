/*
 * Acts as a world-space root that scrolls the level. Move shifts the level, the sidebars, every
 * registered trail and every parallax layer together, and pruned null entries drop out of both
 * lists on the way. Shake and StopShaking jitter the level around a stored base height. A pool
 * reset returns the level to the origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour 
{
	/// <summary>
	/// singleton reference
	/// </summary>
	private static Level _singleton;
	
	// Keep track of all enabled parralax and trail effects.
	// We have to translate them back by hand
	private List<Parralax> parralaxList = new List<Parralax>();
	private List<TronTrail> trails = new List<TronTrail>();
	private Vector3 shakeOffset = Vector3.zero;
	private Vector3 basePosition = Vector3.zero;
	public static Level Singleton
	{
		get{ return _singleton; }
	}
	/// <summary>
	/// Both registration methods need Awake to have run first, or _singleton is still null.
	/// </summary>
	public static void AddTrail(TronTrail t)
	{
		_singleton.trails.Add(t);
	}
	public static void AddParralax(Parralax p)
	{
		_singleton.parralaxList.Add(p);
	}
	void Awake()
	{
		_singleton = this;
		
		PoolManager.resetPools +=new PoolManager.PoolEvent(Reset);
	}
	private void Reset()
	{
		transform.position = Vector3.zero;
	}
	public void Move(Vector3 direction)
	{
		transform.Translate(direction, Space.World);
		Sidebars.Move(direction.y);
			
		for (int i = 0; i < trails.Count; i++) 
		{
			// Destroyed Unity objects compare equal to null, and stepping i back after RemoveAt
			// keeps the next entry from being skipped.
			if(trails[i] == null)
			{
				trails.RemoveAt(i);
				--i;
				continue;
			}
			trails[i].Translate(direction);
		}				
		for (int i = 0; i < parralaxList.Count; i++) 
		{
			if(parralaxList[i] == null)
			{
				parralaxList.RemoveAt(i);
				--i;
				continue;
			}
			Vector3 d = direction;
			// Vertical movement is dropped, so each layer slides against the horizontal movement
			// by its ParralaxValue: direction x 10 with a value of 0.5 moves it by -5.
			d.y = 0;
			parralaxList[i].transform.Translate(-(d * parralaxList[i].ParralaxValue));
		}
	}
	
	public void Shake(float amount)
	{
		// Undoing the previous offset first keeps repeated shakes from drifting the level.
		if( shakeOffset != Vector3.zero )
		{
			transform.Translate(-shakeOffset);
		}
		
		// Only y survives, so StopShaking returns the level to x 0 and z 0 at its current height.
		basePosition = transform.position;
		basePosition.x = 0;
		basePosition.z = 0;
		
		shakeOffset = new Vector3(Random.Range(-amount,amount), Random.Range(-amount,amount), 0);
		
		transform.Translate(shakeOffset);
	}
	
	public void StopShaking()
	{
		shakeOffset = Vector3.zero;
		transform.position = basePosition;
	}
}
