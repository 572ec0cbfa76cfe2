/// <summary>
/// Options menu whose sound and music buttons toggle SFX.Enabled and Music.Enabled, log each change
/// as an event and switch the button animation to match, while the credits button moves the game to
/// the credits state. StartFunction sets both animations from the current settings before the base
/// setup and handler wiring.
/// </summary>
public class OptionsCollapsable : CollapsableMenu {
	public HudElement soundButton;
	public HudElement musicButton;
	public HudElement creditsButton;

	protected override void StartFunction()
	{
		if (!SFX.Enabled)
		{
			soundButton.PlayAnim("sfx_off");
		}
		else
		{
			soundButton.PlayAnim("sfx_on");
		}
		if (!Music.Enabled)
		{
			musicButton.PlayAnim("music_off");
		}
		else
		{
			musicButton.PlayAnim("music_on");
		}
		base.StartFunction();
		soundButton.mouseReleased += SoundButton;
		musicButton.mouseReleased += MusicButton;
		creditsButton.mouseReleased += Credits;
	}

	void SoundButton (object sender) {

		SFX.Enabled = !SFX.Enabled;
		if(!SFX.Enabled)
		{
			Global.LogEvent("Beta Data", "Sound Events", "SFX OFF", 0);
			soundButton.PlayAnim("sfx_off");
		}
		else
		{
			Global.LogEvent("Beta Data", "Sound Events", "SFX ON", 0);
			soundButton.PlayAnim("sfx_on");
		}
	}

	void MusicButton (object sender)
	{
		Music.Enabled = !Music.Enabled;
		if(!Music.Enabled)
		{
			Global.LogEvent("Beta Data", "Sound Events", "Music OFF", 0);
			musicButton.PlayAnim("music_off");
		}
		else
		{
			Global.LogEvent("Beta Data", "Sound Events", "Music ON", 0);
			musicButton.PlayAnim("music_on");
		}
	}
	
	void Credits (object sender) {
		GameState.SetState(GState.CREDITS);
	}
}
