/*
 * Shows a review prompt over the paused game, with yes, no and later buttons. StartFunction opens
 * it when ShouldAsk allows, judging by an ask counter and a last-asked day kept in PlayerPrefs.
 * Yes and no store flags that end all later prompts, and every button returns to the previous
 * screen and resumes the game.
 */
using System;
using UnityEngine;

public class RateScreen : UIScreen {

	public HudElement yes, no, later;
	public TextMesh question;
	
	internal static bool Visible = false;
	
	private int askCount = 0;
	private int TimesAsked
	{
		get
		{
			if(PlayerPrefs.HasKey("askCount"))
				askCount = PlayerPrefs.GetInt("askCount");
			return askCount;
		}
		set
		{
			askCount = value;
			PlayerPrefs.SetInt("askCount", askCount);
		}
	}
	/// <summary>
	/// Gives the day-of-year difference, wrapped across the year end: asked on day 360 and today is
	/// day 5 gives 5 - 360 + 365 = 10. If the prompt was never asked it gives 999.
	/// </summary>
	private int DaysSinceLastTimeAsked
	{
		get
		{
		    int today = DateTime.Now.DayOfYear;
		     
		    int days = 999;
		    if(PlayerPrefs.HasKey("lastDateAsked"))
		    {
		    	days = today - PlayerPrefs.GetInt("lastDateAsked");
		    	if(days < 0)
		    		days += 365;
		    }
		    
		    return days;
		}
	}
	
	protected override void StartFunction ()
	{
		base.StartFunction ();
		
		TextSize size = new TextSize(question);
		StringUtils.SetTextWordWrapped(question, size, "If you've enjoyed Gold Diggers, please review and help get more people into the game\n\nThanks!", 160);
	
		yes.mouseReleased += Yes;
		no.mouseReleased += No;
		later.mouseReleased += Later;
		
		if(ShouldAsk())
		{
			// The day is saved as soon as the prompt is scheduled, so choosing later still waits
			// out the 14 days.
			PlayerPrefs.SetInt("lastDateAsked", DateTime.Now.DayOfYear);
			Invoke("ShowRateScreen", 0.25f);
		}
	}
	
	private void Yes(object sender)
	{
		PlayerPrefs.SetInt("rated1.1", 1);
		Application.OpenURL("market://details?id=nl.privolix.GoldDiggers");
		HudManager.ActivateUIScreen(HudManager.previousUI);
		PauseManager.Resume();
	}
	private void No(object sender)
	{
		PlayerPrefs.SetInt("neverAsk1.1", 1);
		HudManager.ActivateUIScreen(HudManager.previousUI);
		PauseManager.Resume();
	}
	private void Later(object sender)
	{
		HudManager.ActivateUIScreen(HudManager.previousUI);
		PauseManager.Resume();
	}
	
	private void ShowRateScreen()
	{
		PauseManager.Pause(false, false);
		HudManager.ActivateUIScreen(typeof(RateScreen));
	}
	
	private bool ShouldAsk()
	{
		if(PlayerPrefs.HasKey("neverAsk1.1") || PlayerPrefs.HasKey("rated1.1"))
			return false;
		// The count is compared before its increment, and the increment is stored on every call
		// that passes the flag check, so the first seven such starts never ask.
		if(TimesAsked++ > 6 && DaysSinceLastTimeAsked > 14)
			return true;
		return false;
	}
	
	public override void Hide ()
	{
		base.Hide ();
		question.renderer.enabled = false;
		Visible = false;
	}
	
	public override void Show ()
	{
		base.Show ();
		question.renderer.enabled = true;
		Visible = true;
	}
}
