/*
 * Defines objectives that read counters in the shared ObjectiveData and report through Check
 * whether they are met. Constructor arguments arrive as an untyped values array, which each
 * subclass parses in Initialize. Initialize runs lazily on the first Check through the base class,
 * and it also resets the counters that the subclass reads. Most subclasses reset those counters
 * again on success, so progress toward the next completion starts from zero. When updateDisplay is
 * true, some types write a progress suffix into addendum.
 */
using UnityEngine;
using System;

public abstract class Objective
{
	public string name;
	public ObjectiveType type;
	public string description;
	public System.Object[] values;
	
	public bool completed;
	public bool newlyAdded = true;
	protected bool initialized;
	
	public Objective(string name, ObjectiveType type, string description,  params System.Object[] values)
	{
		this.name = name;
		this.type = type;
		this.description = description;
		this.values = values;
	}
	
	/// <summary>
	/// Several types share an icon slot, and an unlisted type uses its enum value directly as the
	/// icon index.
	/// </summary>
	public static int TypeToIconIndex(ObjectiveType type)
	{
		switch(type)
		{
			case ObjectiveType.DISTANCE: 			return 0;
			case ObjectiveType.COMPLETE_WITHOUT: 	return 0;
			case ObjectiveType.WORM_DESTROY: 		return 10;
			case ObjectiveType.WORM_NEARMISS: 		return 10;
			case ObjectiveType.MOTHERWORM_NEARMISS: return 12;
			case ObjectiveType.FLAME_NEARMISS: 		return 2;
			case ObjectiveType.FLAME_ZIGZAG: 		return 2;
			default: 								return (int)type;
		}
	}
	
	public virtual void Initialize()
	{
		this.initialized = true;
	}
	
	/// <summary>
	/// Subclasses call this first so their parsed values exist before they compare; the base
	/// returns false and leaves addendum untouched.
	/// </summary>
	public virtual bool Check(ref string addendum, bool updateDisplay = false)
	{
		if(!initialized)
		{
			Initialize();
		}
		
		return false;
	}
}

public class WormObjective : Objective
{
	int nearMissTarget;
	
	public WormObjective(string name, ObjectiveType type, string description, params System.Object[] values) :
		base(name, type, description, values)
	{}
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		// values[0] is the number of near misses to reach; Convert.ToInt32 throws if it cannot
		// convert it.
		this.nearMissTarget = Convert.ToInt32(values[0]);
		
		ObjectiveData.runningTotals.wormNearMiss = 0;
		ObjectiveData.currentRun.wormNearMiss = 0;
	}
	
	public override bool Check (ref string addendum, bool updateDisplay = false)
	{
		base.Check (ref addendum, false);
		
		// Progress is the saved running total plus the current run: with a target of 10, totals of
		// 3 and 4 give 7, so the addendum reads (3 to go).
		if(ObjectiveData.runningTotals.wormNearMiss + ObjectiveData.currentRun.wormNearMiss >= nearMissTarget)
		{
			ObjectiveData.runningTotals.wormNearMiss = 0;
			ObjectiveData.currentRun.wormNearMiss = 0;
			
			return true;
		}
		else 
		{
			if(updateDisplay)
			{
				addendum = " (" + (nearMissTarget - (ObjectiveData.runningTotals.wormNearMiss + ObjectiveData.currentRun.wormNearMiss)) + " to go)";
			}
		}
		
		return false;
	}
}

public class DistanceObjective : Objective
{		
	int targetDistance;
	int maxTimesHit;
	
	public DistanceObjective(string name, ObjectiveType type, string description, params System.Object[] values) :
		base(name, type, description, values)
	{}

	public override void Initialize()
	{
		base.Initialize ();
		
		// values[0] is the distance to reach and values[1] the most hits allowed, so at least two
		// values are needed.
		this.targetDistance = Convert.ToInt32(this.values[0]);
		this.maxTimesHit = Convert.ToInt32(this.values[1]);

		ObjectiveData.currentRun.distanceReached = 0;
		ObjectiveData.currentRun.numberOfTimesHit = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay = false)
	{
		base.Check(ref addendum, false);
		
		// Both conditions use only the current run: with a target of 1000 and a maximum of 0, a
		// run reaching 1200 with one hit fails.
		if(ObjectiveData.currentRun.numberOfTimesHit <= maxTimesHit && ObjectiveData.currentRun.distanceReached >= targetDistance)
		{
			ObjectiveData.currentRun.distanceReached = 0;
			ObjectiveData.currentRun.numberOfTimesHit = 0;
			
			return true;
		}

		return false;
	}
}

