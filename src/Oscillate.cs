/*
 * Moves the object on sine curves around a base position that is sampled once framesToWait frames
 * have passed.
 */
using UnityEngine;

public class Oscillate : MonoBehaviour {
	
	public float xSpeed = 1;
	public float ySpeed = 1;
	
	public float xDistance;
	public float yDistance;
	
	private Vector3 basePosition;
	
	public int framesToWait;

	// Use this for initialization
	private void Start () {
		//for meshes
		if (framesToWait == 0) {
			basePosition = transform.position;
		}
	}
	
	// Update is called once per frame
	private void Update () {
		// Counts down; at zero the base is captured and the counter drops to -1, so capture
		// happens only once.
		if (framesToWait > 0) {
			framesToWait--;
			return;
		}
		if (framesToWait == 0) {
			basePosition = transform.position;
			framesToWait--;
		}
		
		Vector3 position = basePosition;
		
		position += Vector3.right * Mathf.Sin(Time.time * xSpeed) * xDistance;
		position += Vector3.up * Mathf.Sin(Time.time * ySpeed) * yDistance;
		
		transform.position = position;
	}
}
