/*
 * Pools letter sprites that each show one character through a PackedSprite animation. A scene
 * instance with init set and a prefab assigned seeds the shared static pool in Start. It stores
 * the prefab, clears both lists, spawns poolSize inactive copies, destroys itself and hooks Reset
 * to PoolManager.resetPools. Create then moves objects from the inactive list to the active list,
 * and Deactivate moves them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MinigameFontSprite : MonoBehaviour, IFontSprite 
{
	private Transform cachedTransform;
	private PackedSprite sprite;
	
	public bool init = false;
	public UnityEngine.Object prefab;

	/// <summary>
	/// Shared by every instance and read by ExpandObjectPool, so the pool can only grow after a
	/// seeding instance has run Start.
	/// </summary>
	private static Object runtimePrefab;
	public int poolSize = 1;
	
	public Transform Transform 
	{
		get 
		{
			if(cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}
	
	public PackedSprite Sprite
	{
		get
		{
			if(sprite == null)
			{
				sprite = GetComponent(typeof(PackedSprite)) as PackedSprite;
				sprite.renderCamera = HudManager.UICamera;
			}
			
			return sprite;
		}
	}
	
	public void SetLetter(char letter)
	{
		if(sprite == null)
		{
			sprite = GetComponent(typeof(PackedSprite)) as PackedSprite;
			sprite.renderCamera = HudManager.UICamera;
		}
		
		sprite.StopAnim();
		// The animation name is the character itself, so 'A' plays the animation named A.
		sprite.PlayAnim("" + letter);
	}
	
	#region Object Pooling
	static List<GameObject> activeList = new List<GameObject>();
	static List<GameObject> inactiveList = new List<GameObject>();
	
	public static GameObject Create()
	{
		return Create(Vector3.zero, Quaternion.identity);
	}
	
	public static GameObject Create(Vector3 position, Quaternion rotation)
	{	
		GameObject go = GetInstance();
		
		go.transform.position = position;
		go.transform.rotation = rotation;
		
		return go;
	}
	
	static GameObject GetInstance()
	{
		// An empty pool grows by five copies before one is taken.
		if(inactiveList.Count == 0)
		{
			ExpandObjectPool(5);
		}
				
		// Objects are taken from the front of the inactive list and tracked in activeList so
		// Deactivate and Reset can find them.
		GameObject retVal = inactiveList[0];
		inactiveList.RemoveAt(0);
		retVal.active = true;
		activeList.Add(retVal);

		return retVal;
	}
	
	static void ExpandObjectPool(int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			GameObject go = (GameObject)MonoBehaviour.Instantiate(runtimePrefab);
			go.active = false;
			// Copies made here get their sprite and render camera set at once.
			go.GetComponent<MinigameFontSprite>().AwakeFunction();
			inactiveList.Add(go);
		}
	}
	
	static void Reset()
	{
		for(int i = 0; i < activeList.Count; i++)
		{
			MinigameFontSprite mf = activeList[i].GetComponent<MinigameFontSprite>();
			mf.Deactivate();
			
			// Deactivate removes the current entry from activeList, so this keeps i at zero and
			// the loop deactivates the first entry until the list is empty.
			i--;
		}
	}

	public bool Deactivate()
	{
		// An object not in the active list returns false, so a second Deactivate on the same
		// object changes nothing.
		if(!activeList.Contains(gameObject))
		{
			return false;
		}
		
		activeList.Remove(gameObject);
		
		gameObject.active = false;
		inactiveList.Add(gameObject);
		
		return true;
	}
	#endregion
	
	/*
	 * If enabled, prefab gameobject will be added to list of prefabs
	 * that can be instantiated when this font sprite needs representing.
	 */
	IEnumerator Start()
	{
		if(init && prefab != null)
		{
			runtimePrefab = prefab;
			inactiveList.Clear();
			activeList.Clear();
			StartCoroutine("SpawnPrefabs");
			PoolManager.resetPools += Reset;
		}
		else
		{
			AwakeFunction();
		}
		
		yield return 0;
	}
	
	IEnumerator SpawnPrefabs()
	{
		for(int i = 0; i < poolSize; i++) 
		{	
			GameObject go = (GameObject)Instantiate(prefab);
			go.active = false;
			inactiveList.Add(go);
		}

		Destroy(gameObject);
		
		Preloader.ready = true;
		
		yield return 0;
	}
	
	protected virtual void AwakeFunction()
	{
		sprite = GetComponent(typeof(PackedSprite)) as PackedSprite;
		sprite.renderCamera = HudManager.UICamera;
	}
	
	#region IFontSprite implementation
	GameObject IFontSprite.gameObject {
		get {
			return this.gameObject;
		}
	}
	#endregion
}
