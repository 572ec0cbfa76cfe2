/*
 * Obstacle pattern data kept by Unity serialization; its arrays start empty rather than null.
 */
using System;

[Serializable]
public class ObstacleSequence
{
	public NormalObstacle[] NormalObstacles = new NormalObstacle[0];
	public RotatingObstacle[] RotatingObstacles = new RotatingObstacle[0];
	public int minSpawns;
	public float[] possibleLocations = new float[0];
	public string name = string.Empty;
}
