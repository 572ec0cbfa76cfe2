/*
 * Asks anything entering this trigger to run Collect, if it has one.
 */
using UnityEngine;

public class PlayerMagnet : MonoBehaviour
{
	public Player playerScript;
	
	private void OnTriggerEnter(Collider other)
	{
		other.SendMessage("Collect", SendMessageOptions.DontRequireReceiver);
	}
}
