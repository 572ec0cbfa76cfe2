/*
 * Character select screen that returns to the startup state, at once on Escape while it is the
 * active UI, or through the back element after a sound, the character-select animation and a 1.5
 * second delay.
 */
using UnityEngine;

public class CharacterSelectUI : UIScreen {
	public HudElement back;
	
	public AudioClip selectSound;
	
	protected override void StartFunction()
	{
		base.StartFunction();
		
		back.mouseReleased += BackToStart;
	}
	
	/// <summary>
	/// Set on the first back press so later presses queue no second sound or delayed Back; Activate
	/// clears it.
	/// </summary>
	private bool goingback = false;
	void BackToStart(object sender)
	{
		if (!goingback)
		{
			SFX.Play(ref selectSound, 0.5f);
			CharacterSelect.PlayAnimation();
			Invoke("Back", 1.5f);
			goingback = true;
		}
	}
	
	public override void Activate ()
	{
		goingback = false;
		CharacterSelect.UpdateCharacterColoring();
		
		base.Activate();
	}
	
	public override void UpdateFunction ()
	{
		base.UpdateFunction();
		
		if((HudManager.GetActiveUI() == this) && Input.GetKeyUp(KeyCode.Escape)) {
			Back();
		}
	}
	
	void Back()
	{
		GameState.SetState(GState.STARTUP);
	}
}
