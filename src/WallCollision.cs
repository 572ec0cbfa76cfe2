/*
 * On any trigger entry, logs a wall hit and calls Player.Singleton.HitWall with delegateTransform.
 */
using UnityEngine;

public class WallCollision : MonoBehaviour {

	public Transform delegateTransform;

	void OnTriggerEnter(Collider other) {
		Global.LogEvent("Beta Data", "Player Hits", Spawner.GetSequence()+" - WALL", Spawner.GetRelativeDepth());

		Player.Singleton.HitWall(delegateTransform);
	}
}
