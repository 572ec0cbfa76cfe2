/*
 * Pools item icons. A seeding object with init set fills the pool in Awake, registers Reset with
 * PoolManager and destroys itself. Create centres an icon in the UI camera's view and plays the
 * named animation, and each icon bounces for LIFE_TIME, then returns itself to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled item icon that bounces mid-screen for a moment when the minigame wins an item.
/// </summary>
public class BouncyIcon : MonoBehaviour
{
	private const float LIFE_TIME = 1.5f;
	private const int BOUNCES = 3;

	public bool init = false;
	public Object prefab;
	public int poolSize = 1;
	public float bounceHeight = 30f;

	private static Object runtimePrefab;
	private static List<GameObject> activeList = new List<GameObject>();
	private static List<GameObject> inactiveList = new List<GameObject>();

	private Vector3 basePosition;
	private float timer;

	/// <summary>
	/// Plays the icon animation of that name, for example "magnet".
	/// </summary>
	public static GameObject Create(string name)
	{
		if (inactiveList.Count == 0)
			ExpandObjectPool(1);
		GameObject go = inactiveList[0];
		inactiveList.RemoveAt(0);
		go.SetActiveRecursively(true);
		activeList.Add(go);

		// Viewport point (0.5, 0.5) is the middle of the UI camera's view, and the icon keeps its
		// own z, so its depth is unchanged.
		Vector3 center = HudManager.UICamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		center.z = go.transform.position.z;
		go.transform.position = center;

		BouncyIcon bi = go.GetComponent<BouncyIcon>();
		bi.basePosition = center;
		bi.timer = 0f;
		PackedSprite icon = go.GetComponentInChildren<PackedSprite>();
		icon.renderCamera = HudManager.UICamera;
		icon.PlayAnim(name);
		return go;
	}

	private static void ExpandObjectPool(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			GameObject go = Instantiate(runtimePrefab) as GameObject;
			go.SetActiveRecursively(false);
			inactiveList.Add(go);
		}
	}

	private static void Reset()
	{
		// i++ and i-- cancel out, so every pass deactivates index 0, which Deactivate removes,
		// until the list is empty.
		for (int i = 0; i < activeList.Count; i++, i--)
			activeList[i].GetComponent<BouncyIcon>().Deactivate();
	}

	private void Deactivate()
	{
		activeList.Remove(gameObject);
		gameObject.SetActiveRecursively(false);
		inactiveList.Add(gameObject);
	}

	private void Awake()
	{
		if (init && prefab != null)
		{
			runtimePrefab = prefab;
			inactiveList.Clear();
			activeList.Clear();
			ExpandObjectPool(poolSize);
			PoolManager.resetPools += Reset;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// BOUNCES hops over the lifetime, each lower than the one before.
	/// </summary>
	private void Update()
	{
		timer += Time.deltaTime;
		if (timer >= LIFE_TIME)
		{
			Deactivate();
			return;
		}
		float t = timer / LIFE_TIME;
		// At t = 0.5 the sine term is |sin(1.5π)| = 1 and the decay is 0.5, so the icon sits at
		// half of bounceHeight; at t = 1/3 and 2/3 the sine is zero and it touches its base.
		float hop = Mathf.Abs(Mathf.Sin(t * BOUNCES * Mathf.PI)) * (1f - t);
		transform.position = basePosition + Vector3.up * bounceHeight * hop;
	}
}
