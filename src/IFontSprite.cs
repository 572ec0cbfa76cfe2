/// Minimal interface of a recyclable (pooled) Bitmap Font Sprite

using UnityEngine;

public interface IFontSprite
{
	/// <summary>
	/// Return the Packed Sprite
	/// </summary>
	PackedSprite	Sprite		{ get; }

	/// <summary>
	/// Optionaly change the displayed character (to optimize on texture switches)
	/// </summary>
	void SetLetter( char letter );

	/// <summary>
	/// Allow the font manger to deactivate the clone
	/// Return true if deactivation is allowed
	///
	/// If false, the manager will call future deactivation
	/// calls untill the font is allowed to deactivate
	/// </summary>
	bool Deactivate();

	/// <summary>
	/// Cache the transform
	/// </summary>
	Transform Transform { get; }

	/// <summary>
	/// Cache the gameObject
	/// </summary>
	GameObject gameObject { get; }
}
