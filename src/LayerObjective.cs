/// <summary>
/// Met once the current run has passed at least the target number of layers read from values;
/// Initialize and each success reset the run's layer count to zero.
/// </summary>
public class LayerObjective : Objective {
	private int targetLayers = 0;
	public LayerObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();
		this.targetLayers = System.Convert.ToInt32(this.values[0]);
		
		//Reset
		ObjectiveData.currentRun.layersPassed = 0;
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		
		if (ObjectiveData.currentRun.layersPassed >= targetLayers)
        {
			ObjectiveData.currentRun.layersPassed = 0;
            return true;
        }
		return false;
	}
}
