/// <summary>
/// Objective met only on the end-of-run objective screen, when the current run's pilot differs from
/// the one in running totals and an objective screen is active.
/// </summary>
public class PilotObjective : Objective {
	public PilotObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) 
	{
		if(!(HudManager.GetActiveOverlay() is ObjectiveScreen) && !(HudManager.GetActiveUI() is ObjectiveScreen)) return false;
		//overlay loaded is an objective screen
		return ObjectiveScreen.mode == ObjectiveScreenMode.END_OF_RUN && !(ObjectiveData.currentRun.currentPilot == ObjectiveData.runningTotals.currentPilot);
	}
}
