using UnityEngine;

/// <summary>
/// Hit zone of an obstacle (layer 16): bullets or Kill end it (owner gets DeathSound, Deactivate); a player touch sets ignoreDeath.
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
