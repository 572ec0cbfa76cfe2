/// <summary>
/// Compares collected gold against a target read from values, counting either the current run alone
/// or the current run plus the running total, as the single-run flag picks. Initialize zeroes both
/// gold counters.
/// </summary>
public class GoldObjective : Objective {
	private int goldTarget = 0;
	private bool singleRun = false;
	public GoldObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.goldTarget = System.Convert.ToInt32(this.values[0]);
		this.singleRun = System.Convert.ToBoolean(this.values[1]);
		ObjectiveData.runningTotals.goldCollected = 0;
		ObjectiveData.currentRun.goldCollected = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		// A single-run success leaves currentRun.goldCollected as is, and the remainder is shown
		// only while the objective screen is in pause mode.
		if (singleRun) //Only count things from the current run
		{
			if (ObjectiveData.currentRun.goldCollected >= goldTarget)
			{
				return true;
			}
			else if (ObjectiveScreen.mode == ObjectiveScreenMode.PAUSE)
			{
				addendum = " (" + (goldTarget - ObjectiveData.currentRun.goldCollected) + " to go)";
			}
			return false;
		}
		else //Count everything
		{
			if(ObjectiveData.runningTotals.goldCollected + ObjectiveData.currentRun.goldCollected >= goldTarget)
			{
				ObjectiveData.runningTotals.goldCollected = 0;
				ObjectiveData.currentRun.goldCollected = 0;
	            return true;
	        }
			else
			{
				// Example: target 100 with 60 banked and 30 this run gives " (10 to go)"; a
				// success zeroes both counters instead.
				addendum = " (" + (goldTarget - ObjectiveData.runningTotals.goldCollected - ObjectiveData.currentRun.goldCollected) + " to go)";
				return false;
			}
		}
	}
}
