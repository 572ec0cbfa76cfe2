/*
 * Holds the current game state. SetState loads textures and shows or hides the player, the startup
 * graphics and the UI screen that belong to the new state.
 */
using UnityEngine;

/// <summary>
/// The game's current state; SetState switches to the screen and objects of the new state.
/// </summary>
public class GameState
{
	public static GState gameState = GState.STARTUP;

	public static void SetState(GState state)
	{
		// The previous state lets STARTUP unload the character select textures only when leaving
		// that screen.
		GState previous = gameState;
		gameState = state;
		// A state without a case here only updates gameState.
		switch (state)
		{
			case GState.CHARACTER_SELECT:
				TextureManager.Load(MaterialIndex.CHARACTER_SELECT);
				TextureManager.Load(MaterialIndex.CHARACTER_SELECT_ADDITIVE);
				Player.Singleton.Hide();
				StartupGraphics.Hide();
				HudManager.ActivateUIScreen(typeof(CharacterSelectUI));
				break;
			case GState.STARTUP:
				if (previous == GState.CHARACTER_SELECT)
				{
					TextureManager.Unload(MaterialIndex.CHARACTER_SELECT);
					TextureManager.Unload(MaterialIndex.CHARACTER_SELECT_ADDITIVE);
				}
				Player.Singleton.Show();
				StartupGraphics.Show();
				HudManager.ActivateUIScreen(typeof(StartUI));
				break;
			case GState.MINIGAME:
				TextureManager.Load(MaterialIndex.MINIGAME);
				Minigame.Show();
				Player.Singleton.Hide();
				StartupGraphics.Hide();
				HudManager.ActivateUIScreen(typeof(MiniGameUI));
				break;
			case GState.CREDITS:
				HudManager.ActivateUIScreen(typeof(CreditsUI));
				break;
		}
	}
}
