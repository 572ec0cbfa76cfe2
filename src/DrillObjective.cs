/*
 * Objective met when the player's selected drill matches the selected wagon and is not the normal
 * one, checked only while an objective screen is the active overlay or UI.
 */
using UnityEngine;

public class DrillObjective : Objective {
	public DrillObjective(string name, ObjectiveType type, string description, params object[] values) : base(name, type, description, values) {}
	
	public override bool Check(ref string addendum, bool updateDisplay= false) 
	{
		if(!(HudManager.GetActiveOverlay() is ObjectiveScreen) && !(HudManager.GetActiveUI() is ObjectiveScreen))
			return false;
		Debug.LogError("Checking Drill Achievement");
		return (Player.Singleton.selectedDrill == Player.Singleton.selectedWagon && 
			Player.Singleton.selectedDrill != WagonType.NORMAL);
	}
}
