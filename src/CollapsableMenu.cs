using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Menu whose items fold out on a button tap and away on a second tap or Hide; menus lists all live ones.
/// </summary>
public class CollapsableMenu : MonoBehaviour
{
	public static List<CollapsableMenu> menus = new List<CollapsableMenu>();

	public HudElement button;
	public GameObject items;

	private bool open;

	public bool Open
	{
		get { return open; }
	}

	private void Awake()
	{
		menus.Add(this);
	}

	private void OnDestroy()
	{
		menus.Remove(this);
	}

	private void Start()
	{
		StartFunction();
	}

	protected virtual void StartFunction()
	{
		button.mouseReleased += Toggle;
	}

	private void Toggle(object sender)
	{
		if (open)
			Hide();
		else
		{
			open = true;
			items.SetActiveRecursively(true);
		}
	}

	public void Hide()
	{
		open = false;
		items.SetActiveRecursively(false);
	}
}
