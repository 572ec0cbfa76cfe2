/*
 * Plain value pair of a time and a speed, both floats, with no behaviour.
 */
using UnityEngine;

struct ScrollPoint
{
	public float time;
	public float speed;
}
