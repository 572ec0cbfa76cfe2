using UnityEngine;

/// <summary>
/// Registers a depth factor with the level so the layer can shift with the camera.
/// </summary>
public class Parralax : MonoBehaviour {

	public float ParralaxValue;
	
	// Use this for initialization
	private void Start () {
		Level.AddParralax(this);
	}
}
