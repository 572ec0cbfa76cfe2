/*
 * Spins the sprite about z at rotateSpeed degrees per second and pulses its alpha between 0.55 and
 * 0.95, keeping the colour channels read at Start.
 */
using UnityEngine;

public class RotateShine : MonoBehaviour
{
    private PackedSprite ps;
    private Transform T;
    private Color c;

    public float rotateSpeed = 45f;
    public float pulseSpeed = 45f;

	// Use this for initialization
	void Start ()
    {
        T = transform;
        ps = GetComponent<PackedSprite>();
        c = ps.color;
	}
	
	// Update is called once per frame
	void Update ()
    {
        T.Rotate(0,0, Time.deltaTime*rotateSpeed);

        c.a = 0.75f + Mathf.Sin(Time.time*pulseSpeed)*0.2f;
        ps.SetColor(c);
	}
}
