/*
 * Runs the pause or end-of-run objectives overlay as a frame-driven state machine. UpdateFunction
 * calls whatever delegate updateFunction holds, and each step swaps in the next one when its
 * shared timer runs out. After activation the bars and background fade in, then the entries slide
 * back while the distance counts up. At end of run, each completed objective is flashed, paid 150
 * gold and replaced. Finished then shows the buttons. The Quit, Retry and Upgrade handlers start a
 * black-screen fade whose callback swaps texture sets and activates the next screen.
 */
using System;
using UnityEngine;

public class ObjectiveScreen : UIScreen
{
	/// <summary>
	/// Chooses the behaviour of the whole overlay: PAUSE lets Escape resume, keeps the game paused
	/// and shows the resume button. END_OF_RUN lets Escape quit, rewards completed objectives with
	/// animation and may show upgrade.
	/// </summary>
	public static ObjectiveScreenMode mode = ObjectiveScreenMode.END_OF_RUN;

    /// <summary>
    /// Forwards to the singleton's entries, so it needs an instance that has already run Awake;
    /// with none, _singleton is null and any access throws.
    /// </summary>
    public static ObjectiveEntry[] Objectives
    {
        get { return _singleton.entries; }
        set { _singleton.entries = value; }
    }
	
	/// <summary>
	/// Seconds between repeated plays of countSource while gold is counted, about 13 plays per
	/// second.
	/// </summary>
	private const float COUNT_PLAY_TIME = 0.075f;

	private static ObjectiveScreen _singleton;
	
	public HudElement quit;
	public HudElement retry;
	public HudElement resume;
	public HudElement upgrade;
    public HudElement shine;
	public ObjectiveEntry[] entries;
	
	public SpriteRoot bg;
	public SpriteRoot top;
	public SpriteRoot bot;
	
	public TextSprite distance;
	
	public TextSprite goldCounter;
	
	public SpriteRoot goldNugget;
	
	public AudioClip cacheIn;
	
	public AudioSource countSource;
	
	/// <summary>
	/// The first FadeIn writes the gold text 0.01 s later through MoveGoldCounter; later
	/// activations write it at once.
	/// </summary>
	private bool firstTimeGoldCounter = true;
	
	/// <summary>
	/// The current per-frame step; null means idle, and only then is Escape handled.
	/// </summary>
	private Delegate updateFunction;
	/// <summary>
	/// WaitASecond runs oneTimeFunction once after its second, then switches updateFunction to
	/// nextFunction.
	/// </summary>
	private Delegate oneTimeFunction;
	private Delegate nextFunction;
	/// <summary>
	/// Progress of the current step, normally 0 to 1; each step resets it before handing over, and
	/// steps that scale deltaTime by 2 finish in half a second.
	/// </summary>
	private float timer;
	
	/// <summary>
	/// Only the alpha is ever changed; as a default-initialized struct its RGB stays 0, so the
	/// background tint is black at alpha 0 to 0.65.
	/// </summary>
	private Color bgColor;
	
	/// <summary>
	/// End positions are the bars' layout positions captured on the first PrepareFadein; start
	/// positions are those moved off by one sprite height.
	/// </summary>
	private Vector3 topStartPosition;
	private Vector3 topEndPosition;
	private Vector3 botStartPosition;
	private Vector3 botEndPosition;
	
	/// <summary>
	/// Ensures the end positions are captured only once. FadeOut leaves the bars at their start
	/// positions, so capturing again would push them off a second time.
	/// </summary>
	private bool stored;
	
	/// <summary>
	/// Index of the entry currently being rewarded and replaced.
	/// </summary>
	private int objIndex;
	/// <summary>
	/// GoldManager.Gold before and after the 150-gold reward, interpolated by
	/// ShowGoldForCompletion.
	/// </summary>
	private int startGold;
	private int endGold;
	
	/// <summary>
	/// While true, PlayCount keeps rescheduling itself.
	/// </summary>
	private bool shouldPlayCount;

	/// <summary>
	/// Distance that MoveObjectives counts up to and multiplayer reports as score;
	/// PrepareMoveObjectives overwrites it before either use.
	/// </summary>
	private int targetValue = 1234;
	
    /// <summary>
    /// Registers this instance for the static Objectives property and fixes the count sound at
    /// quarter volume.
    /// </summary>
    void Awake()
    {
        _singleton = this;

        countSource.volume = 0.25f;
    }
	
