/*
 * Pools gold shapes by prefab name. A seeding object with init set maps prefab names to prefabs
 * and destroys itself. Create reuses an idle cluster of that shape or instantiates one, Activate
 * places a Pickup at each child mark, and a cluster returns itself, with its nuggets, once its
 * lowest mark is above y 300.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled gold shape whose children mark where Activate puts nuggets; Size is its depth; pooled again above the screen.
/// </summary>
public class GoldCluster : MonoBehaviour
{
	public bool init = false;
	public Object[] prefabs;
	private static Dictionary<string, Object> shapes = new Dictionary<string, Object>();
	private static List<GoldCluster> activeList = new List<GoldCluster>();
	private static List<GoldCluster> inactiveList = new List<GoldCluster>();
	private string shape;
	private List<Transform> marks = new List<Transform>();
	private float size, lowest;

	public float Size
	{
		get { return size; }
	}

	public static string GetRandom()
	{
		List<string> names = new List<string>(shapes.Keys);
		return names[Random.Range(0, names.Count)];
	}

	/// <summary>
	/// The name must be a key of the shape table, or the lookup throws.
	/// </summary>
	public static GameObject Create(string name)
	{
		GoldCluster cluster = inactiveList.Find(c => c.shape == name);
		if (cluster == null)
		{
			cluster = (Instantiate(shapes[name]) as GameObject).GetComponent<GoldCluster>();
			cluster.shape = name;
		}
		else
			inactiveList.Remove(cluster);
		cluster.gameObject.active = true;
		activeList.Add(cluster);
		return cluster.gameObject;
	}

	public static void Reset()
	{
		while (activeList.Count > 0)
			activeList[0].Deactivate();
	}

	public void Activate()
	{
		for (int i = 0; i < marks.Count; i++)
		{
			Transform nugget = Pickup.Create().transform;
			nugget.parent = transform;
			nugget.position = marks[i].position;
		}
	}

	private void Deactivate()
	{
		// Nuggets go back to their own pool before the cluster goes inactive.
		foreach (Pickup nugget in GetComponentsInChildren<Pickup>())
			nugget.SendMessage("Deactivate");
		activeList.Remove(this);
		gameObject.active = false;
		inactiveList.Add(this);
	}

	private void Awake()
	{
		if (init)
		{
			shapes.Clear();
			activeList.Clear();
			inactiveList.Clear();
			for (int i = 0; i < prefabs.Length; i++)
				shapes[prefabs[i].name] = prefabs[i];
			Destroy(gameObject);
			return;
		}
		// top and lowest both start at zero, so the origin counts: marks at y 10, -20 and -40 give
		// top 10, lowest -40 and a Size of 50.
		float top = 0f;
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			if (child == transform)
				continue;
			marks.Add(child);
			if (child.localPosition.y > top)
				top = child.localPosition.y;
			if (child.localPosition.y < lowest)
				lowest = child.localPosition.y;
		}
		size = top - lowest;
	}

	private void Update()
	{
		if (transform.position.y + lowest > 300f)
			Deactivate();
	}
}
