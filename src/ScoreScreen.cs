/*
 * End-of-run screen that shows the distance travelled and offers retry or quit. Each fades to
 * black, resets the player and continues the fade, and retry also sets StartUI.autoStart. Audio
 * drops to a quarter while the screen is active and is restored when it deactivates.
 */
using UnityEngine;

public class ScoreScreen : UIScreen {

	public TextSprite text;
	public HudElement retry, quit;
	
	private float oldVolume = 0;
	
	protected override void StartFunction ()
	{	
		base.StartFunction ();
		
		retry.mouseReleased += (o) => { RetryFade(); };
		quit.mouseReleased += (o) => { ResetFade(); };
	}
	
	public override void Show ()
	{
		base.Show ();
		
		SetDistance((int)Ground.DistanceTravelled);
	}
	
	private void SetDistance(int distance)
	{
		// The value shown is a tenth of the distance, truncated, so 1234 shows 123.
		text.SetText(string.Empty + (int)(distance * .1f));
	}
	
	private void RetryFade(){ BlackScreen.Fade(Retry); }
	private void Retry()
	{
		StartUI.autoStart = true;
		Player.Singleton.Reset();
		
		BlackScreen.Continue();
	}
	
	private void ResetFade(){ BlackScreen.Fade(Reset); }
	private void Reset()
	{
		Player.Singleton.Reset();
		
		BlackScreen.Continue();
	}
	
	public override void Activate ()
	{
		base.Activate ();
		oldVolume = AudioListener.volume;
		AudioListener.volume *= .25f;
	}
	
	public override void Deactivate ()
	{
		text.SetText(string.Empty);
		AudioListener.volume = oldVolume;
		base.Deactivate ();
	}
}
