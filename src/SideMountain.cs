/*
 * A scene copy with init set fills the static pools with poolSize hidden rocks, hooks Reset to
 * pool resets and destroys itself. Create takes the first free rock and lists it as active,
 * spawning one more when none is free. A rock goes back to the free list once it is above 300 or
 * on a pool reset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled side rock: SetType picks animation and size by MountainType (0..4); its wall box is what the player bumps into.
/// </summary>
public class SideMountain : MonoBehaviour
{
	/// <summary>
	/// Width and height for each MountainType value, used for both the sprite and the wall box.
	/// </summary>
	private static readonly Vector2[] sizes = { new Vector2(90.5f, 347.5f), new Vector2(128.5f, 151.75f), new Vector2(91.75f, 295f), new Vector2(104f, 137.75f), new Vector2(152.75f, 188.5f) };
	public bool init = false;
	public Object prefab;
	public int poolSize = 1;
	public BoxCollider wall;
	private PackedSprite sprite;
	private static Object staticPrefab;
	private static List<GameObject> activeList = new List<GameObject>();
	private static List<GameObject> inactiveList = new List<GameObject>();

	public static GameObject Create()
	{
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
		while (activeList.Count > 0)
			activeList[0].GetComponent<SideMountain>().Deactivate();
	}

	private void Deactivate()
	{
		activeList.Remove(gameObject);
		gameObject.SetActiveRecursively(false);
		inactiveList.Add(gameObject);
	}

	private void Awake()
	{
		sprite = GetComponent<PackedSprite>();
	}

	public void SetType(MountainType type)
	{
		Vector2 size = sizes[(int)type];
		sprite.PlayAnim((int)type);
		sprite.SetSize(size.x, size.y);
		wall.size = new Vector3(size.x, size.y, 10f);
	}

	public void Flip(bool flip)
	{
		transform.localRotation = Quaternion.Euler(0f, flip ? 180f : 0f, 0f);
	}

	private void Start()
	{
		if (init && prefab != null)
		{
			staticPrefab = prefab;
			// Static lists outlive a scene load, so old entries are dropped before refilling.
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
		// Compares the lower edge, half the sprite height below the centre. For example, type 0
		// (347.5 high) leaves only once its centre passes 473.75.
		if (!init && transform.position.y - sprite.height * 0.5f > 300f)
			Deactivate();
	}
}
