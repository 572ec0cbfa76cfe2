/*
 * Pools boost pickups in two static lists. A seeding object with init set fills the pool in Start,
 * registers Reset with PoolManager and destroys itself. Create hands out instances, and each
 * instance returns itself once it scrolls above y 300 or is touched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled boost pickup of the mother worm chase: touching it boosts the player away from the worm.
/// </summary>
public class Booster : MonoBehaviour
{
	public bool init = false;
	public Object prefab;
	public int poolSize = 1;
	private static Object staticPrefab;
	private static List<GameObject> activeList = new List<GameObject>();
	private static List<GameObject> inactiveList = new List<GameObject>();

	public static GameObject Create()
	{
		// An empty pool grows by one, so Create never runs short of instances.
		if (inactiveList.Count == 0)
			Spawn();
		GameObject instance = inactiveList[0];
		inactiveList.RemoveAt(0);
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
		// This loop ends only because each Deactivate removes the object from activeList.
		while (activeList.Count > 0)
			activeList[0].GetComponent<Booster>().Deactivate();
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
		if (!init && transform.position.y > 300f)
			Deactivate();
	}

	private void OnTriggerEnter(Collider other)
	{
		// A touch after the player has died neither boosts nor uses up the pickup.
		if (Player.Singleton.Dead)
			return;
		Player.Singleton.Boost();
		Deactivate();
	}
}
