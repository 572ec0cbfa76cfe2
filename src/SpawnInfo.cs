/*
 * Serializable settings for obstacles, rocks, worms, gold clusters and spawn sequences, plus
 * Spawnable entries that each turn a float argument array into a spawned object. Subclasses
 * override Spawn to read their args in a fixed order, build the object through its static Create,
 * configure it and return its transform; SpawnQueue groups such entries.
 */
using System;
using UnityEngine;

[Serializable]
public class NormalObstacle
{
    public float minWidth;
    public float maxWidth;
    public float minRotation;
    public float maxRotation;
    public float interdistanceModifier;
    public int index;
    public string name = string.Empty;
}

[Serializable]
public class RotatingObstacle
{
    public float rotationSpeed;
    public float minWidth;
    public float maxWidth;
    public float interdistanceModifier;
    public int index;
    public string name = string.Empty;
}

[Serializable]
public class BlackRockShapes
{
        public int numberOfPoints;
        public float minimumDistance;
        public float maximumDistance;
        public string name = string.Empty;
}

[Serializable]
public class WormCluster
{
	public int numberOfWorms;
	public float timeInterval;
    public string name = string.Empty;
}

[Serializable]
public class GoldClusterSequence
{
	public float[] possibleLocations;
	public string[] clusterShapes;
	public int numberOfClusters;
    public string name = string.Empty;
}

[Serializable]
public class SpawnInfo
{
	public float minDistance;
	public float maxDistance;
	
	public bool useIndex = false;
	public ObstacleSequence obstacleSequence;
	
	/// <summary>
	/// Internal fields such as this and spawnBias are not serialized by Unity, so only code sets
	/// them.
	/// </summary>
	internal BlackRockSequence blackRockSequence;

    public bool spawnRocks = false;
	public float minInterdistance;
	public float maxInterdistance;

	public WormInterval wormInterval;
	
	public GoldClusterSequence[] goldClusterSequences;	

	internal int spawnBias = 0;
    public string name = string.Empty;
}

[Serializable]
public class SpawnQueue
{
        public Spawnable[] objects;
        public int originalIndex = -1;
        public string difficultyPhase = "1,2,3";
}

[Serializable]
public class Spawnable
{
        public float[] args;
        public float depth;
        public float xRot;
        public float yRot;
        public float xPos;

        /// <summary>
        /// Returns null here and in SpawnDummy, so callers must handle a spawn that yields no
        /// transform.
        /// </summary>
        public virtual Transform Spawn ()
        {
                return null;
        }
}

[Serializable]
public class SpawnObstacle : Spawnable
{
        public SpawnObstacle () {}

        public override Transform Spawn ()
        {
                // Expects at least seven args in order: useIndex flag, index minimum, index
                // maximum, width, useAngle flag, angle, flip flag; a flag counts as true only when
                // above zero.
                int argIndex = 0;
                bool useIndex = args[argIndex++] > 0;
                // C# evaluates arguments left to right, so the minimum is read before the maximum.
                // The float Range result is truncated: bounds 1 and 3 give 1 or 2, and 3 only on
                // an exact 3.0.
                int index = (int)UnityEngine.Random.Range(args[argIndex++], args[argIndex++]);
                float width = args[argIndex++];
                bool useAngle = args[argIndex++] > 0;
                float angle = args[argIndex++];
                bool flip = args[argIndex++] > 0;
                GameObject obstacle = Obstacle.Create();
                obstacle.GetComponent<Obstacle>().Initialize(useIndex, index, width, useAngle, angle, flip);

                return obstacle.transform;
        }
}

[Serializable]
public class SpawnMountain : Spawnable
{
        public SpawnMountain () {}

       public override Transform Spawn ()
        {
                int argIndex = 0;
                // args[0] is cast straight to MountainType, so it must be 0 to 4 for a named type.
                int index = (int)args[argIndex++];

                bool flip = false;
                // Flip is optional, so a one-element array leaves the mountain unflipped.
                if (args.Length > 1)
                {
                        flip = args[argIndex++] > 0;
                }

                GameObject mountain = SideMountain.Create();
                mountain.GetComponent<SideMountain>().SetType((MountainType)index);
                mountain.GetComponent<SideMountain>().Flip(flip);

                return mountain.transform;
        }
}

[Serializable]
public class SpawnDummy : Spawnable
{
        public SpawnDummy () {}

       public override Transform Spawn ()
        {
                return null;
        }
}
