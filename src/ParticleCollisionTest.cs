/*
 * Receives Unity collision-enter callbacks and ignores them.
 */
using UnityEngine;

public class ParticleCollisionTest : MonoBehaviour {
	
	void OnCollisionEnter(Collision collision)
	{
	}
}
