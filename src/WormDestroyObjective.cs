/// <summary>
/// Compares worms hit against a target read from values, counting the current run alone or the
/// current run plus the running total, as the single-run flag picks. Initialize zeroes both counts.
/// A cumulative success zeroes them again, while a cumulative miss reports the remainder when
/// updateDisplay is set.
/// </summary>
public class WormDestroyObjective : Objective {
	private int destroyTarget = 0;
	private bool singleRun = false;
	public WormDestroyObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.destroyTarget = System.Convert.ToInt32(this.values[0]);
		this.singleRun = System.Convert.ToBoolean(this.values[1]);
		
		//Reset
		ObjectiveData.currentRun.wormsHit = 0;
		ObjectiveData.runningTotals.wormsHit = 0;
	}
	
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		
		if (singleRun) //Only count things from the current run
		{
			// A single-run success leaves wormsHit as is and never sets the addendum.
			return ObjectiveData.currentRun.wormsHit >= destroyTarget;
		}
		else //Count everything
		{
			if(ObjectiveData.currentRun.wormsHit  + ObjectiveData.runningTotals.wormsHit >= destroyTarget)
			{
				ObjectiveData.currentRun.wormsHit = 0;
				ObjectiveData.runningTotals.wormsHit = 0;
	            return true;
	        }
			else
			{
				if(updateDisplay)
				{
					// Example: target 10 with 4 this run and 3 banked gives " (3 to go)".
					addendum = " (" + (destroyTarget - (ObjectiveData.currentRun.wormsHit + ObjectiveData.runningTotals.wormsHit)) + " to go)";
				}
				return false;
			}
		}
	}
}
