/// <summary>
/// Met once the current run's collected seconds reach the target read from values. Initialize and
/// each success zero that count; with updateDisplay, a miss reports the remainder, so target 30
/// with 12 collected gives " (18 to go)".
/// </summary>
public class SecondsObjective : Objective {
	private int secondTarget = 0;
	public SecondsObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.secondTarget = System.Convert.ToInt32(this.values[0]);
		
		//Reset
		ObjectiveData.currentRun.secondsCollected = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		
		if (ObjectiveData.currentRun.secondsCollected >= secondTarget)
        {
			ObjectiveData.currentRun.secondsCollected = 0;
            return true;
        }
		else
		{
			if(updateDisplay)
			{
				addendum = " (" + (secondTarget - ObjectiveData.currentRun.secondsCollected) + " to go)";
			}
			return false;
		}
	}
}
