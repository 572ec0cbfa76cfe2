using UnityEngine;

/// <summary>
/// The three characters on the select screen, in Character order; tapping an owned one chooses it, the others are greyed.
/// </summary>
public class CharacterSelect : MonoBehaviour
{
	private static readonly string[] names = { "blonde", "redhead", "richdude" };
	private static CharacterSelect singleton;

	public HudElement[] characters;

	private void Awake()
	{
		singleton = this;
	}

	private void Start()
	{
		for (int i = 0; i < characters.Length; i++)
			characters[i].mouseReleased += Select;
	}

	/// <summary>
	/// The blonde is always owned; the others once bought in the shop.
	/// </summary>
	private void Select(object sender)
	{
		for (int i = 0; i < characters.Length; i++)
			if (sender == characters[i] && (i == (int)Character.BLONDE || Inventory.ItemCount(names[i]) > 0))
			{
				Player.Singleton.SetDigger("digger_" + names[i]);
				UpdateCharacterColoring();
			}
	}

	/// <summary>
	/// Plays the chosen character's animation, as the screen is left.
	/// </summary>
	public static void PlayAnimation()
	{
		singleton.characters[(int)Player.Singleton.Character].animation.Play();
	}

	public static void UpdateCharacterColoring()
	{
		for (int i = 0; i < singleton.characters.Length; i++)
			singleton.characters[i].SetBaseColor(i == (int)Player.Singleton.Character ? Color.white : Color.gray);
	}
}
