/*
 * Pools shots. A seeding object with init set fills the pool in Start, registers Reset with
 * PoolManager and destroys itself. Create places a shot, and each shot moves and tests for hits in
 * its own Update until it returns itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled special-gun shot: flies along the drill's down direction, takes one health from the first live destructible it hits.
/// </summary>
public class Bullet : MonoBehaviour
{
	private const float SPEED = 600f;
	private const float RADIUS = 5f;
	public bool init = false;
	public Object prefab;
	public int poolSize = 1;
	public int damage = 1;
	private static Object staticPrefab;
	private static List<GameObject> activeList = new List<GameObject>();
	private static List<GameObject> inactiveList = new List<GameObject>();

	public static GameObject Create(Vector3 position, Quaternion rotation)
	{
		if (inactiveList.Count == 0)
			Spawn();
		GameObject instance = inactiveList[0];
		inactiveList.RemoveAt(0);
		instance.transform.position = position;
		instance.transform.rotation = rotation;
		instance.SetActiveRecursively(true);
		activeList.Add(instance);
		return instance;
	}

	private static void Spawn()
	{
		GameObject instance = Instantiate(staticPrefab) as GameObject;
		instance.SetActiveRecursively(false);
		inactiveList.Add(instance);
	}

	private static void Reset()
	{
		while (activeList.Count > 0)
			activeList[0].GetComponent<Bullet>().Deactivate();
	}

	private void Deactivate()
	{
		activeList.Remove(gameObject);
		gameObject.SetActiveRecursively(false);
		inactiveList.Add(gameObject);
	}

	private void Start()
	{
		if (init && prefab != null)
		{
			staticPrefab = prefab;
			activeList.Clear();
			inactiveList.Clear();
			for (int i = 0; i < poolSize; i++)
				Spawn();
			PoolManager.resetPools += Reset;
			Destroy(gameObject);
		}
	}

	private void Update()
	{
		// Neither the seeding object nor a paused game moves shots.
		if (init || PauseManager.Paused)
			return;
		// Moves against the shot's up axis at SPEED; at 60 frames per second that is 10 units a
		// frame.
		transform.Translate(-transform.up * SPEED * Time.deltaTime, Space.World);
		if (transform.position.y < -400f)
		{
			Deactivate();
			return;
		}
		// Only colliders on the mask's layers are checked. A zone already at zero health is passed
		// over, and the shot stops at the first live one, so it damages at most one.
		Collider[] hits = Physics.OverlapSphere(transform.position, RADIUS, 65536);
		for (int i = 0; i < hits.Length; i++)
		{
			Destructible d = hits[i].GetComponent<Destructible>();
			if (d && d.health > 0)
			{
				d.Hit(damage);
				Deactivate();
				return;
			}
		}
	}
}
