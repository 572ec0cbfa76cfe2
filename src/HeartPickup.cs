/*
 * A scene copy with init set builds the one heart from prefab, hides it, hooks Reset to pool
 * resets and destroys itself. Create then shows that same object again, so at most one heart is in
 * play.
 */
using UnityEngine;

/// <summary>
/// The single heart of a run: touching it heals the player; it leaves play above y = 300.
/// </summary>
public class HeartPickup : MonoBehaviour
{
	public bool init = false;
	public Object prefab;
	private static GameObject instance;

	public static bool Active
	{
		get { return instance != null && instance.active; }
	}

	public static Vector3 CurrentPosition
	{
		get { return instance.transform.position; }
	}

	public static GameObject Create()
	{
		instance.SetActiveRecursively(true);
		return instance;
	}

	private static void Reset()
	{
		instance.SetActiveRecursively(false);
	}

	private void Start()
	{
		if (init && prefab != null)
		{
			instance = Instantiate(prefab) as GameObject;
			instance.SetActiveRecursively(false);
			PoolManager.resetPools += Reset;
			Destroy(gameObject);
		}
	}

	private void Update()
	{
		// Only the built heart, not the init copy, leaves once above 300.
		if (!init && transform.position.y > 300f)
			gameObject.SetActiveRecursively(false);
	}

	private void OnTriggerEnter(Collider other)
	{
		// A touch while falling or dead leaves the heart in play.
		if (Player.Singleton.Falling || Player.Singleton.Dead)
			return;
		Player.Singleton.Heal();
		gameObject.SetActiveRecursively(false);
	}
}
