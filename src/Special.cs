using UnityEngine;

/// <summary>
/// Special pickup that starts the shield-and-gun special; removed once taken, above the screen or on a pool reset.
/// </summary>
public class Special : MonoBehaviour
{
	private void Start()
	{
		PoolManager.resetPools += Remove;
	}

	private void OnDestroy()
	{
		PoolManager.resetPools -= Remove;
	}

	private void Remove()
	{
		Destroy(gameObject);
	}

	private void Update()
	{
		if (transform.position.y > 300f)
			Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (Player.Singleton.Dead)
			return;
		Player.SpecialPickup();
		Ground.SpecialSwitch();
		Destroy(gameObject);
	}
}
