/*
 * Holds pulse colours, speed and a material flag; its Start and Update do nothing.
 */
using UnityEngine;

public class PulseMainColor : MonoBehaviour {
	public Color low = Color.gray;
	public Color high = Color.gray;
	public float speed = 1.0f;
	public bool useSharedMaterial = false;
	
	private Material mat;

    void Start()
    {
    }
 
    void Update()
    {
    }
}