	/// <summary>
	/// Hooks up the four buttons and fills each entry with its active objective and type icon.
	/// entries must have at least as many elements as ActiveObjectives, or the indexing throws.
	/// </summary>
	protected override void StartFunction()
	{
		quit.mouseReleased += Quit;
		retry.mouseReleased += Retry;
		resume.mouseReleased += Resume;
		upgrade.mouseReleased += Upgrade;
		
		for (int i = 0; i < ObjectiveData.ActiveObjectives.Length; i++)
		{
			entries[i].SetObjective(ObjectiveData.ActiveObjectives[i]);
			
			entries[i].icon.PlayAnim(Objective.TypeToIconIndex(ObjectiveData.ActiveObjectives[i].type));
		}
		
		base.StartFunction();
	}
	
	public override void UpdateFunction()
	{
		base.UpdateFunction();

        // Every 60th frame (about once a second at 60 fps), pauses again if this PAUSE overlay is
        // showing but the game has been unpaused.
        if (Time.frameCount % 60 == 0 && HudManager.GetActiveOverlay() == this && !PauseManager.Paused && mode == ObjectiveScreenMode.PAUSE)
        {
            PauseManager.Pause();
        }

		// While a step is running, it owns the frame and Escape is ignored.
		if (updateFunction != null)
		{
			updateFunction();
		}
		else 
		{
			if (HudManager.GetActiveOverlay() == this)
			{
				// Escape acts only when this is the active overlay and the game is paused or the
				// run has ended.
				if (PauseManager.Paused || mode == ObjectiveScreenMode.END_OF_RUN)
				{
					if (Input.GetKeyUp(KeyCode.Escape))
					{
						switch (mode)
						{
							case ObjectiveScreenMode.END_OF_RUN:
							{
								Quit(null);
								break;
							}
							case ObjectiveScreenMode.PAUSE:
							{
								Resume(null);
								break;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// In PAUSE mode the abandoned session is logged with a tenth of the distance, and completed
	/// objectives are rewarded before the session is cleared. At end of run the session is cleared
	/// and an interstitial is cached.
	/// </summary>
	private void Quit(object sender)
	{
        if (mode == ObjectiveScreenMode.PAUSE)
        {
            Global.LogEvent("Beta Data", "Abandoned Sessions", "Quit", (int)(Ground.DistanceTravelled / 10.0f));
            ObjectiveData.RewardCompletedObjectives();
            ObjectiveData.ClearAndSaveCurrentSession();
        }
        else
        {
            ObjectiveData.ClearAndSaveCurrentSession();
			ChartBoostAndroid.cacheInterstitial();
        }

        // Counts quits in PlayerPrefs only while the player is alive. A checkpoint is passed when
        // the new count is exactly 10, 50, 100, 250, 500 or 1000; for example, the tenth quit
        // passes the first one.
        if (!Player.Singleton.Dead)
        {
            int quits = 0;

            if (PlayerPrefs.HasKey("quits"))
            {
                quits = PlayerPrefs.GetInt("quits");
            }

            quits += 1;

            PlayerPrefs.SetInt("quits", quits);

            if (quits == 10)
            {
                TestFlightSDK.PassCheckpoint("Quit 10 Times");
            }

            if (quits == 50)
            {
                TestFlightSDK.PassCheckpoint("Quit 50 Times");
            }

            if (quits == 100)
            {
                TestFlightSDK.PassCheckpoint("Quit 100 Times");
            }

            if (quits == 250)
            {
                TestFlightSDK.PassCheckpoint("Quit 250 Times");
            }

            if (quits == 500)
            {
                TestFlightSDK.PassCheckpoint("Quit 500 Times");
            }

            if (quits == 1000)
            {
                TestFlightSDK.PassCheckpoint("Quit 1000 Times");
            }
        }
        
        // From the minigame the fade ends in MiniToStart, otherwise in BackToStart. If a fade is
        // already running, only this screen change is skipped; the session and counter work above
        // has already happened.
        if (HudManager.GetActiveUI() is MiniGameUI)
        {
            if (!BlackScreen.Fading)
            {
                BlackScreen.Fade(MiniToStart);
            }
        }
        else if (!BlackScreen.Fading)
        {
           BlackScreen.Fade(BackToStart);
        }
	}
	
	/// <summary>
	/// Starts the fade to the shop unless one is already running.
	/// </summary>
	private void Upgrade(object sender)
	{
        if (!BlackScreen.Fading)
        {
            BlackScreen.Fade(ToShop);
        }
	}
	
	/// <summary>
	/// Fade callback into the shop: it resets the player only when coming from the in-game UI, and
	/// clears the session only at end of run. It swaps texture sets and ends by calling
	/// BlackScreen.Continue, as every fade callback here does.
	/// </summary>
	private void ToShop()
	{		
		Deactivate();
		
		if (HudManager.GetActiveUI() is InGameUI)
		{
			Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		}

        if (mode != ObjectiveScreenMode.PAUSE)
        {
            ObjectiveData.ClearAndSaveCurrentSession();
			ChartBoostAndroid.cacheInterstitial();
        }

        // The gameplay and minigame materials are unloaded before the shop materials are loaded,
        // so both sets are not held at once.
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
        TextureManager.Unload(MaterialIndex.MINIGAME);
        TextureManager.Unload(MaterialIndex.MINIGAME_TEXT);
        TextureManager.Unload(MaterialIndex.MAGNET_ANIMATION);

        TextureManager.Load(MaterialIndex.SHOP_BG);
        TextureManager.Load(MaterialIndex.SHOP_ICONS);
        TextureManager.Load(MaterialIndex.SHOP_ICONS_DOUBLE);
        TextureManager.Load(MaterialIndex.SHOP_KADER);
        TextureManager.Load(MaterialIndex.SHOP_UI);
        TextureManager.Load(MaterialIndex.VEHICLES);
        TextureManager.Load(MaterialIndex.CHARACTER_FACES);
        TextureManager.Load(MaterialIndex.CHARACTER_FACES_DOUBLE);
        
        HudManager.ActivateUIScreen(typeof(ShopMenu));
        
        MenuEnvironment.Hide();

        BlackScreen.Continue();
	}
	
	/// <summary>
	/// Fade callback out of the minigame: hides it, shows the start screen, player and startup
	/// graphics, and sets the STARTUP state. Unused assets are released and a GC runs between
	/// unloading the minigame texture and loading the gameplay set.
	/// </summary>
	private void MiniToStart()
	{
		Deactivate();
		
		Minigame.Hide();
		HudManager.ActivateUIScreen(typeof(StartUI));
		Player.Singleton.Show();
		StartupGraphics.Show();

        TextureManager.Unload(MaterialIndex.MINIGAME);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        TextureManager.Load(MaterialIndex.UI_MAINPAGE);
        TextureManager.Load(MaterialIndex.SIDE_MOUNTAINS);
        TextureManager.Load(MaterialIndex.BASEPROPS);
        TextureManager.Load(MaterialIndex.BASEPROPS_DOUBLE);
        TextureManager.Load(MaterialIndex.BASEPROPS_ADDITIVE);
        TextureManager.Load(MaterialIndex.CHARACTER_FACES);
        TextureManager.Load(MaterialIndex.CHARACTER_FACES_DOUBLE);
        TextureManager.Load(MaterialIndex.CAVE);
        TextureManager.Load(MaterialIndex.ENEMIES);
        TextureManager.Load(MaterialIndex.MOTHER_WORM);
        TextureManager.Load(MaterialIndex.SPECIAL_PICKUP);
        TextureManager.Load(MaterialIndex.DRILL_PARTICLES);
        TextureManager.Load(MaterialIndex.VEHICLES);
        TextureManager.Load(MaterialIndex.VEHICLES_COLORIZED);
        TextureManager.Load(MaterialIndex.SHOP_ICONS);
        TextureManager.Load(MaterialIndex.SHOP_ICONS_DOUBLE);
        TextureManager.Load(MaterialIndex.BLACKBARS);
        TextureManager.Load(MaterialIndex.MAGNET_ANIMATION);
        TextureManager.Load(MaterialIndex.WORM_WARNING);

        BlackScreen.Continue();

        GameState.gameState = GState.STARTUP;
	}
	
	/// <summary>
	/// Mirror of MiniToStart: unloads the gameplay set, collects, loads the minigame and menu set,
	/// unpauses, then shows the minigame UI and sets the MINIGAME state.
	/// </summary>
	private void ToMiniGame()
	{
		Deactivate();
		
		Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

        TextureManager.Unload(MaterialIndex.UI_MAINPAGE);
        TextureManager.Unload(MaterialIndex.SIDE_MOUNTAINS);
        TextureManager.Unload(MaterialIndex.BASEPROPS);
        TextureManager.Unload(MaterialIndex.BASEPROPS_DOUBLE);
        TextureManager.Unload(MaterialIndex.BASEPROPS_ADDITIVE);
        TextureManager.Unload(MaterialIndex.CHARACTER_FACES);
        TextureManager.Unload(MaterialIndex.CHARACTER_FACES_DOUBLE);
        TextureManager.Unload(MaterialIndex.CAVE);
        TextureManager.Unload(MaterialIndex.ENEMIES);
        TextureManager.Unload(MaterialIndex.MOTHER_WORM);
        TextureManager.Unload(MaterialIndex.SPECIAL_PICKUP);
        TextureManager.Unload(MaterialIndex.DRILL_PARTICLES);
        TextureManager.Unload(MaterialIndex.VEHICLES);
        TextureManager.Unload(MaterialIndex.VEHICLES_COLORIZED);
        TextureManager.Unload(MaterialIndex.BLACKBARS);
        TextureManager.Unload(MaterialIndex.MAGNET_ANIMATION);
        TextureManager.Unload(MaterialIndex.WORM_WARNING);
        
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
       
        TextureManager.Load(MaterialIndex.MINIGAME);
        TextureManager.Load(MaterialIndex.MINIGAME_TEXT);
        TextureManager.Load(MaterialIndex.SHOP_ICONS_DOUBLE);
        TextureManager.Load(MaterialIndex.MENU_BG);
        TextureManager.Load(MaterialIndex.MENU_ENVIRONMENT);
        TextureManager.Load(MaterialIndex.MENU_TREES1);
        TextureManager.Load(MaterialIndex.MENU_TREES2);
        TextureManager.Load(MaterialIndex.LOGO_SPRITE);
        
        PauseManager.Resume();
		Minigame.Show();
		HudManager.ActivateUIScreen( typeof(MiniGameUI) );
		Player.Singleton.Hide();
		StartupGraphics.Hide();

        BlackScreen.Continue();

        GameState.gameState = GState.MINIGAME;
	}
	
	/// <summary>
	/// Same session handling and alive-only counting as Quit, under the "retries" key with the same
	/// checkpoint counts.
	/// </summary>
	private void Retry(object sender)
	{
        if (mode == ObjectiveScreenMode.PAUSE)
        {
            ObjectiveData.RewardCompletedObjectives();
            ObjectiveData.ClearAndSaveCurrentSession();
            Global.LogEvent("Beta Data", "Abandoned Sessions", "Retry", (int)(Ground.DistanceTravelled / 10.0f));
        }
        else
        {
            ObjectiveData.ClearAndSaveCurrentSession();
			ChartBoostAndroid.cacheInterstitial();
        }

        if (!Player.Singleton.Dead)
        {
            int retries = 0;

            if (PlayerPrefs.HasKey("retries"))
            {
                retries = PlayerPrefs.GetInt("retries");
            }

            retries += 1;

            PlayerPrefs.SetInt("retries", retries);

            switch (retries)
            {
                case 10:
                    TestFlightSDK.PassCheckpoint("Retried 10 Times");
                    break;
                case 50:
                    TestFlightSDK.PassCheckpoint("Retried 50 Times");
                    break;
                case 100:
                    TestFlightSDK.PassCheckpoint("Retried 100 Times");
                    break;
                case 250:
                    TestFlightSDK.PassCheckpoint("Retried 250 Times");
                    break;
                case 500:
                    TestFlightSDK.PassCheckpoint("Retried 500 Times");
                    break;
                case 1000:
                    TestFlightSDK.PassCheckpoint("Retried 1000 Times");
                    break;
            }
        }
        
        // From the minigame, both autoStart flags are set before fading to MiniToStart; otherwise
        // the fade ends in AutoStart.
        if (HudManager.GetActiveUI() is MiniGameUI)
        {
            if (!BlackScreen.Fading)
            {
                Minigame.autoStart = true;
                StartUI.autoStart = true;

                BlackScreen.Fade(MiniToStart);
            }
        }
        else if (!BlackScreen.Fading)
        {
            BlackScreen.Fade(AutoStart);
        }
	}
	
	/// <summary>
	/// Snaps the overlay to its fully shown state (alpha 0.65, timer 1, bars at end positions) and
	/// hides the buttons, gold and distance. FadeOut then runs it back down. It restores the 60 fps
	/// that Finished lowers to 30.
	/// </summary>
	private void Resume(object sender)
	{
        Application.targetFrameRate = 60;

		timer = 0;
		updateFunction = FadeOut;
		
        goldNugget.gameObject.SetActiveRecursively(false);
        
        goldCounter.SetText(string.Empty);
		
		quit.gameObject.SetActiveRecursively(false);
		retry.gameObject.SetActiveRecursively(false);
		resume.gameObject.SetActiveRecursively(false);
		
		distance.gameObject.active = false;
		
		bgColor.a = 0.65f;
		// FadeOut counts down from here, so this overrides the earlier reset to 0.
		timer = 1;
		bg.SetColor(bgColor);
		
		top.transform.position = topEndPosition;
		bot.transform.position = botEndPosition;
	}
	
	/// <summary>
	/// Reverses the fade-in over half a second. The bars move only while timer falls from 1 to
	/// 0.75; Lerp clamps timeUp, and timer 0.875 gives the halfway point. Entry i leaves while
	/// timer falls from 0.25·(i+1) to 0.25·i, so with four entries the last leaves first and entry
	/// 0 leaves last.
	/// </summary>
	private void FadeOut()
	{
		timer -= Time.deltaTime * 2;
		
		bgColor.a = timer * 0.65f;
		bg.SetColor(bgColor);
		
		float timeUp = (timer - 0.75f) * 4;
		
		top.transform.position = Vector3.Lerp(topStartPosition, topEndPosition, timeUp);
		bot.transform.position = Vector3.Lerp(botStartPosition, botEndPosition, timeUp);
		
		Vector3 position;
		for (int i = 0; i < entries.Length; i++)
		{
			timeUp = (timer - i * 0.25f) * 4;
			
			position = entries[i].transform.position;
			
			position.x = Mathf.Lerp(-200.0f, 0.0f, timeUp);
			
			entries[i].transform.position = position;
		}
		
		// On reaching zero, unpauses and clears the step so the frame goes idle.
		if (timer <= 0)
		{
			ResumeFromPause();
			
			updateFunction = null;
		}
	}
	
	/// <summary>
	/// Expects an InGameUI in the scene; with none, the cast gives null and Show throws.
	/// </summary>
	private void ResumeFromPause()
	{
		Deactivate();
		
		PauseManager.Resume();

        ((InGameUI)FindObjectOfType(typeof(InGameUI))).Show();
	}
	
	/// <summary>
	/// Fade callback to the start screen: unloads the objective icons that PrepareMoveObjectives
	/// loaded and loads the menu set.
	/// </summary>
	private void BackToStart()
	{
		Deactivate();

		HudManager.ActivateUIScreen(typeof(StartUI));

		Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

        PauseManager.Resume();

        TextureManager.Unload(MaterialIndex.OBJECTIVE_ICONS);
        TextureManager.Load(MaterialIndex.MENU_BG);
        TextureManager.Load(MaterialIndex.MENU_ENVIRONMENT);
        TextureManager.Load(MaterialIndex.MENU_TREES1);
        TextureManager.Load(MaterialIndex.MENU_TREES2);
        TextureManager.Load(MaterialIndex.LOGO_SPRITE);
        TextureManager.Load(MaterialIndex.UI_MAINPAGE);

        BlackScreen.Continue();
	}
	
	/// <summary>
	/// Same as BackToStart, except it sets StartUI.autoStart before the start screen is activated.
	/// </summary>
	private void AutoStart()
	{
		Deactivate();
		
        StartUI.autoStart = true;

		HudManager.ActivateUIScreen(typeof(StartUI));

		Player.Singleton.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);

        PauseManager.Resume();

        TextureManager.Unload(MaterialIndex.OBJECTIVE_ICONS);
        TextureManager.Load(MaterialIndex.MENU_BG);
        TextureManager.Load(MaterialIndex.MENU_ENVIRONMENT);
        TextureManager.Load(MaterialIndex.MENU_TREES1);
        TextureManager.Load(MaterialIndex.MENU_TREES2);
        TextureManager.Load(MaterialIndex.LOGO_SPRITE);
        TextureManager.Load(MaterialIndex.UI_MAINPAGE);

        BlackScreen.Continue();
	}
	
	/// <summary>
	/// Both Activate overloads run the base activation, then reset and start the intro sequence.
	/// </summary>
	public override void Activate(bool overlay)
	{
		base.Activate(overlay);
		
		Activated();
	}
	
	public override void Activate()
	{
		base.Activate();
		
		Activated();
	}
	
	/// <summary>
	/// Besides the base deactivation, hides the nugget and empties the gold and distance text, so
	/// the next activation starts blank.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		
        goldNugget.gameObject.SetActiveRecursively(false);
        goldCounter.SetText(string.Empty);

        distance.SetText(string.Empty);
    }
	
	/// <summary>
	/// Hides every button, the gold display and the distance, and refreshes the entries from
	/// ActiveObjectives. It pushes each entry 250 units along its negative x and hides the bars and
	/// background. PrepareFadein then starts 0.1 s later through a by-name Invoke.
	/// </summary>
	private void Activated()
	{
        goldCounter.SetText(string.Empty);

        goldNugget.gameObject.SetActiveRecursively(false);

        quit.gameObject.SetActiveRecursively(false);
		retry.gameObject.SetActiveRecursively(false);
		resume.gameObject.SetActiveRecursively(false);
		upgrade.gameObject.SetActiveRecursively(false);
        shine.gameObject.SetActiveRecursively(false);

        distance.gameObject.active = false;

        {
            // The loop is bounded by Objectives, so ActiveObjectives must be at least that long.
            for (int i = 0; i < Objectives.Length; i++)
            {
                Objectives[i].SetObjective(ObjectiveData.ActiveObjectives[i]);
            }

            ObjectiveData.CheckActiveObjectives(true);
        }
		
		foreach (ObjectiveEntry entry in entries)
		{
			entry.transform.Translate(-Vector3.right * 250);
		}
		
		// The renderers stay off until PrepareFadein has moved the bars to their start positions,
		// so the bars do not appear at the end positions first.
		bot.renderer.enabled = top.renderer.enabled = false;
		bg.renderer.enabled = false;
		
		Invoke("PrepareFadein", 0.1f);
	}
	
	/// <summary>
	/// Sets the background to transparent and places the bars off screen. On the first call it
	/// records their layout positions as ends and moves top up and bot down by their heights; for
	/// example, top at y 300 with height 64 starts at y 364. Later calls reuse the stored starts.
	/// </summary>
	private void PrepareFadein()
	{
		bgColor.a = 0;
		timer = 0;
		bg.SetColor(bgColor);
		
		if (!stored)
		{
			topEndPosition = top.transform.position;
			botEndPosition = bot.transform.position;
			
			top.transform.Translate(0, top.height, 0);
			bot.transform.Translate(0, -bot.height, 0);
			
			topStartPosition = top.transform.position;
			botStartPosition = bot.transform.position;
			
			stored = true;
		}
		else
		{
            top.transform.position = topStartPosition;
			bot.transform.position = botStartPosition;
		}
		
		bot.renderer.enabled = top.renderer.enabled = true;
		bg.renderer.enabled = true;
		
		updateFunction = FadeIn;
	}
	
	/// <summary>
	/// Background alpha rises to 0.65 over half a second. The bars slide in only in the last
	/// quarter, as timer goes from 0.75 to 1. At the end the gold is shown and
	/// PrepareMoveObjectives runs on the next frame.
	/// </summary>
	private void FadeIn()
	{
		timer += Time.deltaTime * 2;
		
		bgColor.a = timer * 0.65f;
		bg.SetColor(bgColor);
		
		float timeUp = (timer - 0.75f) * 4;
		
		top.transform.position = Vector3.Lerp(topStartPosition, topEndPosition, timeUp);
		bot.transform.position = Vector3.Lerp(botStartPosition, botEndPosition, timeUp);
		
		if (timer >= 1)
		{
            goldNugget.gameObject.SetActiveRecursively(true);

		    if (firstTimeGoldCounter)
		    {
                Invoke("MoveGoldCounter", 0.01f);
		    }
		    else
		    {
                goldCounter.SetText(string.Empty + ObjectiveData.currentRun.goldCollected);
            }
		    
			updateFunction = PrepareMoveObjectives;
		}
	}
	
	private void MoveGoldCounter()
	{
        goldCounter.SetText(string.Empty + ObjectiveData.currentRun.goldCollected);

        firstTimeGoldCounter = false;
	}
	
	/// <summary>
	/// Hides the screen under the overlay and loads the objective icons. It sets the distance to "0
	/// m" with the run's distance as target and hides every entry's gold count before the slide-in.
	/// </summary>
	private void PrepareMoveObjectives()
	{
		HudManager.GetActiveUI().Hide();

        TextureManager.Load(MaterialIndex.OBJECTIVE_ICONS);
		
		timer = 0;
		
		updateFunction = MoveObjectives;

        distance.gameObject.active = true;
        distance.SetText("0 m");
		targetValue = (int)ObjectiveData.currentRun.distanceReached;

        for (int i = 0; i < entries.Length; i++)
        {
            entries[i].SetGoldCount(-1);
        }
	}
	
	/// <summary>
	/// Over half a second, entry i slides from x −200 to 0 while timer goes from 0.25·i to
	/// 0.25·(i+1), so entry 0 arrives first. The distance counts up by Lerp; with a target of 800,
	/// timer 0.5 shows "400 m", and clamping makes the last frame show the exact target.
	/// </summary>
	private void MoveObjectives()
	{
		timer += Time.deltaTime * 2;
		
		Vector3 position;
		float timeUp;
		for (int i = 0; i < entries.Length; i++)
		{
			timeUp = (timer - i * 0.25f) * 4;
			
			position = entries[i].transform.position;
			
			position.x = Mathf.Lerp(-200.0f, 0.0f, timeUp);
			
			entries[i].transform.position = position;
            // −1 is the value ClearGoldCounter also uses, keeping the gold count cleared during
            // the slide.
            entries[i].SetGoldCount(-1);
		}

        int shownDistance = (int)Mathf.Lerp(0, targetValue, timer);

        distance.SetText(string.Empty + shownDistance + " m");
		
		// Only END_OF_RUN goes on to reward completed objectives; otherwise, or with none
		// completed, the buttons appear at once.
		if (timer >= 1)
		{
            bool atLeastOnecompletedObjective = false;

            if (ObjectiveData.ActiveObjectives != null)
            {
                foreach (Objective ob in ObjectiveData.ActiveObjectives)
                {
                    if (ob != null && ob.completed)
                    {
                        atLeastOnecompletedObjective = true;
                        break;
                    }
                }
            }

            if (atLeastOnecompletedObjective)
            {
                if (mode == ObjectiveScreenMode.END_OF_RUN)
                {
                    updateFunction = HandleObjectiveComplete;
                }
                else
                {
                    Finished();
                }
            }
            else
            {
                Finished();
            }
		}
	}

    /// <summary>
    /// Logs run gold, gold per meter truncated to int, distance, character, and wagon with drill.
    /// Gold and distance are each logged twice, once with the player ID in the label.
    /// </summary>
    public static void EndOfRunAnalytics()
    {
        //Gold Collected
        Global.LogEvent("Beta Data", "Gold Collected", "Gold per run", ObjectiveData.currentRun.goldCollected);
        Global.LogEvent("Beta Data", "Gold Collected", "Gold per run, USER: " + Global.GetUniquePlayerID, ObjectiveData.currentRun.goldCollected);
        Global.LogEvent("Beta Data", "Gold Collected", "Gold per meter", (int)(ObjectiveData.currentRun.goldCollected / ObjectiveData.currentRun.distanceReached));
        Global.LogEvent("Beta Data", "Gold Collected", "Gold per meter, USER: " + Global.GetUniquePlayerID, (int)(ObjectiveData.currentRun.goldCollected / ObjectiveData.currentRun.distanceReached));

        //Distance Reached
        Global.LogEvent("Beta Data", "Distance Reached", "Per run", (int)ObjectiveData.currentRun.distanceReached);
        Global.LogEvent("Beta Data", "Distance Reached", "Per run, USER: " + Global.GetUniquePlayerID, (int)ObjectiveData.currentRun.distanceReached);

        //Character Used
        Global.LogEvent("Beta Data", "Character Used", Player.Singleton.Character.ToString(), 0);

        //Wagon & Drills
        Global.LogEvent("Beta Data", "Wagons & Drills", Player.Singleton.selectedWagon.ToString() + " & " + Player.Singleton.selectedDrill.ToString(), 0);
    }
	
	/// <summary>
	/// Picks the first completed objective and starts its flash; with none left, Finished. Each
	/// pass depends on AnimateObjectiveOut having already replaced the last rewarded objective, so
	/// the scan reaches the next completed one.
	/// </summary>
	private void HandleObjectiveComplete()
	{
		for (int i = 0; i < ObjectiveData.ActiveObjectives.Length; i++)
		{
			if (ObjectiveData.ActiveObjectives[i] != null && ObjectiveData.ActiveObjectives[i].completed)
			{
				objIndex = i;
				
				updateFunction = ShowObjectiveComplete;
				
				timer = 0;
				
				return;
			}
		}
		
		Finished();
	}
	
	/// <summary>
	/// Pulses the entry's background for one second with alpha 1 − 0.5·sin(4πt). This repeats every
	/// 0.5 s; at t = 0.125 the alpha is 0.5. Afterwards the description is cleared and 150 gold is
	/// shown.
	/// </summary>
	private void ShowObjectiveComplete()
	{
		timer += Time.deltaTime;
		
		Color clr = Color.white;
		
		clr.a = 1.0f - Mathf.Sin(timer * Mathf.PI * 4.0f ) * 0.5f;
		
		entries[objIndex].bg.SetColor(clr);
		
		if (timer >= 1)
		{
			entries[objIndex].bg.SetColor(Color.white);
			entries[objIndex].SetDescription(string.Empty);
			entries[objIndex].SetGoldCount(150);

            startGold = GoldManager.Gold;
            endGold = startGold + 150;
			
			updateFunction = ShowGoldForCompletion;
			
			timer = 0;
		}
	}

    /// <summary>
    /// Plays the count sound and reschedules itself every COUNT_PLAY_TIME until shouldPlayCount is
    /// cleared.
    /// </summary>
    private void PlayCount()
    {
        countSource.Play();

        if (shouldPlayCount)
        {
            Invoke("PlayCount", COUNT_PLAY_TIME);
        }
    }
	
	/// <summary>
	/// Over one second the entry counts 0 to 150 (timer 0.4 shows 60) while GoldManager.Gold rises
	/// from startGold to endGold. The count sound chain starts only when SFX is enabled and the
	/// sound is not already playing.
	/// </summary>
	private void ShowGoldForCompletion()
	{
        if (!countSource.isPlaying && SFX.Enabled)
        {
            countSource.Play();

            shouldPlayCount = true;
            Invoke("PlayCount", COUNT_PLAY_TIME);
        }

		timer += Time.deltaTime;

		if (timer >= 1)
		{
		    // Clamping makes the final Lerp land exactly on endGold.
		    timer = 1;
		}

        int shownGold = (int)Mathf.Clamp(timer * 150, 0, 150);
		
		entries[objIndex].SetGoldCount(shownGold);
		
		GoldManager.Gold = (int)Mathf.Lerp(startGold, endGold, timer);
		
		// Stops the sound chain, adds 150 to the run's gold and plays the cache sound. After one
		// second it clears the entry's count and animates the objective out.
		if (timer >= 1)
		{
            shouldPlayCount = false;

			updateFunction = WaitASecond;
			nextFunction = AnimateObjectiveOut;
			oneTimeFunction = ClearGoldCounter;

            ObjectiveData.currentRun.goldCollected += 150;

            goldCounter.SetText(string.Empty + ObjectiveData.currentRun.goldCollected);
			
			SFX.Play(ref cacheIn, 0.5f);
			
			timer = 0;
		}
	}
	
	private void ClearGoldCounter()
	{
		entries[objIndex].SetGoldCount(-1);
	}
	
	/// <summary>
	/// Generic one-second pause between steps, driven by oneTimeFunction and nextFunction.
	/// </summary>
	private void WaitASecond()
	{
		timer += Time.deltaTime;
		
		if (timer >= 1)
		{
			if (oneTimeFunction != null)
			{
				oneTimeFunction();
				oneTimeFunction = null;
			}
			
			updateFunction = nextFunction;
			
			timer = 0;
		}
	}
	
	/// <summary>
	/// Moves the entry right with x = 200·t², accelerating from 0 to about 200 over half a second;
	/// t 0.5 gives 50. Then it asks ObjectiveData for a new objective at this index and shows its
	/// text and icon.
	/// </summary>
	private void AnimateObjectiveOut()
	{
		timer += Time.deltaTime * 2;
		
		Vector3 pos = entries[objIndex].transform.position;
		
		pos.x = timer * timer * 200.0f;
		
		entries[objIndex].transform.position = pos;
		
		if (timer > 1)
		{
			timer = 0;
			
			updateFunction = AnimateObjectiveIn;
			
			ObjectiveData.NewObjectiveForIndex(objIndex);
			
			entries[objIndex].SetObjective(ObjectiveData.ActiveObjectives[objIndex]);
			
			entries[objIndex].icon.PlayAnim(Objective.TypeToIconIndex(ObjectiveData.ActiveObjectives[objIndex].type));
		}
	}
	
	/// <summary>
	/// Slides the replacement in from x −200 to 0 with eased t²; t 0.5 gives −150. Then it goes
	/// back to HandleObjectiveComplete to look for the next completed objective.
	/// </summary>
	private void AnimateObjectiveIn()
	{
		timer += Time.deltaTime * 2;
		
		Vector3 pos = entries[objIndex].transform.position;
		
		pos.x = Mathf.Lerp(-200.0f, 0.0f, timer * timer);
		
		entries[objIndex].transform.position = pos;
		
		if (timer >= 1)
		{
			timer = 0;
			
			updateFunction = HandleObjectiveComplete;
		}
	}
	
	/// <summary>
	/// Ends the sequence at 30 fps and clears the step so Escape works again. Quit and retry show
	/// outside multiplayer, resume shows in PAUSE mode, and at end of run upgrade and shine show
	/// when the player has at least 400 gold outside multiplayer.
	/// </summary>
	private void Finished()
	{
        Application.targetFrameRate = 30;

		if (!StartUI.isMutliplayer)
		{
			quit.gameObject.SetActiveRecursively(true);
			retry.gameObject.SetActiveRecursively(true);
		}
		
		if (mode == ObjectiveScreenMode.PAUSE)
		{
			resume.gameObject.SetActiveRecursively(true);
		}
    	else if (GoldManager.Gold >= 400 && !StartUI.isMutliplayer)
		{
			upgrade.gameObject.SetActiveRecursively(true);
            shine.gameObject.SetActiveRecursively(true);
		}
		
		updateFunction = null;

        // The interstitial is shown only once the key already exists, so never after the first
        // finished run, and never for tournament runs or with nothing cached. Multiplayer reports
        // the distance as score and quits after one second.
        if (mode == ObjectiveScreenMode.END_OF_RUN)
        {
            if (PlayerPrefs.HasKey("SkipFirstInterstitial") && !StartUI.isTournamentRun && ChartBoostAndroid.hasCachedInterstitial())
            {
            ChartBoostAndroid.showInterstitial();
            }

            PlayerPrefs.SetInt("SkipFirstInterstitial", 1);
		
			if (StartUI.isMutliplayer)
			{
				StartUI.score = targetValue;
				Invoke("HitQuit", 1.0f);
			}
        }
	}

	/// <summary>
	/// Parameterless wrapper so Quit can be scheduled by name through Invoke.
	/// </summary>
	private void HitQuit()
	{
		Quit(null);
	}
}
