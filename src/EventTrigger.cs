using UnityEngine;

/// <summary>
/// Trigger collider that calls triggered when the player enters it.
/// </summary>
public class EventTrigger : MonoBehaviour
{
	public CallBack triggered;

	private void OnTriggerEnter(Collider other)
	{
		if (triggered != null)
			triggered();
	}
}
