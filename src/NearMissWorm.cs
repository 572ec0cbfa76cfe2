/*
 * Counts a worm near miss when a collider leaves this trigger under the same conditions as the
 * flame pillars.
 */
using UnityEngine;

public class NearMissWorm : MonoBehaviour
{
	public Worm parent;
	bool hit;
	void OnTriggerExit(Collider other)
	{
		// Once set, hit is never cleared, so each instance scores at most one near miss.
		if(hit) return;
		if(!parent.Dead && 
			ObjectiveData.ObjectiveActive(ObjectiveType.WORM_NEARMISS) &&
			!Ground.HeadstartActive)
		{
			ObjectiveData.currentRun.wormNearMiss++;
			hit = true;
			GameObject nearMissText = FloatingText.Create("Near Miss!",
				other.transform.position - Vector3.up * 50,
				0.14f);
			nearMissText.transform.parent = Level.Singleton.transform;
		}
	}
}
