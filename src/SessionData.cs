/*
 * Serializable value type holding per-session counters, current selections, distances and flags.
 * The counters are short, so in unchecked arithmetic they wrap past 32767. As a struct it is
 * copied on assignment, so changing a copy does not change the original.
 */
using UnityEngine;

[System.Serializable]
public struct SessionData
{
	public short numberOfTimesHit;
	public short flamePillarsKilled;
	public short flamePillarsNearMiss;
	public short wormNearMiss;
	public short motherWormNearMiss;
	public short wormsHit;
	public short laneSwitches;
	public short boostsUsed;
	public short motherWormHits;
	public short secondsCollected;
	public short layersPassed;
	public short pillarsZigZagged;

	public short currentPilot;
	public short currentDrill;
	public short currentWagon;
	public short goldCollected;

	public float distanceThroughLava;
	public float distanceThroughLavaLastEvent;
	public float distanceReached;
	public float distanceNotSteering;

	public string itemsUsed;
	public string upgradesEquipped;

	//Achievement specific
	public bool motherWormCompleted;
	public bool lavaCompleted;		// at least incremental. (true for the rest)
}
