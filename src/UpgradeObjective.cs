/// <summary>
/// Met when the inventory holds at least one of any item named in values. Initialize converts every
/// value to a string once, and Check stops at the first item found.
/// </summary>
public class UpgradeObjective : Objective {
	private string[] strValues;
	public UpgradeObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override void Initialize () {
		base.Initialize ();

		this.strValues = new string[this.values.Length];
		for(int i=0; i < this.strValues.Length; i++)
		{
			this.strValues[i] = System.Convert.ToString(this.values[i]);
		}
	}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) {
		base.Check(ref addendum, false);
		for(int i=0; i < this.strValues.Length; i++)
		{
			if (Inventory.ItemCount(this.strValues[i]) > 0) { return true; }
		}
		return false;
	}
}
