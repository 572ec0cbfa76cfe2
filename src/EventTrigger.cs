using UnityEngine;

/// <summary>
/// Trigger collider that calls triggered when the player enters it.
/// </summary>
public class EventTrigger : MonoBehaviour
{
	public CallBack triggered;
	// The player's colliders inside it: the player enters with the first of them.
	private int inside;

	private void OnTriggerEnter(Collider other)
	{
		if (inside++ == 0 && triggered != null)
			triggered();
	}

	private void OnTriggerExit(Collider other)
	{
		inside--;
	}
}
