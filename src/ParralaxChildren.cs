/*
 * Shifts children sideways against the camera's horizontal motion, by less the deeper their local
 * z is, and restores their starting local positions when the pools reset.
 */
using UnityEngine;

public class ParralaxChildren : MonoBehaviour {
	private Vector3 cameraPosition;
	private Vector3[] basePositions;
	private Transform[] childTransforms;
	public float parralaxThreshold;
	public float parralaxStrength = 0.1f;

	// Use this for initialization
	private void Start () {
		cameraPosition = Camera.main.transform.position;
		// The array also includes this object's own transform.
		childTransforms = GetComponentsInChildren<Transform>();
		basePositions = new Vector3[childTransforms.Length];
		for (int i = 0; i < basePositions.Length; i++) {
			basePositions[i] = childTransforms[i].localPosition;
		}
		PoolManager.resetPools += Reset;
	}
	
	private void Reset () {
		for (int i = 0; i < basePositions.Length; i++) {
			childTransforms[i].localPosition = basePositions[i];
		}
	}
	
	// Update is called once per frame
	private void LateUpdate () {
		// Holds the camera's x movement since the last frame, negated. A child at local z 50 with
		// strength 0.1 moves by diff/5, and children with z below parralaxThreshold+1 stay put.
		Vector3 diff = cameraPosition - Camera.main.transform.position;
		diff.z = 0;
		diff.y = 0;
		float beyondThreshold = 0;
		
		foreach (Transform child in childTransforms) {
			beyondThreshold = child.localPosition.z - parralaxThreshold;
			if (beyondThreshold < 1) {
				continue;
			}
			child.Translate(diff / (child.localPosition.z * parralaxStrength), Space.World);
		}
		
		cameraPosition = Camera.main.transform.position;
	}
}
