/*
 * Letter sprite for score text drawn by the UI camera, plus a static pool shared by every
 * instance. The instance with init and a prefab set records that prefab, clears both lists, spawns
 * poolSize inactive copies and destroys itself. Create then moves an inactive copy to the active
 * list, growing the pool by 25 when empty, and Deactivate hands it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreFontSprite : MonoBehaviour, IFontSprite {
	private Transform cachedTransform;
	public Transform Transform
	{
		get
		{
			if(cachedTransform == null)
				cachedTransform = transform;
			return cachedTransform;
		}
	}
	
	private PackedSprite sprite;
	public PackedSprite Sprite
	{
		get
		{
			if(sprite == null)
				sprite = GetComponent<PackedSprite>();
			return sprite;
		}
	}
	
	public void SetLetter(char letter) {
		// Sprite and render camera are set on first use when AwakeFunction has not already done
		// so.
		if(sprite == null)
		{
			sprite = GetComponent<PackedSprite>();
			sprite.renderCamera = HudManager.UICamera;
		}
		
		sprite.StopAnim();
		// The letter is the animation name, so each character needs an animation of that name.
		sprite.PlayAnim(""+letter);
	}
	
	
    // Should this object come from a special pool?
    public bool init = false;
    public Object prefab;
    /// <summary>
    /// Static so copies can still be made after the pool owner destroys itself.
    /// </summary>
    static private Object runtimePrefab;

    static private List<GameObject> activeList = new List<GameObject>();
    static private List<GameObject> inactiveList = new List<GameObject>();

    public int poolSize = 1;

    /// Creates an object on the specified position
    static public GameObject Create()
    {
        return Create(Vector3.zero, Quaternion.identity);
    }

    /// Creates an object on the specified position and rotation
    static public GameObject Create(Vector3 position, Quaternion rotation)
    {
        GameObject go = GetInstance();

        go.transform.position = position;
        go.transform.rotation = rotation;

        return go;
    }

    /// Gets an inactive instance of GameObject
    static private GameObject GetInstance()
    {
        // Copies made here get AwakeFunction at once, unlike those made by SpawnPrefabs.
        if (inactiveList.Count == 0)
            ExpandObjectPool(25);

        // Takes the copy at the front of the inactive list.
        GameObject go = inactiveList[0];
        inactiveList.RemoveAt(0);

        go.active = true;
        activeList.Add(go);

        return go;
    }

    /// Adds new object instances to the inactive list
    static private void ExpandObjectPool(int amount)
    {
        for (int i = 0; i < amount; ++i)
        {
            GameObject go = Instantiate(runtimePrefab) as GameObject;
            go.active = false;
			go.GetComponent<ScoreFontSprite>().AwakeFunction();
            inactiveList.Add(go);
        }
    }

    static private void Reset()
    {
    }

    // Deactivates the game object
    public bool Deactivate()
    {
        // Returns false for an object not currently handed out by Create, leaving its state alone.
        if (!activeList.Contains(gameObject))
            return false;

        activeList.Remove(gameObject);
        gameObject.active = false;
        inactiveList.Add(gameObject);

        return true;
    }
	
	IEnumerator Start()
    {
        // Only the pool owner takes this branch; other instances just cache their sprite.
        if (init && prefab != null)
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
        // Every copy is made within one coroutine step, before the owner is destroyed and
        // Preloader.ready is set.
        for (int i = 0; i < poolSize; ++i)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.active = false;
            inactiveList.Add(go);
        }
        Destroy(gameObject);

        Preloader.ready = true;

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
