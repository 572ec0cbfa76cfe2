using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drop target for draggable HudElements: holds up to capacity of them in a row centred on itself.
/// </summary>
public class Container : MonoBehaviour
{
	public int capacity = 1;
	public Vector2 size = new Vector2(20f, 20f);
	public float spacing = 20f;

	private List<HudElement> elements = new List<HudElement>();

	public bool Full
	{
		get { return elements.Count >= capacity; }
	}

	/// <summary>
	/// True when the point lies in the size rectangle centred on the container.
	/// </summary>
	public bool CheckCollision(Vector2 position)
	{
		Vector3 p = transform.position;
		return new Rect(p.x - size.x * 0.5f, p.y - size.y * 0.5f, size.x, size.y).Contains(position);
	}

	public void Add(HudElement element)
	{
		elements.Add(element);
	}

	public void Remove(HudElement element)
	{
		elements.Remove(element);
	}

	/// <summary>
	/// Moves every element to its slot; with three elements and spacing 20 they sit at -20, 0, 20.
	/// </summary>
	public void Resort()
	{
		Vector3 p = transform.position;
		for (int i = 0; i < elements.Count; i++)
			elements[i].MoveTo(new Vector2(p.x + spacing * (i - (elements.Count - 1) * 0.5f), p.y));
	}
}
