/// <summary>
/// Mother worm objective whose target sign, read from values, picks the test: negative counts near
/// misses across runs until they reach its absolute value, otherwise the run must complete the
/// mother worm with no hits and at most target boosts. Initialize zeroes the near-miss counters,
/// completion flag and boosts; a success resets the values of its branch except motherWormHits.
/// </summary>
public class MotherWormObjective : Objective {
	private int target;
	public MotherWormObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.target = System.Convert.ToInt32(this.values[0]);
		
		//Reset
		ObjectiveData.runningTotals.motherWormNearMiss = 0;
		ObjectiveData.currentRun.motherWormNearMiss = 0;
		ObjectiveData.currentRun.motherWormCompleted = false;
		ObjectiveData.currentRun.boostsUsed = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		
		// A target of 0 here needs a completed mother worm with no boosts and no hits.
		if(target < 0) 
		{
			if(ObjectiveData.runningTotals.motherWormNearMiss + ObjectiveData.currentRun.motherWormNearMiss >= -target)
			{
				ObjectiveData.runningTotals.motherWormNearMiss = 0;
				ObjectiveData.currentRun.motherWormNearMiss = 0;
		        return true;
			}
			else
			{
				if(updateDisplay)
				{
					// Example: target -3 with 1 banked and 1 this run gives " (1 to go)".
					addendum = " (" + (-target - (ObjectiveData.runningTotals.motherWormNearMiss + ObjectiveData.currentRun.motherWormNearMiss)) + " to go)";
				}
				return false;
			}
		}
		else if (ObjectiveData.currentRun.boostsUsed <= target && ObjectiveData.currentRun.motherWormCompleted && ObjectiveData.currentRun.motherWormHits == 0)
        {
			ObjectiveData.currentRun.motherWormCompleted = false;
			ObjectiveData.currentRun.boostsUsed = 0;
            return true;
        }
		return false;
	}
}
