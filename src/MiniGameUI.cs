/*
 * Shows the minigame gold counter and a cache-in button labelled with the remaining time times 30.
 * Pressing it during the minigame state pays that amount as gold, stops the minigame and opens the
 * end-of-run objective screen. Once the minigame starts, UpdateFunction hides the button, shows
 * the nugget and redraws the counter only when collected gold changes.
 */
using UnityEngine;

public class MiniGameUI : UIScreen
{
	public TextSprite goldCounter;
	
	public SpriteRoot goldNugget;
	
	public HudElement cacheInButton;
	
	private TextSprite cacheInText;
	
	public AudioClip cacheIn;
	
	private int shownGold;
	
	private bool visible;

	public override void Activate(bool overlay)
	{
		base.Activate(overlay);
		this.goldCounter.SetText(Minigame.GoldCollected.ToString());
		this.goldNugget.gameObject.active = false;
		this.cacheInText = this.cacheInButton.GetComponentInChildren<TextSprite>();
		// The label is the payout, truncated: a TimeLeft of 2.55 shows 76.
		this.cacheInText.SetText(string.Empty + (int)(Minigame.TimeLeft * 30f));
		// Removed first, so activations across runs leave one Cancelled handler.
		this.cacheInButton.mouseReleased -= this.Cancelled;
		this.cacheInButton.mouseReleased += this.Cancelled;
	}

	public override void Deactivate()
	{
		base.Deactivate();
		this.goldCounter.SetText(string.Empty);
		// Clearing visible lets the next minigame start show the nugget again.
		this.visible = false;
	}

	private void Cancelled(object sender)
	{
		// Presses made during a screen fade do nothing.
		if (BlackScreen.Fading)
		{
			return;
		}
		if (GameState.gameState == GState.MINIGAME)
		{
			SFX.Play(ref this.cacheIn);
			// The payout uses TimeLeft at press time, not the value shown when the screen was
			// activated.
			GoldManager.Gold += (int)(Minigame.TimeLeft * 30f);
			Player.Singleton.ClearSecondsCollected();
			Minigame.Stop();
			ObjectiveScreen.mode = ObjectiveScreenMode.END_OF_RUN;
			HudManager.ActivateOverlay(typeof(ObjectiveScreen));
		}
	}

	public override void UpdateFunction()
	{
		base.UpdateFunction();
		// While the objective overlay is up, the nugget and counter are blanked on every frame.
		if (HudManager.GetActiveOverlay() is ObjectiveScreen)
		{
			this.goldNugget.gameObject.active = false;
			this.goldCounter.SetText(string.Empty);
		}
		if (Minigame.Started && this.cacheInButton.gameObject.active)
		{
			this.cacheInButton.gameObject.SetActiveRecursively(false);
		}
		// visible latches on the first frame after the minigame starts; before that the counter
		// stays blank.
		if (Minigame.Started && !this.visible)
		{
			this.goldCounter.SetText(Minigame.GoldCollected.ToString());
			this.goldNugget.gameObject.active = true;
			this.visible = true;
			this.shownGold = Minigame.GoldCollected;
		}
		else if (!this.visible)
		{
			this.goldCounter.SetText(string.Empty);
		}
		// shownGold holds the last drawn value, so the text is set only when gold changes.
		if (this.shownGold != Minigame.GoldCollected)
		{
			this.goldCounter.SetText(Minigame.GoldCollected.ToString());
			this.shownGold = Minigame.GoldCollected;
		}
	}
}
