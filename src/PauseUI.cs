/*
 * Pause menu. Quit and retry start a black-screen fade whose callback clears and saves the
 * session, resets the player, unpauses and continues the fade; retry also sets StartUI.autoStart.
 * Resume only closes the menu and unpauses, with no fade.
 */
using UnityEngine;

public class PauseUI : UIScreen
{
	public HudElement quit;
    public HudElement retry;
	public HudElement resume;
	
	protected override void StartFunction()
	{
        base.StartFunction();
		
		quit.mouseReleased += Quit;
        retry.mouseReleased += Retry;
        resume.mouseReleased += Resume;
	}

	
	private void Quit(object sender)
	{
		// A click while a fade is already running does nothing.
		if (!BlackScreen.Fading)
		{
            BlackScreen.Fade(BackToStart);
		}	
	}
	
	private void BackToStart()
	{
        ObjectiveData.ClearAndSaveCurrentSession();

        Deactivate();
		
		Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

        PauseManager.Resume();

        BlackScreen.Continue();
	}
	
	private void AutoStart()
	{
        ObjectiveData.ClearAndSaveCurrentSession();

        Deactivate();

		Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

        PauseManager.Resume();

        BlackScreen.Continue();

        // Set after the fade continues, unlike ObjectiveScreen.AutoStart, which sets it before
        // activating StartUI.
        StartUI.autoStart = true;
	}

    private void Retry(object sender)
    {
        if (!BlackScreen.Fading)
        {
            BlackScreen.Fade(AutoStart);
        }
    }

	private void Resume(object sender)
	{
		Deactivate();
		
		PauseManager.Resume();
	}
}
