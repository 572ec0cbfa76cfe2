/*
 * Lava objective whose target sign, read from values, picks the test: negative means the lava
 * section was completed with distanceThroughLavaLastEvent at zero, otherwise the current and
 * running lava distances must add up to the target. Initialize clears the completion flag and both
 * distances.
 */
using UnityEngine;

public class LavaObjective : Objective {
	private double lavaDistanceTarget = 0;
	public LavaObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.lavaDistanceTarget = System.Convert.ToDouble(this.values[0]);
		
		//Reset
		ObjectiveData.currentRun.lavaCompleted = false;
		ObjectiveData.currentRun.distanceThroughLava = 0;
		ObjectiveData.runningTotals.distanceThroughLava = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		if(lavaDistanceTarget < 0)
		{
			if (ObjectiveData.currentRun.lavaCompleted && ObjectiveData.currentRun.distanceThroughLavaLastEvent == 0) {
	            // Clearing the flag makes one completion report success only once.
	            ObjectiveData.currentRun.lavaCompleted = false;
	            return true;
			}
			else
			{
				return false;
			}
		}
		else if(ObjectiveData.currentRun.distanceThroughLava  + ObjectiveData.runningTotals.distanceThroughLava >= lavaDistanceTarget)
		{
			ObjectiveData.currentRun.distanceThroughLava = 0;
			ObjectiveData.runningTotals.distanceThroughLava = 0;
            return true;
        }
		else
		{
			if(updateDisplay)
			{
				// The remainder is rounded up: target 50 with 12.3 travelled gives " (38 to go)".
				addendum = " (" + Mathf.CeilToInt((float)(lavaDistanceTarget - (ObjectiveData.currentRun.distanceThroughLava + ObjectiveData.runningTotals.distanceThroughLava))) + " to go)";
			}
			return false;
		}
	}
}
