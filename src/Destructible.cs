using UnityEngine;

/// <summary>
/// Hit zone of a pillar, worm or rail obstacle (layer 16). Bullets take health; at zero, or on Kill,
/// the owner above gets DeathSound then Deactivate. A player touching it sets ignoreDeath, so its
/// death is not the player's kill; with the adamantite drill the touch drills it away.
/// </summary>
public class Destructible : MonoBehaviour
{
	public int health = 1;
	public bool ignoreDeath = false;
	public bool drilled = false;
	private int startHealth;

	private void Awake()
	{
		startHealth = health;
	}

	public void Revive()
	{
		health = startHealth;
		drilled = false;
	}

	public void Hit(int damage)
	{
		if (health <= 0)
			return;
		health -= damage;
		if (health <= 0)
			Die();
	}

	private void Kill()
	{
		if (health <= 0)
			return;
		health = 0;
		Die();
	}

	private void Die()
	{
		SendMessageUpwards("DeathSound", SendMessageOptions.DontRequireReceiver);
		SendMessageUpwards("Deactivate", SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (health <= 0)
			return;
		ignoreDeath = true;
		if (Player.UpgradeActive(Upgrade.ADAMANTITE_DRILL, false))
		{
			drilled = true;
			Kill();
		}
	}
}
