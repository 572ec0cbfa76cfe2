using UnityEngine;

public class Shake : MonoBehaviour
{
    public float maxDistance = 1;
	
	// Update is called once per frame
	void Update ()
    {
	}
}
