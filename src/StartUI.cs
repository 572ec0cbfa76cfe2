/*
 * Drives the start screen. StartFunction wires button handlers. LateUpdate blinks the tap-to-start
 * label, hides it while any CollapsableMenu is open, and starts a run on a tap once a short delay
 * has passed. UpdateFunction handles auto-start and the Escape key. Activate and Deactivate
 * subscribe and unsubscribe the gold display. Activate also either reports a finished multiplayer
 * score or resyncs challenge and tournament data. Shop and character select stop the animation
 * before leaving. The shop path fades out, swaps texture sets, then activates ShopMenu.
 */
using UnityEngine;

/// <summary>
/// Start screen UI handling.
/// </summary>
public class StartUI : UIScreen 
{ 
	public HudElement start;
	public HudElement shop;
	public HudElement gameCenterButton;
	public HudElement grantooButton;
	private TextSprite tapToStart;
	
	public CollapsableMenu facebook;
	public CollapsableMenu options;
	public CollapsableMenu gamistry;
	public GameObject bg;
	public HudElement face;
	public AudioClip startSound;
	public AudioClip machineStartSound;
	public HudElement tfSDK;
	public TextSprite personalBest;
	public TextSprite currentGold;
	private bool stopAnimating;
	public static bool autoStart = false;

	#region Tournament vars

	/// <summary>
	/// These statics outlive the screen: StartTournamentMatch sets them, and Activate reads and
	/// clears them on return.
	/// </summary>
	internal static bool isTournamentRun;
	internal static bool isMutliplayer;

	internal static int score;

	#endregion

	private const float BLINK_TIME = 0.75f;
	private float blinkTimer;
	private bool blink = true;
	
	/// <summary>
	/// Taps are ignored until this counts below zero; Activate resets it to 0.5 seconds.
	/// </summary>
	private float waitTime = 0.5f;
	
	protected override void StartFunction()
	{ 
		base.StartFunction();
		shop.mouseReleased += Shop;
		face.mouseReleased += CharSelect;
		tfSDK.mouseReleased += TFFeedback;
	    // The start button gets no handler here; taps on it are read in LateUpdate through
	    // MouseInputManager.
	    grantooButton.mouseReleased += StartPropeller;

		tapToStart = start.GetComponentInChildren<TextSprite>();
		facebook.Hide();
		options.Hide();
		ChartBoostAndroid.cacheInterstitial(null);
	}

	private void PlayerAuthed() 
	{
		Achievements.GetAchievements();
	}

	private void PlayerNotAuthed(string playerName) {}
	private void AskForReview() {}

	private void StartPropeller(object sender)
	{
		GDPropellerListener.LaunchSDK();
	}

	public void StartTournamentMatch()
	{
		// A tournament ID of zero still starts a multiplayer run, but not a tournament run.
		if (GDPropellerListener.TournamentID != 0)
		{
			isTournamentRun = true;
			Player.Singleton.TournamentRun();
		}
		StartUI.isMutliplayer = true;
		StartUI.score = 0;
		StartFunc(null);
	}

    public void UpdateChallengeCount(int count)
    {
        grantooButton.GetComponent<GrantooButton>().SetChallengeCount(count);
    }

    #region Gold
    
    private void UpdateGold()
    {
        currentGold.SetText("" + GoldManager.Gold);
    }

	#endregion

    #region Minigame

	private void MiniGame(object sender)
	{
		// Calls CollectSecond twelve times on the player before switching the game state to
		// MINIGAME.
		for (int i = 0; i < 12; i++)
			Player.Singleton.CollectSecond();
		GameState.SetState(GState.MINIGAME);
	}

	#endregion

	private void TFFeedback(object sender)
	{
		TestFlightSDK.OpenFeedbackView();
	}

