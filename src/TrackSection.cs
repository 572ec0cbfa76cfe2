/*
 * A scene copy with init set fills the static pool and destroys itself. Create reuses a free
 * section, sets its type and shows only its lanes' rails, with every buffer hidden. SetPrevious
 * and SetNext then show buffers against the neighbours' types. A section returns to the pool once
 * its lower end is above 300, or on Reset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled 200-unit rail piece; buffers mark lanes missing before or after, and it may follow any piece sharing a lane.
/// </summary>
public class TrackSection : MonoBehaviour
{
	private const float HALF_LENGTH = 100f;
	// Lane bits by TrackPiece: 1 left, 2 middle, 4 right.
	private static readonly int[] lanes = { 7, 6, 5, 3, 4, 2, 1 };
	/// <summary>
	/// Row k lists the pieces that share a lane bit with piece k. For example, row 4 (right only,
	/// bit 4) holds 0, 1, 2 and 4.
	/// </summary>
	public static readonly int[][] availablePieces = {
		new int[] { 0, 1, 2, 3, 4, 5, 6 },
		new int[] { 0, 1, 2, 3, 4, 5 },
		new int[] { 0, 1, 2, 3, 4, 6 },
		new int[] { 0, 1, 2, 3, 5, 6 },
		new int[] { 0, 1, 2, 4 },
		new int[] { 0, 1, 3, 5 },
		new int[] { 0, 2, 3, 6 }
	};
	public bool init = false;
	public Object prefab;
	public int poolSize = 1;
	public TrackPiece sectionType;
	public GameObject[] rails;
	public GameObject[] starts;
	public GameObject[] ends;
	private static Object staticPrefab;
	private static List<TrackSection> activeList = new List<TrackSection>();
	private static List<TrackSection> inactiveList = new List<TrackSection>();

	public static TrackSection Create(TrackPiece type)
	{
		if (inactiveList.Count == 0)
			Spawn();
		TrackSection section = inactiveList[0];
		inactiveList.RemoveAt(0);
		section.gameObject.SetActiveRecursively(true);
		section.sectionType = type;
		for (int i = 0; i < 3; i++)
		{
			section.rails[i].active = HasLane(type, i);
			section.starts[i].active = false;
			section.ends[i].active = false;
		}
		activeList.Add(section);
		return section;
	}

	private static bool HasLane(TrackPiece type, int lane)
	{
		// Lane i tests bit 1 << i. For example, piece 3 (bits 3) has lanes 0 and 1 but not lane 2.
		return (lanes[(int)type] & (1 << lane)) != 0;
	}

	private static void Spawn()
	{
		GameObject instance = Instantiate(staticPrefab) as GameObject;
		instance.SetActiveRecursively(false);
		inactiveList.Add(instance.GetComponent<TrackSection>());
	}

	/// <summary>
	/// The live section whose length covers world height y, or null.
	/// </summary>
	public static TrackSection TrackSectionsAtHeight(float y)
	{
		for (int i = 0; i < activeList.Count; i++)
		{
			float center = activeList[i].transform.position.y;
			// The range is half-open, so a y on the border of two sections, such as center + 100,
			// matches only the lower one.
			if (y <= center + HALF_LENGTH && y > center - HALF_LENGTH)
				return activeList[i];
		}
		return null;
	}

	public static void Reset()
	{
		while (activeList.Count > 0)
			activeList[0].Deactivate();
	}

	private void Deactivate()
	{
		activeList.Remove(this);
		gameObject.SetActiveRecursively(false);
		inactiveList.Add(this);
	}

	public void SetNext(TrackPiece next)
	{
		for (int i = 0; i < 3; i++)
			ends[i].active = HasLane(sectionType, i) && !HasLane(next, i);
	}

	public void SetPrevious(TrackPiece previous)
	{
		for (int i = 0; i < 3; i++)
			starts[i].active = HasLane(sectionType, i) && !HasLane(previous, i);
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
			Destroy(gameObject);
		}
	}

	private void Update()
	{
		if (!init && transform.position.y - HALF_LENGTH > 300f)
			Deactivate();
	}
}
