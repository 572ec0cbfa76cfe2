using UnityEngine;

/// <summary>
/// Shows and hides the startup graphics object.
/// </summary>
public class StartupGraphics : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so Show and Hide work only after this object has awoken.
	/// </summary>
	private static StartupGraphics singleton;
	
	private void Awake () {
		singleton=this;
	}
	
	public static void Hide(){
		singleton.gameObject.SetActiveRecursively(false);
	}
	
	public static void Show(){
		singleton.gameObject.SetActiveRecursively(true);
	}
}
