/*
 * Counts a flame near miss when a collider leaves this trigger while the parent obstacle is alive,
 * the objective is active and no headstart is running.
 */
using UnityEngine;

public class NearMissObstacle : MonoBehaviour
{	
	public Obstacle parent;
	
	void OnTriggerExit(Collider other)
	{
		if(!parent.Dead && 
			ObjectiveData.ObjectiveActive(ObjectiveType.FLAME_NEARMISS) &&
			!Ground.HeadstartActive)
		{
			ObjectiveData.currentRun.flamePillarsNearMiss++;
			GameObject nearMissText = FloatingText.Create("Near Miss!",
				other.transform.position - Vector3.up * 50,
				0.14f);
			// Parenting the text to the level makes it scroll with the level.
			nearMissText.transform.parent = Level.Singleton.transform;
		}
	}
}
