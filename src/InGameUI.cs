/*
 * Runs the in-game HUD. At start it picks the phone or tablet control set (tablet only when
 * simulating a tablet in the editor) and hides it, then fades that set in over about a second each
 * time the screen is activated. Pausing can come from the pause button, the Escape key or the app
 * resuming; each path opens the objective screen in pause mode.
 */
using UnityEngine;

public class InGameUI : UIScreen
{
	public HudElement pauseButton;
	
	private HudElement[] bottomControls;
	
	public GameObject PhoneControls;
	
	public GameObject TabletControls;
	
	public GameObject[] textDisplays;
	
	private float fadeInTimer;
	
	private bool fadeIn;

	protected override void StartFunction()
	{
		base.StartFunction();
		if (Global.SIMULATE_TABLET && Application.isEditor)
		{
			// Both sets start with renderers off; the chosen set becomes visible only through the
			// fade that Activate starts.
			this.bottomControls = this.TabletControls.GetComponentsInChildren<HudElement>();
			foreach (HudElement hudElement in this.PhoneControls.GetComponentsInChildren<HudElement>())
			{
				hudElement.renderer.enabled = false;
			}
			foreach (HudElement control in this.bottomControls)
			{
				control.renderer.enabled = false;
			}
		}
		else
		{
			this.bottomControls = this.PhoneControls.GetComponentsInChildren<HudElement>();
			foreach (HudElement hudElement in this.TabletControls.GetComponentsInChildren<HudElement>())
			{
				hudElement.renderer.enabled = false;
			}
			foreach (HudElement control in this.bottomControls)
			{
				control.renderer.enabled = false;
			}
		}
		// The pause button is optional; the Unity object check skips the subscription when none is
		// assigned.
		if (this.pauseButton)
		{
			this.pauseButton.mouseReleased += this.Pause;
		}
	}

	public override void UpdateFunction()
	{
		base.UpdateFunction();
		// Alpha equals the elapsed time, so at 60 fps the controls become opaque after about 60
		// frames. Escape is ignored while the fade runs.
		if (this.fadeIn)
		{
			this.fadeInTimer += Time.deltaTime;
			// Clamping to 1 keeps the last color fully opaque and ends the fade.
			if (this.fadeInTimer > 1f)
			{
				this.fadeInTimer = 1f;
				this.fadeIn = false;
			}
			Color color = new Color(1f, 1f, 1f, this.fadeInTimer);
			foreach (HudElement hudElement in this.bottomControls)
			{
				hudElement.SetColor(color);
				hudElement.renderer.enabled = true;
			}
		}
		else if (HudManager.GetActiveUI() == this && !PauseManager.Paused && !(HudManager.GetActiveOverlay() is ObjectiveScreen) && !Player.Singleton.Dead && Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape pauses only when this screen is the active UI, the game is not paused, no
			// objective screen is shown and the player is alive.
			this.Pause(null);
		}
	}

	private void Pause(object sender)
	{
		// This guard keeps a second press from pausing again or reopening the overlay.
		if (!PauseManager.Paused)
		{
			PauseManager.Pause();
			ObjectiveScreen.mode = ObjectiveScreenMode.PAUSE;
			HudManager.ActivateOverlay(typeof(ObjectiveScreen));
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// A false pauseStatus means the app is resuming, so a started game comes back in the pause
		// menu unless the objective screen is already up.
		if (Player.Started && !pauseStatus && !(HudManager.GetActiveOverlay() is ObjectiveScreen))
		{
			this.Pause(null);
		}
	}

	public override void Activate()
	{
		base.Activate();
		foreach (GameObject gameObject in this.textDisplays)
		{
			gameObject.SetActiveRecursively(true);
		}
		foreach (HudElement hudElement in this.bottomControls)
		{
			// Controls start fully transparent; UpdateFunction raises the alpha and turns their
			// renderers back on.
			hudElement.SetColor(new Color(1f, 1f, 1f, 0f));
		}
		this.fadeInTimer = 0f;
		this.fadeIn = true;
	}

	public override void Show()
	{
		base.Show();
		// Only the set not in use is hidden: the phone controls when a tablet is simulated, else
		// the tablet controls.
		if (Global.SIMULATE_TABLET && Application.isEditor)
		{
			this.PhoneControls.SetActiveRecursively(false);
		}
		else
		{
			this.TabletControls.SetActiveRecursively(false);
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
		foreach (GameObject gameObject in this.textDisplays)
		{
			gameObject.SetActiveRecursively(false);
		}
		foreach (HudElement hudElement in this.bottomControls)
		{
			// Only renderers are turned off, so the next Activate can fade the same controls back
			// in.
			hudElement.renderer.enabled = false;
		}
	}
}