	public override void UpdateFunction()
	{
		base.UpdateFunction();

		//Press back to exit game
		if (!BlackScreen.Fading && autoStart && HudManager.GetActiveUI() == this)
		{
			autoStart = false;
			StartFunc(null);
		}
		if (!BlackScreen.Fading && HudManager.GetActiveUI() == this && Input.GetKeyUp(KeyCode.Escape))
		{
			bool skip = false;
			for (int i = 0; i < CollapsableMenu.menus.Count; i++)
			{
				if (CollapsableMenu.menus[i].Open)
				{
					skip = true;
					CollapsableMenu.menus[i].Hide();
				}
			}
			// Escape first closes any open menus, and only quits the application when none was
			// open.
			if (!skip)
				Application.Quit();
		}
	}

	private void StartFunc(object sender)
	{
		// Switches to the in-game UI, plays the two start sounds at their own volumes, and starts
		// the street music track.
		Application.targetFrameRate = 60;
		Ground.Go();
		HudManager.ActivateUIScreen(typeof(InGameUI));
		SFX.Play(ref startSound, 0.25f);
		SFX.Play(ref machineStartSound, 0.75f);
		Music.PlayTrack(MusicTrack.STREET);
	}
	
	private void LateUpdate()
	{
		// Animation halts once Shop or CharSelect set stopAnimating; Activate clears it again.
		if (HudManager.GetActiveUI() == this && !autoStart && !stopAnimating)
		{
			waitTime -= Time.deltaTime;
			if (start.gameObject.active)
			{
				//Blink tapToStart
				blinkTimer += Time.deltaTime;
				if (blinkTimer > BLINK_TIME)
				{
					// Subtracting keeps the overshoot: a timer at 0.8 becomes 0.05, so the 0.75
					// second rhythm does not drift.
					blinkTimer -= BLINK_TIME;
					blink = !blink;
					tapToStart.gameObject.SetActiveRecursively(blink);
				}
				//Hide start if menu open
				for (int i = 0; i < CollapsableMenu.menus.Count; i++)
					if (CollapsableMenu.menus[i].Open)
					{
						tapToStart.gameObject.SetActiveRecursively(blink);
						start.gameObject.SetActiveRecursively(false);
					}
			}
			else
			{
				bool skip = false;
				for (int i = 0; i < CollapsableMenu.menus.Count; i++)
					if (CollapsableMenu.menus[i].Open)
						skip = true;
				// The start button reappears only when every menu is closed.
				if (!skip)
					start.gameObject.SetActiveRecursively(true);
			}
			// While start is hidden, a tap closes the menus instead of starting a run.
			if (MouseInputManager.MouseReleased() && waitTime < 0f && !RateScreen.Visible)
			{
				if (start.gameObject.active)
					StartFunc(null);
				else
					for (int i = 0; i < CollapsableMenu.menus.Count; i++)
						CollapsableMenu.menus[i].Hide();
			}
		}
	}
	
	private void Shop(object sender)
	{
		if (!BlackScreen.Fading)
		{
			// The screen change happens in ToShop, which runs as the fade callback.
			BlackScreen.Fade(new CallBack(ToShop));
			tapToStart.gameObject.SetActiveRecursively(false);
			stopAnimating = true;
		}
	}

	private void ToShop()
	{
		// Main-page and in-game textures are unloaded before the shop textures load. ShopMenu is
		// activated only after this, and BlackScreen.Continue ends the fade.
		TextureManager.Unload(MaterialIndex.UI_MAINPAGE);
		TextureManager.Unload(MaterialIndex.UI_INGAME);
		TextureManager.Unload(MaterialIndex.SIDE_MOUNTAINS);
		TextureManager.Unload(MaterialIndex.DIRT);
		TextureManager.Unload(MaterialIndex.DIRT_SCREENMAPPED);
		TextureManager.Unload(MaterialIndex.BASEPROPS);
		TextureManager.Unload(MaterialIndex.BASEPROPS_DOUBLE);
		TextureManager.Unload(MaterialIndex.BASEPROPS_ADDITIVE);
		TextureManager.Unload(MaterialIndex.CAVE);
		TextureManager.Unload(MaterialIndex.ENEMIES);
		TextureManager.Unload(MaterialIndex.MOTHER_WORM);
		TextureManager.Unload(MaterialIndex.SPECIAL_PICKUP);
		TextureManager.Unload(MaterialIndex.DRILL_PARTICLES);
		TextureManager.Unload(MaterialIndex.BLACKBARS);
		TextureManager.Load(MaterialIndex.SHOP_BG);
		TextureManager.Load(MaterialIndex.SHOP_ICONS);
		TextureManager.Load(MaterialIndex.SHOP_ICONS_DOUBLE);
		TextureManager.Load(MaterialIndex.SHOP_KADER);
		TextureManager.Load(MaterialIndex.SHOP_UI);

		HudManager.ActivateUIScreen(typeof(ShopMenu));
		MenuEnvironment.Hide();
		BlackScreen.Continue();	
	}
	
