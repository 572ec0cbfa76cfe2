using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled text that rises at the given speed and fades out over a second, then returns to the pool.
/// </summary>
public class FloatingText : MonoBehaviour
{
	private const float LIFE_TIME = 1f;

	public bool init = false;
	public Object prefab;
	public int poolSize = 1;

	private static Object runtimePrefab;
	private static List<GameObject> activeList = new List<GameObject>();
	private static List<GameObject> inactiveList = new List<GameObject>();

	private TextSprite textSprite;
	private float speed;
	private float life;

	/// <summary>
	/// Text that stays where it is put; parented to the level it scrolls with the world.
	/// </summary>
	public static GameObject Create(string text, Vector3 position, float size)
	{
		return Create(text, position, size, 0f);
	}

	/// <summary>
	/// Size is the letters' world pixel ratio, speed the rise in units per second.
	/// </summary>
	public static GameObject Create(string text, Vector3 position, float size, float speed)
	{
		if (inactiveList.Count == 0)
			ExpandObjectPool(1);
		GameObject go = inactiveList[0];
		inactiveList.RemoveAt(0);
		go.SetActiveRecursively(true);
		activeList.Add(go);
		go.transform.position = position;

		FloatingText ft = go.GetComponent<FloatingText>();
		ft.speed = speed;
		ft.life = LIFE_TIME;
		ft.textSprite = go.GetComponentInChildren<TextSprite>();
		ft.textSprite.worldPixelRatio = size;
		ft.textSprite.SetColor(Color.white);
		ft.textSprite.SetText(text);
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
		for (int i = 0; i < activeList.Count; i++, i--)
			activeList[i].GetComponent<FloatingText>().Deactivate();
	}

	/// <summary>
	/// Unparents the text, which callers may have put under the level, before it is pooled.
	/// </summary>
	private void Deactivate()
	{
		activeList.Remove(gameObject);
		transform.parent = null;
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

	private void Update()
	{
		if (init)
			return;
		life -= Time.deltaTime;
		if (life <= 0f)
		{
			Deactivate();
			return;
		}
		transform.position += Vector3.up * speed * Time.deltaTime;
		textSprite.SetColor(new Color(1f, 1f, 1f, life / LIFE_TIME));
	}
}
