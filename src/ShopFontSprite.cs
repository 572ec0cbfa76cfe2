/*
 * Pools letter sprites for the shop font. A scene instance with init set and a prefab assigned
 * stores that prefab in a static field, clears both static lists, fills the inactive list with
 * poolSize copies, destroys itself and hooks Reset into PoolManager.resetPools. Create pulls from
 * the inactive list, growing it by one when empty. Deactivate returns an object to the pool, or
 * destroys it once the pool is full.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShopFontSprite : MonoBehaviour, IFontSprite
{
	public bool init = false;
	public Object prefab;
	private static Object runtimePrefab;
	public int poolSize = 1;
	
	private Transform cachedTransform;
	private PackedSprite sprite;
	private static List<GameObject> activeList = new List<GameObject>();
	private static List<GameObject> inactiveList = new List<GameObject>();

	public Transform Transform
	{
		get
		{
			if (cachedTransform == null)
				cachedTransform = transform;
			return cachedTransform;
		}
	}

	public PackedSprite Sprite
	{
		get
		{
			if (sprite == null)
				sprite = GetComponent<PackedSprite>();
			return sprite;
		}
	}

	/// <summary>
	/// Relies on the sprite field that AwakeFunction sets. Each letter is played as an animation
	/// named by that single character.
	/// </summary>
	public void SetLetter(char letter)
	{
		sprite.StopAnim();
		sprite.PlayAnim("" + letter);
	}

	public static GameObject Create()
	{
		return Create(Vector3.zero, Quaternion.identity);
	}
	
	public static GameObject Create(Vector3 position, Quaternion rotation)
	{
		GameObject newObject = GetInstance();
		newObject.transform.position = position;
		newObject.transform.rotation = rotation;
		return newObject;
	}
	
	private static GameObject GetInstance()
	{
		// The refill path calls AwakeFunction directly, so the new object has its sprite set even
		// though it was created inactive.
		if (inactiveList.Count == 0)
			ExpandObjectPool(1);
		GameObject go = inactiveList[0];
		inactiveList.RemoveAt(0);
		go.active = true;
		activeList.Add(go);
		return go;
	}
	
	private static void ExpandObjectPool(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			GameObject go = Instantiate(runtimePrefab) as GameObject;
			go.active = false;
			go.GetComponent<ShopFontSprite>().AwakeFunction();
			inactiveList.Add(go);
		}
	}
	
	private static void Reset()
	{
		// The increment and decrement cancel, so index 0 is read on every pass. Each Deactivate
		// removes that object from activeList, which shrinks the list until the loop ends.
		for (int i = 0; i < activeList.Count; i++, i--)
			activeList[i].GetComponent<ShopFontSprite>().Deactivate();
	}
	
	public bool Deactivate()
	{
		if (!activeList.Contains(gameObject))
			return false;
		activeList.Remove(gameObject);
		gameObject.active = false;
		// Caps the pool: once more than 10 objects are waiting, the returned object is destroyed
		// instead of kept.
		if (inactiveList.Count > 10)
			Destroy(gameObject);
		else
			inactiveList.Add(gameObject);
		return true;
	}	
	
	private void Awake()
	{
		if (init && prefab != null)
		{
			runtimePrefab = prefab;
			inactiveList.Clear();
			activeList.Clear();
			StartCoroutine("SpawnPrefabs");
			PoolManager.resetPools += Reset;
		}else
			AwakeFunction();
	}
	
	private IEnumerator SpawnPrefabs()
	{
		for (int i = 0; i < poolSize; i++)
		{
			GameObject go = Instantiate(prefab) as GameObject;
			go.active = false;
			inactiveList.Add(go);
		}
		Destroy(gameObject);
		yield return 0;
	}
	
	protected virtual void AwakeFunction()
	{
		sprite = GetComponent<PackedSprite>();
		sprite.renderCamera = HudManager.UICamera;
	}

	GameObject IFontSprite.gameObject
	{
		get
		{
			return gameObject;
		}
	}
}
