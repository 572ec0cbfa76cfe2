/*
 * Options screen where each button flips the global sound effects or music flag and relabels its
 * child TextSprite. Back returns to StartUI.
 */
using UnityEngine;

public class OptionsMenu : UIScreen
{
	public HudElement sfx;
	public HudElement music;
	public HudElement back;
	
	protected override void StartFunction()
	{
		sfx.mouseReleased += ToggleSFX;
		music.mouseReleased += ToggleMusic;
		back.mouseReleased += Back;
		
		// Only the off state is written at start; with a flag on, the label keeps its existing
		// text.
		if(!SFX.Enabled)
			sfx.GetComponentInChildren<TextSprite>().SetText("SFX Off");
		
		if(!Music.Enabled)
			music.GetComponentInChildren<TextSprite>().SetText("Music Off");
		

        base.StartFunction();
	}
	
	void Back( object sender )
	{
        HudManager.ActivateUIScreen(typeof(StartUI));
	}
	
	void ToggleSFX( object sender )
	{
		SFX.Enabled = !SFX.Enabled;
		
		if( !SFX.Enabled )
			sfx.GetComponentInChildren<TextSprite>().SetText("SFX Off");
		else
			sfx.GetComponentInChildren<TextSprite>().SetText("SFX On");
	}
	
	void ToggleMusic( object sender )
	{
		Music.Enabled = !Music.Enabled;
		
		if( !Music.Enabled )
			music.GetComponentInChildren<TextSprite>().SetText("Music Off");
		else
			music.GetComponentInChildren<TextSprite>().SetText("Music On");
	}
}
