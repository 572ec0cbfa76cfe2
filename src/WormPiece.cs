/*
 * Forwards trigger hits to HitByPlayer on an ancestor, and when Explode is invoked, plays an
 * enlarged, randomly rotated death animation for the segment.
 */
using UnityEngine;

public class WormPiece : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		SendMessageUpwards("HitByPlayer", SendMessageOptions.DontRequireReceiver);
	}

	public void Explode() {
        transform.localScale *= 1.5f;
        GetComponent<PackedSprite>().PlayAnim("death");

        Destroy(gameObject, 0.4f);
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180, 180));
	}
}
