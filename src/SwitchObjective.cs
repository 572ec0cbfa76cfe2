/// <summary>
/// Met once the current run's lane switches reach the target read from values; a success zeroes
/// that count, and Initialize resets no counter.
/// </summary>
public class SwitchObjective : Objective {
	private int switchTarget = 0;
	public SwitchObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.switchTarget = System.Convert.ToInt32(this.values[0]);
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		
		if (ObjectiveData.currentRun.laneSwitches >= switchTarget)
        {
			ObjectiveData.currentRun.laneSwitches = 0;
            return true;
        }
		return false;
	}
}
