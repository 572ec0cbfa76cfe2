using UnityEngine;

/// <summary>
/// References of one consumable offered at the start of a run; StartupConsumables fills them.
/// </summary>
public class ConsumableButton : MonoBehaviour
{
	public PackedSprite icon;
	public TextMesh text;
	public TextMesh topLeft;
	public PackedSprite topNugget;
	public TextMesh topRight;
	public TextMesh bottom;
	/// <summary>
	/// The parts of the top row, hidden when no price text is given.
	/// </summary>
	public Transform[] additionals;
}
