/*
 * Static Hide and Show toggle the whole object tree of the instance that last ran Awake, and they
 * need that Awake to have run.
 */
using UnityEngine;

public class MenuEnvironment : MonoBehaviour
{
	static MenuEnvironment singleton;
	
	void Awake()
	{
		singleton = this;
	}
		
	public static void Hide()
	{
		singleton.gameObject.SetActiveRecursively(false);
	}
	
	public static void Show()
	{
		singleton.gameObject.SetActiveRecursively(true);		
	}
}