	private void CharSelect(object sender)
	{
		if (!BlackScreen.Fading)
		{
			GameState.SetState(GState.CHARACTER_SELECT);
			stopAnimating = true;
			tapToStart.gameObject.SetActiveRecursively(false);
		}
	}

	public override void Hide()
	{
		for (int i = 0; i < CollapsableMenu.menus.Count; i++)
			CollapsableMenu.menus[i].Hide();
		personalBest.SetText("");
		personalBest.gameObject.SetActiveRecursively(false);
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
		// Defaults to 0 when no cloud value exists, shown as "0m".
		int best = Cloud.HasKey("personalBest") ? Cloud.GetInt("personalBest") : 0;
		personalBest.SetText(best + "m");
		personalBest.gameObject.SetActiveRecursively(true);
		// Characters without a case leave the face animation unchanged.
		switch (Player.Singleton.Character)
		{
			case Character.BLONDE:
				face.PlayAnim("blonde_shop");
				break;
			case Character.REDHEAD:
				face.PlayAnim("redhead_shop");
				break;
			case Character.RICHDUDE:
				face.PlayAnim("richdude_shop");
				break;
		}
		for (int i = 0; i < CollapsableMenu.menus.Count; i++)
			CollapsableMenu.menus[i].Hide();
		// During auto-start every element is hidden, so nothing shows before the run begins.
		if (autoStart)
		{
			start.gameObject.SetActiveRecursively(false);
			facebook.gameObject.SetActiveRecursively(false);
			options.gameObject.SetActiveRecursively(false);
			shop.gameObject.SetActiveRecursively(false);
			gamistry.gameObject.SetActiveRecursively(false);
			face.gameObject.SetActiveRecursively(false);
			if (gameCenterButton)
			    gameCenterButton.gameObject.SetActiveRecursively(false);
			bg.SetActiveRecursively(false);
			tfSDK.gameObject.SetActiveRecursively(false);
			personalBest.gameObject.SetActiveRecursively(false);
			grantooButton.gameObject.SetActiveRecursively(false);
		}
	}

	public override void Activate()
	{
		waitTime = 0.5f;
		stopAnimating = false;
		if (tapToStart != null)
			tapToStart.gameObject.SetActiveRecursively(false);
		// Paired with the removal in Deactivate so the handler is not added twice across visits.
		GoldManager.goldChanged += UpdateGold;
		UpdateGold();
	    // A nonzero multiplayer score is sent back through the SDK and the tournament flags are
	    // reset. Otherwise the challenge count is hidden and fresh data is synced.
	    if (isMutliplayer && score != 0)
		{
			GDPropellerListener.LaunchSDKWithResult(score);
		    isTournamentRun = false;
            isMutliplayer = false;
	        score = 0;
		}
        else
        {
            // Hide challenge count UI only when we're not reporting a multiplayer result
            grantooButton.GetComponent<GrantooButton>().HideChallengeCount();
            // Syncs challenges and TournamentID when returning to the main menu
            PropellerSDK.SyncChallengeCounts();
            PropellerSDK.SyncTournamentInfo();
        }
		base.Activate();
	}

	public override void Deactivate()
	{
		GoldManager.goldChanged -= UpdateGold;
		base.Deactivate();
	}
}