public class NoSteerObjective : Objective
{		
	double targetNoSteerDistance;
	
	public NoSteerObjective(string name, ObjectiveType type, string description, params System.Object[] values) :
		base(name, type, description, values)
	{}

	public override void Initialize()
	{
		base.Initialize ();
		
		this.targetNoSteerDistance = Convert.ToDouble(this.values[0]);
		
		ObjectiveData.currentRun.distanceNotSteering = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay = false)
	{
		base.Check(ref addendum, false);
		
		if(ObjectiveData.currentRun.distanceNotSteering >= targetNoSteerDistance)
		{
			ObjectiveData.currentRun.distanceNotSteering = 0;
			
			return true;
		}
		else if(updateDisplay)
		{
			// The remaining distance is rounded up: a target of 500 with 120.4 covered shows 380
			// to go.
			addendum = " (" + Mathf.CeilToInt((float)targetNoSteerDistance - ObjectiveData.currentRun.distanceNotSteering) + " to go)";
		}
		
		return false;
	}
}

public class ResObjective : Objective
{	
	private string[] strValues;
	
	public ResObjective(string name, ObjectiveType type, string description, params System.Object[] values) :
		base(name, type, description, values)
	{}

	public override void Initialize()
	{
		base.Initialize ();
		
		strValues = new string[this.values.Length];
		
		for(int i = 0; i < strValues.Length; i++)
		{
			strValues[i] = Convert.ToString(this.values[i]);
		}
		
		ObjectiveData.currentRun.itemsUsed = string.Empty;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay = false)
	{
		base.Check(ref addendum, false);
		
		// Any listed string found anywhere in itemsUsed completes the objective, because Contains
		// matches substrings; an empty record ends the loop and returns false.
		for(int i = 0; i < strValues.Length; i++)
		{
			if(string.IsNullOrEmpty(ObjectiveData.currentRun.itemsUsed))
			{
                ObjectiveData.currentRun.itemsUsed = string.Empty;
				break;
			}
			
			if(ObjectiveData.currentRun.itemsUsed.Contains(strValues[i]))
			{
                ObjectiveData.currentRun.itemsUsed = string.Empty;
                return true;
			}
		}
		
		return false;
	}
}

public class CompleteWithoutObjective : Objective
{	
	private string[] strValues;
	
	public CompleteWithoutObjective(string name, ObjectiveType type, string description, params System.Object[] values) :
		base(name, type, description, values)
	{}

	public override void Initialize()
	{
		base.Initialize ();
		
		strValues = new string[this.values.Length];
		
		for(int i = 0; i < strValues.Length; i++)
		{
			strValues[i] = Convert.ToString(this.values[i]);
		}
		
		ObjectiveData.currentRun.itemsUsed = string.Empty;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay = false)
	{
		base.Check(ref addendum, false);
		
		// The objective is judged only while the objective screen shows the end of a run.
		if(!(HudManager.GetActiveOverlay() is ObjectiveScreen) && !(HudManager.GetActiveUI() is ObjectiveScreen))
		{
			//objective screen is not being displayed
			return false;
		}
		
		if(ObjectiveScreen.mode != ObjectiveScreenMode.END_OF_RUN)
		{
			//quit early
			return false;
		}
		
		if(ObjectiveData.currentRun.itemsUsed == null)
		{
			ObjectiveData.currentRun.itemsUsed = string.Empty;
		}
		
		// Fails if any listed item was used this run or matches the selected wagon or drill;
		// otherwise, including when the list is empty, it returns true.
		for(int i = 0; i < strValues.Length; i++)
		{
			if(ObjectiveData.currentRun.itemsUsed.Contains(strValues[i]))
			{
				return false;
			}
		
			if(Player.StringToWagonType(strValues[i]) == Player.Singleton.selectedWagon)
			{
				//selected items for this check are actually equiped - you shouldn't get them!
				return false;
			}
			
			if(Player.StringToWagonType(strValues[i]) == Player.Singleton.selectedDrill)
			{
				//selected items for this check are actually equiped - you shouldn't get them!
				return false;
			}
		}
		
		return true;
	}
}
