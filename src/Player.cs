/*
 * Simulates the player's drilling train of up to four linked chain segments, each with a wagon. It
 * covers steering or rail-lane switching, lives, hits, falls, healing, revival and an escape pod,
 * plus the slot-based upgrades and per-player stats kept in PlayerPrefs. Player is a scene
 * singleton found lazily, and most static members act on that one instance. Start restores saved
 * selections and the base layout that Init later restores. Go sets the started flag that gates the
 * per-frame simulation in Update, and death runs through Die and GotoScore before Reset returns to
 * the menu. Mode changes take two steps: SetNextMode raises a flag, Update calls InitiateNextMode
 * once the spawner is ready, and the public GotoNextMode then applies the pending mode.
 */
using System.Collections.Generic;
using UnityEngine;
public class Player : MonoBehaviour
{
	public Player()
	{
	}

	/// <summary>
	/// Finds the scene's Player on first access and caches it. If no Player exists, it returns null
	/// and searches the scene again on every later access.
	/// </summary>
	public static Player Singleton
	{
		get
		{
			if (singleton == null)
			{
				singleton = UnityEngine.Object.FindObjectOfType(typeof(Player)) as Player;
			}
			return singleton;
		}
	}

	/// <summary>
	/// Loads the two upgrade slots from PlayerPrefs on first read. The setter replaces the array
	/// without saving it.
	/// </summary>
	public static Upgrade[] Upgrades
	{
		get
		{
			if (Player.upgrades == null)
			{
				Player.InitUpgrades();
			}
			return Player.upgrades;
		}
		set
		{
			Player.upgrades = value;
		}
	}

	/// <summary>
	/// Upgrades count as inactive in tournament runs unless overrideCheck is set. Slot 0 always
	/// counts, but slot 1 counts only while at least one "upgrade_equipslot" item is owned. For
	/// example, an upgrade in slot 1 with zero equip-slot items returns false.
	/// </summary>
	public static bool UpgradeActive(Upgrade p, bool overrideCheck = false)
	{
		return (!StartUI.isTournamentRun || overrideCheck) && ((Player.Upgrades[0] == p || (Inventory.ItemCount("upgrade_equipslot") > 0 && Player.Upgrades[1] == p)));
	}

	/// <summary>
	/// Both slots default to NONE, and stored keys "upgrade0" and "upgrade1" override them. The
	/// stored ints are cast straight back to the enum.
	/// </summary>
	private static void InitUpgrades()
	{
		Player.upgrades = new Upgrade[2];
		Player.upgrades[0] = Upgrade.NONE;
		Player.upgrades[1] = Upgrade.NONE;
		for (int i = 0; i < Player.upgrades.Length; i++)
		{
			if (PlayerPrefs.HasKey("upgrade" + i))
			{
				Player.upgrades[i] = (Upgrade)PlayerPrefs.GetInt("upgrade" + i);
			}
		}
	}

	/// <summary>
	/// Reads the backing field rather than the Upgrades property, so the upgrades must already be
	/// loaded before this is called. Both callers in this class access Upgrades first.
	/// </summary>
	public static void SaveUpgrades()
	{
		for (int i = 0; i < Player.upgrades.Length; i++)
		{
			PlayerPrefs.SetInt("upgrade" + i, (int)Player.upgrades[i]);
		}
	}

	/// <summary>
	/// Returns true without changes when the upgrade is already equipped, ignoring the tournament
	/// check. Otherwise it fills the first NONE slot among the usable ones and saves. Without an
	/// equip-slot item only slot 0 is tried, so the call returns false when slot 0 is taken.
	/// </summary>
	public static bool ActivateUpgrade(Upgrade p)
	{
		if (Player.UpgradeActive(p, true))
		{
			return true;
		}
		int usableSlots = (Inventory.ItemCount("upgrade_equipslot") <= 0) ? 1 : 2;
		for (int i = 0; i < usableSlots; i++)
		{
			if (Player.Upgrades[i] == Upgrade.NONE)
			{
				Player.Upgrades[i] = p;
				Player.SaveUpgrades();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes to slot 1 are silently dropped unless an equip-slot item is owned, while slot 0 is
	/// always written and saved. Slot values other than 0 or 1 index outside the two-element array
	/// and throw.
	/// </summary>
	public static void ReplaceUpgrade(Upgrade newUpgrade, int slot)
	{
		if (slot > 0 && Inventory.ItemCount("upgrade_equipslot") <= 0)
		{
			return;
		}
		Player.Upgrades[slot] = newUpgrade;
		Player.SaveUpgrades();
	}

	public Character Character
	{
		get
		{
			return this.character;
		}
	}

	/// <summary>
	/// The lead chain's world position serves as the player's position for raycasts, distance
	/// checks and spawning.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return this.drillChains[0].position;
		}
	}

	public bool Dead
	{
		get
		{
			return this.dead;
		}
	}

	public static bool Started
	{
		get
		{
			return Player.started;
		}
	}

	public float GoldRush
	{
		get
		{
			return this.goldRush;
		}
	}

	public int SecondsCollected
	{
		get
		{
			return this._secondsCollected;
		}
	}

	/// <summary>
	/// Saves each increment immediately, so the count survives a restart and is reloaded in Start.
	/// </summary>
	public void CollectSecond()
	{
		this._secondsCollected++;
		PlayerPrefs.SetInt("SecondsCollected", this._secondsCollected);
	}

	public void ClearSecondsCollected()
	{
		this._secondsCollected = 0;
		PlayerPrefs.SetInt("SecondsCollected", 0);
	}

	public bool Rushing
	{
		get
		{
			return this.rushing;
		}
	}

	public bool SideBySide
	{
		get
		{
			return this.sideBySide;
		}
	}

	/// <summary>
	/// Caches the transform in T before Start and Init use it.
	/// </summary>
	private void Awake()
	{
		this.T = base.transform;
		this.specialPickup.gameObject.active = false;
	}

	/// <summary>
	/// Runs 0.1 s after Start through Invoke, freeing the loading-screen textures.
	/// </summary>
	private void ClearLoadingResources()
	{
		TextureManager.Unload(MaterialIndex.LEADER);
		TextureManager.Unload(MaterialIndex.LOADSCREEN);
	}

	/// <summary>
	/// Restores persisted stats and subscribes Pause and Resume to the pause manager. It records
	/// the base layout that Init returns to, then applies the saved wagon, drill and character.
	/// </summary>
	private void Start()
	{
		if (PlayerPrefs.HasKey("travelledOnRails"))
		{
			this.travelledOnRails = PlayerPrefs.GetFloat("travelledOnRails");
		}
		if (PlayerPrefs.HasKey("distanceThroughLavaNoHits"))
		{
			Player.distanceThroughLavaNoHits = PlayerPrefs.GetFloat("distanceThroughLavaNoHits");
		}
		if (PlayerPrefs.HasKey("gamesPlayed"))
		{
			Player.gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
		}
		base.Invoke("ClearLoadingResources", 0.1f);
		if (PlayerPrefs.HasKey("SecondsCollected"))
		{
			this._secondsCollected = PlayerPrefs.GetInt("SecondsCollected");
		}
		PauseManager.onPause = (CallBack)System.Delegate.Combine(PauseManager.onPause, new CallBack(this.Pause));
		PauseManager.onResume = (CallBack)System.Delegate.Combine(PauseManager.onResume, new CallBack(this.Resume));
		this.burnSource.volume = 0f;
		this.burnSource.Stop();
		this.magnetAnim.renderer.enabled = false;
		Color color = Color.white;
		color.a = 0f;
		this.magnetAnim.SetColor(color);
		// Makes sure the default drill and wagon are always owned, so the selections applied below
		// have something to refer to.
		if (Inventory.ItemCount("drill_normal") == 0)
		{
			Inventory.AddItem("drill_normal");
		}
		if (Inventory.ItemCount("wagon_normal") == 0)
		{
			Inventory.AddItem("wagon_normal");
		}
		Application.targetFrameRate = 1000;
		this.railSource.volume = this.railSourceVolume;
		this.lavaSource.volume = this.lavaSourceVolume;
		this.gunSource.volume = this.gunSourceVolume;
		Player.started = false;
		// The run starts with half the gold-rush meter; with the default maximum of 100 that is
		// 50.
		this.goldRush = this.maxGoldRush * 0.5f;
		this.wagons[0].renderer.sharedMaterial.SetColor("_MainColor", Color.white * 0.5f);
		// chainDistance spaces the follower chains and the side-by-side fan. With fewer than two
		// chains the inspector value is kept.
		if (this.drillChains.Count >= 2)
		{
			this.chainDistance = Vector3.Distance(this.drillChains[0].position, this.drillChains[1].position);
		}
		foreach (Transform chain in this.drillChains)
		{
			Animation chainAnimation = chain.GetComponentInChildren<Animation>();
			// A random start time and a speed between 0.9 and 1.1 keep the chain animations out of
			// step with each other.
			chainAnimation[chainAnimation.clip.name].time = UnityEngine.Random.Range(0f, chainAnimation.clip.length);
			chainAnimation[chainAnimation.clip.name].speed = UnityEngine.Random.Range(0.9f, 1.1f);
		}
		foreach (PackedSprite wagon in this.wagons)
		{
			// Sprite animations alternate per type, with the wagon at type*2 and the drill at
			// type*2+1. A type whose int value is 3 plays wagon animation 6 and drill animation 7.
			wagon.PlayAnim((int)this.selectedWagon * 2);
		}
		this.drill.PlayAnim((int)this.selectedDrill * 2 + 1);
		// Slot 0 holds the root's world position and slots 1 to 4 hold the local positions of
		// chains 0 to 3, so at least four chains must be assigned.
		this.basePositions = new Vector3[5];
		this.basePositions[0] = this.T.position;
		this.basePositions[1] = this.drillChains[0].localPosition;
		this.basePositions[2] = this.drillChains[1].localPosition;
		this.basePositions[3] = this.drillChains[2].localPosition;
		this.basePositions[4] = this.drillChains[3].localPosition;
		foreach (GameObject railParticle in this.railParticles)
		{
			railParticle.SetActiveRecursively(false);
		}
		this.wagons[0].animation.Stop();
		this.wagons[1].animation.Stop();
		this.wagons[2].animation.Stop();
		this.wagons[3].animation.Stop();
		// The redhead starts with four lives. Every other character keeps the default three and
		// hides the last chain.
		if (this.character == Character.REDHEAD)
		{
			this.lives = 4;
		}
		else
		{
			this.drillChains[this.drillChains.Count - 1].gameObject.SetActiveRecursively(false);
		}
		for (int j = 0; j < this.shieldEffect.Length; j++)
		{
			this.shieldEffect[j].gameObject.SetActiveRecursively(false);
		}
		this.drillParticles.Hide();
		// The saved selections are read after the PlayAnim calls above, so those calls use the
		// inspector values. The SetWagon and SetDrill calls at the end reapply the saved ones.
		if (PlayerPrefs.HasKey("selectedWagon"))
		{
			this.selectedWagon = (WagonType)PlayerPrefs.GetInt("selectedWagon");
		}
		if (PlayerPrefs.HasKey("selectedDrill"))
		{
			this.selectedDrill = (WagonType)PlayerPrefs.GetInt("selectedDrill");
		}
		// Init runs here only when a character was saved; otherwise the scene layout is used as
		// placed.
		if (PlayerPrefs.HasKey("selectedCharacter"))
		{
			this.character = (Character)PlayerPrefs.GetInt("selectedCharacter");
			this.Init();
		}
		this.SetWagon(this.selectedWagon);
		this.SetDrill(this.selectedDrill);
		this.CheckUpgrades();
	}

	/// <summary>
	/// Does nothing before a run starts. During a run it stops the wagon animations of living
	/// wagons only, so destroyed wagons are left untouched.
	/// </summary>
	private void Pause()
	{
		if (!Player.Started)
		{
			return;
		}
		for (int i = 0; i < Player.Singleton.lives; i++)
		{
			Player.Singleton.wagons[i].animation.Stop();
		}
	}

	private void Resume()
	{
		if (!Player.Started)
		{
			return;
		}
		for (int i = 0; i < Player.Singleton.lives; i++)
		{
			Player.Singleton.wagons[i].animation.Play();
		}
	}

	/// <summary>
	/// Begins a run. It updates play counters and achievements, records the run's loadout, arms the
	/// special turret and effects, and finally sets started so that Update begins simulating.
	/// </summary>
	public static void Go()
	{
		Player.Singleton.unloaded = false;
		int runs = 0;
		if (PlayerPrefs.HasKey("runs"))
		{
			runs = PlayerPrefs.GetInt("runs");
		}
		if (PlayerPrefs.HasKey("timePlayed"))
		{
			Player.timePlayed = PlayerPrefs.GetFloat("timePlayed");
		}
		// gamesPlayed is incremented and saved in one step. The checks below use strict
		// greater-than, so PLAY_25 first unlocks when the count reaches 26.
		PlayerPrefs.SetInt("gamesPlayed", Player.gamesPlayed = Player.gamesPlayed + 1);
		if (Player.gamesPlayed > 25)
		{
			Achievements.UnlockAchievement(GDAchievement.PLAY_25);
		}
		if (Player.gamesPlayed > 100)
		{
			Achievements.UnlockAchievement(GDAchievement.PLAY_100);
		}
		if (Player.gamesPlayed > 250)
		{
			Achievements.UnlockAchievement(GDAchievement.PLAY_250);
		}
		// runs is a separate persisted counter whose checkpoints fire only on exact values, so
		// each fires once as the count passes it.
		runs++;
		PlayerPrefs.SetInt("runs", runs);
		if (runs == 10)
		{
			TestFlightSDK.PassCheckpoint("Played 10 Games");
		}
		if (runs == 50)
		{
			TestFlightSDK.PassCheckpoint("Played 50 Games");
		}
		if (runs == 100)
		{
			TestFlightSDK.PassCheckpoint("Played 100 Games");
		}
		if (runs == 250)
		{
			TestFlightSDK.PassCheckpoint("Played 250 Games");
		}
		if (runs == 500)
		{
			TestFlightSDK.PassCheckpoint("Played 500 Games");
		}
		if (runs == 1000)
		{
			TestFlightSDK.PassCheckpoint("Played 1000 Games");
		}
		ObjectiveData.currentRun.currentPilot = (short)Player.Singleton.character;
		ObjectiveData.currentRun.currentWagon = (short)Player.Singleton.selectedDrill;
		ObjectiveData.currentRun.currentDrill = (short)Player.Singleton.selectedWagon;
		ObjectiveData.ActivateNewObjectives();
		// The blonde character sets the value of each collected second pickup to 2 instead of 1.
		if (Player.Singleton.character == Character.BLONDE)
		{
			SecondCollectedSprite.SetPickupValue(2);
		}
		else
		{
			SecondCollectedSprite.SetPickupValue(1);
		}
		// Upgrades equipped since the last reset show their turret from this run on.
		Player.Singleton.CheckUpgrades();
		// Set only after setup is done, because Update's simulation block and Pause/Resume all
		// test this flag.
		Player.started = true;
		for (int i = 0; i < Player.Singleton.lives; i++)
		{
			Player.Singleton.wagons[i].animation.Play();
		}
		// These objects are switched on for the run and switched off again by Init.
		foreach (GameObject activeOn in Player.Singleton.activeOnGO)
		{
			activeOn.active = true;
		}
		for (int j = 0; j < Player.Singleton.lives; j++)
		{
			Player.Singleton.exhaustParticles[j].Show();
		}
		Player.Singleton.drillParticles.Show();
		if (SFX.Enabled)
		{
			Player.Singleton.audio.enabled = true;
			Player.Singleton.audio.Play();
		}
	}

	public static bool InTransition
	{
		get
		{
			return Player.Singleton.inTransition;
		}
	}

	/// <summary>
	/// Marks the transition and stops emission on all four exhaust emitters. ActivateExhaust
	/// restarts only those of living wagons, so lost wagons stay quiet.
	/// </summary>
	public void DeactivateExhaust()
	{
		this.inTransition = true;
		for (int i = 0; i < 4; i++)
		{
			this.exhaustParticles[i].StopEmission();
		}
		this.drillParticles.Hide();
	}

	public void ActivateExhaust()
	{
		this.inTransition = false;
		for (int i = 0; i < this.lives; i++)
		{
			this.exhaustParticles[i].StartEmission();
		}
		this.drillParticles.Show();
	}

	/// <summary>
	/// Waits one second before fetching the next special event's info from the spawner.
	/// </summary>
	public static void SetupSpecialModes()
	{
		InvokeManager.Invoke(new CallBack(Player.Singleton.StartSpecialModes), 1f);
	}

	public SpecialInfo CurrentSpecialInfo
	{
		get
		{
			return this.currentSpecialInfo;
		}
	}

	public float SpecialLength
	{
		get
		{
			return this.specialLength;
		}
	}

	private void StartSpecialModes()
	{
		this.nextSpecialInfo = Spawner.Singleton.NextSpecialEventInfo;
	}

	public float MagnetSize
	{
		get
		{
			return this.magnetSize;
		}
	}

	/// <summary>
	/// Picks the largest owned magnet size: medium 75, then small 45, then the consumable default
	/// of 30. It also uses up one "magnet" item.
	/// </summary>
	public void ActivateMagnet()
	{
		Player.Singleton.magnetActive = true;
		Player.Singleton.magnetSize = MAGNET_CONSUMABLE;
		if (Inventory.ItemCount("permanent_magnet_medium") > 0)
		{
			Player.Singleton.magnetSize = MAGNET_MEDIUM;
		}
		else if (Inventory.ItemCount("permanent_magnet_small") > 0)
		{
			Player.Singleton.magnetSize = MAGNET_SMALL;
		}
		Inventory.RemoveItem("magnet");
	}

	/// <summary>
	/// Runs per frame. Cosmetic timers always tick, while the gameplay simulation runs only after
	/// Go and while not paused. An installed updateFunction, such as the revival animation,
	/// replaces the whole frame.
	/// </summary>
	private void Update()
	{
		if (this.escapePod)
		{
			this.podGraphic.transform.position = this.Position - Vector3.up * 19f;
		}
		if (this.updateFunction != null)
		{
			// Returning here skips steering, chain following and effects, so the revival animation
			// has full control of the chain positions.
			this.updateFunction();
			return;
		}
		this.face.T.position = this.drillChains[0].position + Vector3.up * 35f - Vector3.right * 25f - Vector3.forward * 25f;
		if (this.abyssFalling)
		{
			// Fall speed grows by 10 per second and is applied as a per-frame step. After about
			// 0.5 s the root drops about 5 units each frame.
			this.fallSpeed += GlobalTime.deltaTime * 10f;
			this.T.Translate(-Vector3.up * this.fallSpeed);
		}
		if (!Ground.SpecialActive && this.gunSource.isPlaying)
		{
			this.gunSource.Stop();
		}
		if (this.specialPickupTimer > 0f)
		{
			this.specialPickupTimer -= Time.deltaTime;
			// Alpha is twice the remaining time, so the pickup flash is fully visible at 0.5 s
			// left and fades to zero. At 0.25 s left the alpha is 0.5.
			this.specialColor.a = Mathf.Abs(this.specialPickupTimer * 2f);
			this.specialPickup.SetColor(this.specialColor);
			if (this.specialPickupTimer <= 0f)
			{
				this.specialPickup.gameObject.active = false;
			}
		}
		if (this.magnetTimer > 0f)
		{
			// The magnet countdown pauses with the game, but the fade is still drawn. Alpha is
			// 0.35 times the timer, so a fresh one-second timer starts at 0.35.
			if (!PauseManager.Paused)
			{
				this.magnetTimer -= GlobalTime.deltaTime;
			}
			this.magnetAnim.renderer.enabled = true;
			Color color = Color.white;
			color.a = this.magnetTimer * 0.35f;
			this.magnetAnim.SetColor(color);
			if (this.magnetTimer <= 0f)
			{
				this.magnetAnim.renderer.enabled = false;
			}
		}
		if (this.shieldWhiteTimer > 0f)
		{
			this.shieldWhiteTimer -= Time.deltaTime;
			// Brightness falls from 1 to 0.25 as the timer runs from 1 to 0, so a timer of 0.5
			// gives 0.625 on all three channels.
			float brightness = 0.25f + Mathf.Clamp01(this.shieldWhiteTimer) * 0.75f;
			this.shieldColor.r = (this.shieldColor.g = (this.shieldColor.b = brightness));
			this.shieldEffect[0].renderer.sharedMaterial.SetColor("_MainColor", this.shieldColor);
		}
		if (Player.started && !PauseManager.Paused)
		{
			// After 200 units of distance the menu textures are released once per run; Go clears
			// unloaded again.
			if (Ground.DistanceTravelled > 200f && !this.unloaded)
			{
				TextureManager.Unload(MaterialIndex.MENU_BG);
				TextureManager.Unload(MaterialIndex.MENU_ENVIRONMENT);
				TextureManager.Unload(MaterialIndex.MENU_TREES1);
				TextureManager.Unload(MaterialIndex.LOGO_SPRITE);
				TextureManager.Unload(MaterialIndex.MENU_TREES2);
				TextureManager.Unload(MaterialIndex.UI_MAINPAGE);
				TextureManager.Unload(MaterialIndex.LOGO_SPRITE);
				this.unloaded = true;
			}
			Player.timePlayed += Time.deltaTime;
			// timePlayed accumulates every frame but is written to PlayerPrefs only every 300
			// frames.
			if (Time.frameCount % 300 == 0)
			{
				PlayerPrefs.SetFloat("timePlayed", Player.timePlayed);
			}
			this.audio.enabled = SFX.Enabled;
			if (this.invulTimer > 0f)
			{
				this.invulTimer -= Time.deltaTime;
			}
			// A queued mode waits until the spawner reports it can switch and no gold rush is
			// running.
			if (this.shouldSetNextMode && Spawner.Singleton.ReadyToSwitch && !this.rushing)
			{
				this.InitiateNextMode();
			}
			// Timed special modes end once Ground.Distance reaches targetDistance, which
			// InitiateNextMode sets to the current distance plus specialLength. NORMAL, IDLE and
			// MOTHERWORM are not ended here.
			if (this.currentMode != GameMode.IDLE && this.currentMode != GameMode.NORMAL && this.currentMode != GameMode.MOTHERWORM && Ground.Distance >= this.targetDistance)
			{
				this.SwitchMode();
			}
			// The rail loop replaces the main engine audio during RAILCARTS and during the IDLE
			// that follows it. Otherwise the main audio is restored.
			if (this.railSource.isPlaying && this.currentMode != GameMode.RAILCARTS && (this.currentMode != GameMode.IDLE || this.prevMode != GameMode.RAILCARTS))
			{
				if (SFX.Enabled)
				{
					this.audio.Play();
				}
				this.railSource.Stop();
			}
			else if (!this.railSource.isPlaying && (this.currentMode == GameMode.RAILCARTS || (this.currentMode == GameMode.IDLE && this.prevMode == GameMode.RAILCARTS)) && SFX.Enabled)
			{
				this.audio.Stop();
				this.railSource.Play();
			}
			if (this.lavaSource.isPlaying && this.currentMode != GameMode.LAVAPATH)
			{
				this.lavaSource.Stop();
			}
			else if ((!this.lavaSource.isPlaying && this.currentMode == GameMode.LAVAPATH) && SFX.Enabled)
			{
				this.lavaSource.Play();
			}
			this.onTrack = false;
			// Adjusts the lead chain's vertical offset. In MOTHERWORM the boost pushes it down by
			// 100 units per unit of boost; in other modes a leftover downward offset relaxes back
			// toward zero.
			Vector3 leadOffset = this.drillChains[0].localPosition;
			Vector3 targetOffset = leadOffset;
			if (this.currentMode == GameMode.MOTHERWORM)
			{
				float boostDecrease = this.BOOST_DECREASE;
				if (Player.UpgradeActive(Upgrade.AFTERBURNER, false))
				{
					// Each afterburner level slows the boost drain. At level 2 the default 0.45
					// per second becomes 0.225 per second.
					switch (Inventory.GetUpgradeLevel(Upgrade.AFTERBURNER))
					{
					case 1:
						boostDecrease *= 0.75f;
						break;
					case 2:
						boostDecrease *= 0.5f;
						break;
					case 3:
						boostDecrease *= 0.25f;
						break;
					default:
						Debug.LogError("No level for active upgrade (afterburner)");
						break;
					}
				}
				this.boostSpeed -= boostDecrease * Time.deltaTime;
				if (this.boostSpeed < 0f)
				{
					this.boostSpeed = 0f;
				}
				// A full boost of 1 targets a y offset of -100, and a boost of 1.4 at afterburner
				// level 2 targets -140.
				targetOffset.y = -100f * this.boostSpeed;
			}
			else if (leadOffset.y < 0f)
			{
				this.boostSpeed = 0f;
				targetOffset.y = targetOffset.y * 0.75f;
			}
			// Eases toward the target at 6 times the frame time per frame instead of jumping to
			// it.
			this.drillChains[0].localPosition = Vector3.Lerp(leadOffset, targetOffset, Time.deltaTime * 6f);
			// Free steering applies to every mode except rails and the IDLE that follows rails;
			// turning rail particles off first.
			if (this.currentMode != GameMode.RAILCARTS && (this.currentMode != GameMode.IDLE || this.prevMode != GameMode.RAILCARTS))
			{
				if (this.railParticles[0].active)
				{
					for (int i = 0; i < this.lives; i++)
					{
						this.railParticles[i].SetActiveRecursively(false);
					}
				}
				// While held, the lead tilts toward the touch point and slides toward it. Tilt is
				// the x gap, clamped to ±45 degrees (±10 during headstart), and it also drives the
				// drill volume.
				if (MouseInputManager.MouseDown(false) && !this.dead && !this.escapePod)
				{
					this.tapTimer -= Time.deltaTime;
					if (Global.SIMULATE_TABLET && Application.isEditor)
					{
						this.mousePos = Camera.main.ScreenToWorldPoint(MouseInputManager.MousePosition);
					}
					else
					{
						this.mousePos = Camera.main.ScreenToWorldPoint(MouseInputManager.MousePosition);
					}
					// The touch x is kept inside the spawner's play bounds. For half a second
					// after a wall hit, the target is forced to the escape position chosen in
					// HitWall.
					this.mousePos.x = Mathf.Clamp(this.mousePos.x, Spawner.Singleton.xMin, Spawner.Singleton.xMax);
					if (this.hitWallTimer > 0f)
					{
						this.hitWallTimer -= Time.deltaTime;
						this.mousePos.x = this.wallEscapePosition;
					}
					float tilt = this.drillChains[0].position.x - this.mousePos.x;
					tilt = Mathf.Clamp(tilt, -45f, 45f);
					if (Ground.HeadstartActive)
					{
						tilt = Mathf.Clamp(tilt, -10f, 10f);
					}
					if (SFX.Enabled)
					{
						// Volume rises with tilt as (|tilt|/45) raised to drillSourcePower, times
						// the current drill's volume. A tilt of 22.5 with power 2 gives a quarter
						// of that volume.
						this.drillSource.volume = Mathf.Pow(Mathf.Abs(tilt) / 45f, this.drillSourcePower) * this.drillSourceVolumes[(int)this.selectedDrill];
					}
					else
					{
						this.drillSource.volume = 0f;
					}
					this.mousePos.z = this.drillChains[0].position.z;
					this.mousePos.y = this.drillChains[0].position.y;
					Vector3 toFinger = this.mousePos - this.drillChains[0].position;
					toFinger.z = 0f;
					this.drillChains[0].eulerAngles = -Vector3.forward * tilt;
					// Moves 4 times the frame time of the horizontal gap each frame, so the lead
					// closes in gradually and never overshoots at normal frame rates.
					this.drillChains[0].Translate(toFinger * Time.deltaTime * 4f, Space.World);
				}
				else
				{
					// When released, the tilt decays toward zero by 10 times the frame time per
					// frame. The degrees unwound this frame turn into a sideways push of
					// sin(angle) * 32.5.
					Vector3 eulerAngles = this.drillChains[0].eulerAngles;
					if (eulerAngles.z > 180f)
					{
						eulerAngles.z -= 360f;
					}
					float z = eulerAngles.z;
					eulerAngles.z += -eulerAngles.z * Time.deltaTime * 10f;
					// For example, a 20 degree tilt at a frame time of 0.02 unwinds 4 degrees,
					// pushing the lead about 2.3 units sideways.
					float unwound = z - eulerAngles.z;
					this.drillChains[0].Translate(Mathf.Sin(unwound / 180f * Mathf.PI) * 32.5f, 0f, 0f, Space.World);
					this.drillChains[0].eulerAngles = eulerAngles;
					if (this.drillSource.volume > 0f)
					{
						this.drillSource.volume -= Time.deltaTime;
					}
				}
			}
			else
			{
				// On rails the lead is pulled toward the lane at trackOffset * 50 from the rail
				// base, so lane -1 sits 50 units left of it. Rail distance is also accumulated for
				// the ON_THE_RAILS achievement.
				this.travelledOnRails += Ground.speed * Time.deltaTime * 0.1f;
				if (this.drillSource.volume > 0f)
				{
					this.drillSource.volume = 0f;
				}
				Vector3 position = this.drillChains[0].position;
				position.x = this.trackOffset * 50f + Spawner.railBasePosition;
				this.drillChains[0].position = Vector3.Lerp(this.drillChains[0].position, position, Time.deltaTime * 10f);
				this.drillChains[0].eulerAngles = new Vector3(0f, 0f, 0f);
				if (!this.abyssFalling && !this.resurrecting)
				{
					// Track coverage is checked only once the lead is within 10 units of its lane.
					// Mid-switch frames count as on-track unless rushing.
					if (Vector3.Distance(this.drillChains[0].position, position) < 10f)
					{
						TrackSection trackSection = TrackSection.TrackSectionsAtHeight(this.drillChains[0].position.y);
						if (trackSection != null && this.currentMode != GameMode.IDLE)
						{
							// Each track piece covers certain lanes. LEFT, MIDDLE and RIGHT cover
							// one lane each, and the combined pieces cover two, so any lane a
							// piece leaves out drops the player into the abyss. No fall happens
							// during IDLE.
							switch (trackSection.sectionType)
							{
							case TrackPiece.LEFT:
								if (this.trackOffset != -1)
								{
									this.AbyssFall();
								}
								break;
							case TrackPiece.RIGHT:
								if (this.trackOffset != 1)
								{
									this.AbyssFall();
								}
								break;
							case TrackPiece.MIDDLE:
								if (this.trackOffset != 0)
								{
									this.AbyssFall();
								}
								break;
							case TrackPiece.LEFT_MIDDLE:
								if (this.trackOffset == 1)
								{
									this.AbyssFall();
								}
								break;
							case TrackPiece.LEFT_RIGHT:
								if (this.trackOffset == 0)
								{
									this.AbyssFall();
								}
								break;
							case TrackPiece.MIDDLE_RIGHT:
								if (this.trackOffset == -1)
								{
									this.AbyssFall();
								}
								break;
							}
							this.onTrack = !this.dead;
						}
						else if (trackSection == null)
						{
							this.onTrack = !this.rushing;
						}
					}
					else
					{
						this.onTrack = !this.rushing;
					}
					if (this.onTrack && SFX.Enabled)
					{
						this.railSource.volume = this.railSourceVolume;
					}
					else
					{
						this.railSource.volume = 0f;
					}
					// Rail sparks show only on living wagons that are on track while rail mode or
					// its trailing IDLE is active.
					for (int j = 0; j < this.lives; j++)
					{
						this.railParticles[j].SetActiveRecursively(this.onTrack && (this.currentMode == GameMode.RAILCARTS || (this.currentMode == GameMode.IDLE && this.prevMode == GameMode.RAILCARTS)));
					}
				}
			}
			// While a special is active, the gun fires a pair of bullets every refireTime (0.1 s),
			// offset 5 units to each side of the drill. The shield also warns as its time runs
			// out.
			if (Ground.SpecialActive && !this.dead)
			{
				if (!this.gunSource.isPlaying && SFX.Enabled)
				{
					this.gunSource.Play();
				}
				this.fireTimer -= Time.deltaTime;
				if (this.fireTimer < 0f)
				{
					this.fireTimer += refireTime;
					Bullet.Create(this.drillParticles.T.position - this.drillParticles.T.right * 5f, Quaternion.Euler(this.drillChains[0].eulerAngles));
					Bullet.Create(this.drillParticles.T.position + this.drillParticles.T.right * 5f, Quaternion.Euler(this.drillChains[0].eulerAngles));
				}
				// shieldSoundTime starts at 3 in SpecialPickup and drops by 1 each time it plays,
				// so the warning sounds at 3, 2 and 1 seconds left.
				if (Ground.SpecialTimeLeft < this.shieldSoundTime)
				{
					SFX.Play(ref this.losingShieldSound, 0.15f);
					this.shieldSoundTime -= 1f;
				}
				if (Ground.SpecialTimeLeft < 2.5f)
				{
					// In the last 2.5 s the shield blinks on a one-second cosine cycle: alpha is 0
					// at 2.0 s left and 1 at 1.5 s left. Gun volume fades linearly to zero.
					float blink = (-Mathf.Cos(Ground.SpecialTimeLeft * 2f * Mathf.PI) + 1f) * 0.5f;
					Color color = Color.white;
					color.a = blink;
					this.gunSource.volume = this.gunSourceVolume * (Ground.SpecialTimeLeft / 2.5f);
					for (int k = 0; k < this.lives; k++)
					{
						this.shieldEffect[k].SetColor(color);
					}
				}
				else
				{
					this.gunSource.volume = this.gunSourceVolume;
				}
			}
			else if (!Ground.SpecialActive && this.shieldEffect[0].gameObject.active)
			{
				for (int l = 0; l < this.shieldEffect.Length; l++)
				{
					this.shieldEffect[l].gameObject.SetActiveRecursively(false);
				}
			}
			this.CheckDrag();
			int fanIndex = 0;
			// Positions the follower chains, except during revival when ResurrectAnimation moves
			// them. In side-by-side mode followers fan out from the lead; otherwise each trails
			// the chain ahead like links of a rope.
			if (!this.resurrecting)
			{
				for (int m = 1; m < this.drillChains.Count; m++)
				{
					if (this.sideBySide)
					{
						if (this.currentMode == GameMode.RAILCARTS)
						{
							this.trackOffset = 0;
						}
						Vector3 leadPosition = this.drillChains[0].position;
						leadPosition.z = this.drillChains[m].position.z;
						// Even fan indices go right and odd ones go left, one spacing further out
						// every two. Index 0 goes right by 1, index 1 left by 1, and index 2 right
						// by 2. On rails the spacing is 50 so followers sit on neighbouring lanes.
						if (fanIndex % 2 == 0)
						{
							int spacings = fanIndex / 2 + 1;
							this.drillChains[m].eulerAngles = this.drillChains[0].eulerAngles;
							this.drillChains[m].Translate(leadPosition + Vector3.right * spacings * ((this.currentMode != GameMode.RAILCARTS) ? this.chainDistance : 50f) - this.drillChains[m].position);
						}
						else
						{
							int spacings = (fanIndex - 1) / 2 + 1;
							this.drillChains[m].eulerAngles = this.drillChains[0].eulerAngles;
							this.drillChains[m].Translate(leadPosition - Vector3.right * spacings * ((this.currentMode != GameMode.RAILCARTS) ? this.chainDistance : 50f) - this.drillChains[m].position);
						}
						fanIndex++;
					}
					else
					{
						// Each follower first drifts up with the ground speed. If it then ends up
						// farther than chainDistance from the chain ahead, it is snapped back to
						// exactly that distance along the same direction and rotated to face it.
						this.drillChains[m].position = this.drillChains[m].position + Vector3.up * Ground.speed * Time.deltaTime;
						if (Vector3.Distance(this.drillChains[m].position, this.drillChains[m - 1].position) > this.chainDistance)
						{
							Vector3 fromLeader = this.drillChains[m].position - this.drillChains[m - 1].position;
							fromLeader.z = 0f;
							float tilt = MathUtils.AbsoluteAngleBetween(fromLeader, Vector3.up);
							// During headstart the angle to the chain ahead is cut to 20%, keeping
							// the train almost straight.
							if (Ground.HeadstartActive)
							{
								tilt *= 0.2f;
								fromLeader = Quaternion.Euler(0f, 0f, tilt) * Vector3.up;
							}
							this.drillChains[m].eulerAngles = new Vector3(0f, 0f, -tilt);
							// Adding Vector3.forward moves each follower one unit further along z
							// than the chain it follows.
							this.drillChains[m].position = this.drillChains[m - 1].position + fromLeader.normalized * this.chainDistance + Vector3.forward;
						}
					}
				}
			}
			// When not rushing, the meter starts draining after rushConsumptionDelay. The drain
			// rate grows by rushConsumption every second, so the loss accelerates. While rushing,
			// it drains at a fixed rushDecrease per second and the rush ends at zero.
			this.rushConsumptionTimer += Time.deltaTime;
			if (this.goldRush > 0f && !this.rushing && this.rushConsumptionTimer > this.rushConsumptionDelay)
			{
				this.currentRushConsumption += this.rushConsumption * Time.deltaTime;
				this.goldRush -= this.currentRushConsumption;
				if (this.goldRush < 0f)
				{
					this.goldRush = 0f;
				}
			}
			else if (this.rushing)
			{
				this.goldRush -= this.rushDecrease * Time.deltaTime;
				if (this.goldRush <= 0f)
				{
					this.goldRush = 0f;
					this.rushing = false;
				}
			}
			// Casts 100 units forward from the lead onto the ground layers. Soil other than cave
			// or lava gets dig holes and lava effects, while cave and lava hide them. The hit
			// collider must carry a GroundLayer component.
			if (Physics.Raycast(this.Position, Vector3.forward, out this.hitInfo, 100f, 2048))
			{
				LayerType type = this.hitInfo.collider.GetComponent<GroundLayer>().type;
				if (type != LayerType.CAVE && type != LayerType.LAVA && !this.abyssFalling && !this.resurrecting)
				{
					// A new dig hole is placed every 10 units of travel. Each one after the first
					// is rotated to point back at the previous hole, so the trail forms a
					// continuous tunnel.
					if (!this.lastSpawn || Vector3.Distance(this.lastSpawn.position, this.HoleTransform.position - Vector3.forward) > 10f)
					{
						Transform hole = DigHole.Create().transform;
						hole.parent = this.LevelTransform;
						hole.position = this.HoleTransform.position - Vector3.forward;
						if (!this.lastSpawn)
						{
							hole.rotation = this.HoleTransform.rotation;
						}
						else
						{
							hole.rotation = Quaternion.Euler(0f, 0f, MathUtils.AbsoluteAngleBetween(Vector3.up, (this.lastSpawn.position - hole.position).normalized));
						}
						this.lastSpawn = hole;
					}
					this.HoleTransform.gameObject.active = true;
					if (!this.dead && !this.escapePod)
					{
						this.LavaTransform.gameObject.SetActiveRecursively(true);
						this.drillParticles.Show();
					}
				}
				else
				{
					this.HoleTransform.gameObject.active = false;
					this.LavaTransform.gameObject.SetActiveRecursively(false);
					this.drillParticles.Hide();
				}
			}
			this.UpdateDrillEffects();
		}
	}

	/// <summary>
	/// Places the lava and hole effects as far from the lead as their dummies are. The direction is
	/// the lead's down axis, turned by 20% (lava) or 30% (hole) of the dummy's z tilt, with the
	/// tilt first mapped into -180 to 180.
	/// </summary>
	private void UpdateDrillEffects()
	{
		Vector3 drillPosition = this.drillChains[0].position;
		this.LavaTransform.rotation = this.lavaDummy.rotation;
		float dummyTilt = this.lavaDummy.rotation.eulerAngles.z;
		if (dummyTilt > 180f)
		{
			dummyTilt -= 360f;
		}
		float distance = Vector3.Distance(drillPosition, this.lavaDummy.position);
		Vector3 direction = MathUtils.RotateZ(-this.drillChains[0].up, -dummyTilt * 0.2f);
		drillPosition.z = this.lavaDummy.position.z;
		this.LavaTransform.position = drillPosition + distance * direction;
		drillPosition.z = this.holeDummy.position.z;
		distance = Vector3.Distance(drillPosition, this.holeDummy.position);
		direction = MathUtils.RotateZ(-this.drillChains[0].up, -dummyTilt * 0.3f);
		this.HoleTransform.position = drillPosition + distance * direction;
		this.HoleTransform.rotation = this.holeDummy.rotation;
		if (!this.dead)
		{
			this.explodeHole.position = this.HoleTransform.position - Vector3.forward;
		}
	}

	/// <summary>
	/// Queues the mode for the next special event and advances the event queue. During headstart no
	/// mode is queued, but the event is still consumed.
	/// </summary>
	public void StartNextSpecialEvent()
	{
		if (this.nextSpecialInfo == null)
		{
			this.nextSpecialInfo = Spawner.Singleton.NextSpecialEventInfo;
		}
		// Event lengths are scaled by 10 into distance units. Lava ignores this and always lasts
		// 5000.
		this.specialLength = this.nextSpecialInfo.length * 10f;
		if (!Ground.HeadstartActive)
		{
			switch (this.nextSpecialInfo.mode)
			{
			// Rails are entered through PRE_RAILCARTS, which GotoNextMode turns into a second
			// queued step to RAILCARTS.
			case SpecialMode.RAILCARTS:
				this.SetNextMode(GameMode.PRE_RAILCARTS);
				break;
			case SpecialMode.LAVA:
				this.specialLength = 5000f;
				this.SetNextMode(GameMode.LAVAPATH);
				ObjectiveData.currentRun.distanceThroughLavaLastEvent = 0f;
				break;
			case SpecialMode.MOTHERWORM:
				ObjectiveData.currentRun.boostsUsed = 0;
				ObjectiveData.currentRun.motherWormCompleted = false;
				ObjectiveData.currentRun.motherWormHits = 0;
				this.SetNextMode(GameMode.MOTHERWORM);
				break;
			}
		}
		this.currentSpecialInfo = this.nextSpecialInfo;
		this.nextSpecialInfo = Spawner.Singleton.NextSpecialEventInfo;
	}

	public bool Falling
	{
		get
		{
			return this.abyssFalling;
		}
	}

	/// <summary>
	/// Starts a fall into the abyss, unless the player is invulnerable, in headstart or in the
	/// escape pod. Repeated calls during one fall are ignored, and colliders are disabled until
	/// RespawnAfterFall.
	/// </summary>
	private void AbyssFall()
	{
		if (this.invulTimer > 0f || Ground.HeadstartActive || this.escapePod)
		{
			return;
		}
		if (!this.abyssFalling)
		{
			this.switches = 0;
			this.abyssFalling = true;
			Global.LogEvent("Beta Data", "Player Hits", "RAILCART", (int)(Ground.DistanceTravelled * 0.1f));
			for (int i = 0; i < this.colliders.Length; i++)
			{
				this.colliders[i].enabled = false;
			}
			this.fallSpeed = 0f;
			// The camera shakes at 1 s and the respawn runs at 1.5 s, while Update drops the root
			// in between.
			base.Invoke("RespawnAfterFall", 1.5f);
			base.Invoke("FallShake", 1f);
		}
	}

	private void FallShake()
	{
		CameraAnimation.ShakeFor(0.5f);
	}

	/// <summary>
	/// Ends a fall at the cost of one life. Chain index lives, the one just lost, is hidden: going
	/// from 3 to 2 hides chain 2. At zero lives it calls Die, unless an escape pod upgrade is
	/// active and not already in use.
	/// </summary>
	private void RespawnAfterFall()
	{
		this.abyssFalling = false;
		this.lives--;
		if (this.lives > 0)
		{
			this.drillChains[this.lives].gameObject.SetActiveRecursively(false);
		}
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = true;
		}
		if (this.lives <= 0 && (this.escapePod || !Player.UpgradeActive(Upgrade.ESCAPE_POD, false)))
		{
			this.Die();
			return;
		}
		// The root is lifted back to y 95 with one second of invulnerability before a lane is
		// chosen.
		Vector3 position = this.T.position;
		position.y = 95f;
		this.T.position = position;
		this.invulTimer = 1f;
		TrackSection trackSection = TrackSection.TrackSectionsAtHeight(this.drillChains[0].position.y);
		// A second lookup 50 units lower shows where the track continues. On two-lane pieces the
		// lane that leads into the next piece wins, and a coin flip decides when neither does.
		TrackSection trackSection2 = TrackSection.TrackSectionsAtHeight(this.drillChains[0].position.y - 50f);
		// With no track section under the lead the lane resets to 0, and the escape-pod branch is
		// not reached even at zero lives.
		if (trackSection == null)
		{
			this.trackOffset = 0;
		}
		else if (this.lives <= 0 && Player.UpgradeActive(Upgrade.ESCAPE_POD, false))
		{
			this.EscapePod();
		}
		else
		{
			switch (trackSection.sectionType)
			{
			case TrackPiece.LEFT:
				this.trackOffset = -1;
				break;
			case TrackPiece.RIGHT:
				this.trackOffset = 1;
				break;
			case TrackPiece.MIDDLE:
				this.trackOffset = 0;
				break;
			case TrackPiece.LEFT_MIDDLE:
				if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.MIDDLE || trackSection2.sectionType == TrackPiece.MIDDLE_RIGHT))
				{
					this.trackOffset = 0;
				}
				else if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.LEFT || trackSection2.sectionType == TrackPiece.LEFT_RIGHT))
				{
					this.trackOffset = -1;
				}
				else
				{
					this.trackOffset = ((UnityEngine.Random.Range(0f, 100f) >= 50f) ? 0 : -1);
				}
				break;
			case TrackPiece.LEFT_RIGHT:
				if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.LEFT || trackSection2.sectionType == TrackPiece.LEFT_MIDDLE))
				{
					this.trackOffset = -1;
				}
				else if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.RIGHT || trackSection2.sectionType == TrackPiece.MIDDLE_RIGHT))
				{
					this.trackOffset = 1;
				}
				else
				{
					this.trackOffset = ((UnityEngine.Random.Range(0f, 100f) >= 50f) ? 1 : -1);
				}
				break;
			case TrackPiece.MIDDLE_RIGHT:
				if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.LEFT_MIDDLE || trackSection2.sectionType == TrackPiece.MIDDLE))
				{
					this.trackOffset = 0;
				}
				else if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.RIGHT || trackSection2.sectionType == TrackPiece.LEFT_RIGHT))
				{
					this.trackOffset = 1;
				}
				else
				{
					this.trackOffset = ((UnityEngine.Random.Range(0f, 100f) >= 50f) ? 1 : 0);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Repeats RespawnAfterFall's lift and lane choice without taking a life or checking for death.
	/// It is used when a revival happens in a rail mode.
	/// </summary>
	private void ResurrectAfterFall()
	{
		this.abyssFalling = false;
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = true;
		}
		Vector3 position = this.T.position;
		position.y = 95f;
		this.T.position = position;
		this.invulTimer = 1f;
		TrackSection trackSection = TrackSection.TrackSectionsAtHeight(this.drillChains[0].position.y);
		TrackSection trackSection2 = TrackSection.TrackSectionsAtHeight(this.drillChains[0].position.y - 50f);
		if (trackSection == null)
		{
			this.trackOffset = 0;
		}
		else
		{
			switch (trackSection.sectionType)
			{
			case TrackPiece.LEFT:
				this.trackOffset = -1;
				break;
			case TrackPiece.RIGHT:
				this.trackOffset = 1;
				break;
			case TrackPiece.MIDDLE:
				this.trackOffset = 0;
				break;
			case TrackPiece.LEFT_MIDDLE:
				if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.MIDDLE || trackSection2.sectionType == TrackPiece.MIDDLE_RIGHT))
				{
					this.trackOffset = 0;
				}
				else if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.LEFT || trackSection2.sectionType == TrackPiece.LEFT_RIGHT))
				{
					this.trackOffset = -1;
				}
				else
				{
					this.trackOffset = ((UnityEngine.Random.Range(0f, 100f) >= 50f) ? 0 : -1);
				}
				break;
			case TrackPiece.LEFT_RIGHT:
				if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.LEFT || trackSection2.sectionType == TrackPiece.LEFT_MIDDLE))
				{
					this.trackOffset = -1;
				}
				else if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.RIGHT || trackSection2.sectionType == TrackPiece.MIDDLE_RIGHT))
				{
					this.trackOffset = 1;
				}
				else
				{
					this.trackOffset = ((UnityEngine.Random.Range(0f, 100f) >= 50f) ? 1 : -1);
				}
				break;
			case TrackPiece.MIDDLE_RIGHT:
				if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.LEFT_MIDDLE || trackSection2.sectionType == TrackPiece.MIDDLE))
				{
					this.trackOffset = 0;
				}
				else if (trackSection2 != null && (trackSection2.sectionType == TrackPiece.RIGHT || trackSection2.sectionType == TrackPiece.LEFT_RIGHT))
				{
					this.trackOffset = 1;
				}
				else
				{
					this.trackOffset = ((UnityEngine.Random.Range(0f, 100f) >= 50f) ? 1 : 0);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Every tenth frame during a run, wakes each collider's rigidbody so the physics engine does
	/// not leave it asleep.
	/// </summary>
	private void FixedUpdate()
	{
		if (!PauseManager.Paused && Player.Started && Time.frameCount % 10 == 0)
		{
			for (int i = 0; i < this.colliders.Length; i++)
			{
				this.colliders[i].rigidbody.WakeUp();
			}
		}
	}

	/// <summary>
	/// Reads the touch for rail lane switching and checks whether the current lane is covered by
	/// track. It returns at once after death.
	/// </summary>
	private void CheckDrag()
	{
		if (this.dead)
		{
			return;
		}
		Player.MouseXPosition = HudManager.mousePosition.x;
		this.mouseDown = MouseInputManager.MouseDown(false);
		float dragScale = 1f;
		// In the editor with tablet simulation the drag counts three times as far.
		if (Global.SIMULATE_TABLET && Application.isEditor)
		{
			dragScale = 3f;
			this.mousePos = Camera.main.ScreenToWorldPoint(MouseInputManager.MousePosition);
		}
		else
		{
			this.mousePos = Camera.main.ScreenToWorldPoint(MouseInputManager.MousePosition);
		}
		this.mousePos.z = this.T.position.z;
		if (this.mouseDown)
		{
			this.tapTimer -= Time.deltaTime;
		}
		// For SWITCH_TIME (0.2 s) after a switch the drag origin keeps following the finger, so a
		// further switch needs fresh movement after that window.
		if (this.switchTimer > 0f)
		{
			this.switchTimer -= Time.deltaTime;
			this.startDragX = this.mousePos.x;
		}
		if (this.mouseDown && !this.switched && (this.currentMode == GameMode.RAILCARTS || (this.currentMode == GameMode.IDLE && this.prevMode == GameMode.RAILCARTS)))
		{
			if (!this.dragging)
			{
				this.dragging = true;
				this.startDragX = this.mousePos.x;
			}
			// A switch needs horizontal movement beyond 0.05 * Screen.width, which is 54 on a
			// 1080-wide screen. After each switch the origin resets, so one long drag can switch
			// again.
			if (!this.switched && this.dragging && Mathf.Abs(this.startDragX - this.mousePos.x) * dragScale > 0.05f * Screen.width)
			{
				this.sideBySide = false;
				this.switches++;
				if (this.switches >= 15)
				{
					Achievements.UnlockAchievement(GDAchievement.SWITCHING_RAILS);
				}
				if (this.startDragX > this.mousePos.x)
				{
					this.AnimateRailParticles();
					ObjectiveData.currentRun.laneSwitches++;
					this.switchTimer = SWITCH_TIME;
					this.startDragX = this.mousePos.x;
					SFX.Play(ref this.railSwitch, this.railSwitchVolume);
					// Checking before decrementing keeps trackOffset within -1..1; a drag left
					// from lane -1 plays the effects but does not move.
					if (this.trackOffset >= 0)
					{
						this.trackOffset--;
					}
				}
				else
				{
					this.AnimateRailParticles();
					ObjectiveData.currentRun.laneSwitches++;
					this.switchTimer = SWITCH_TIME;
					this.startDragX = this.mousePos.x;
					SFX.Play(ref this.railSwitch, this.railSwitchVolume);
					if (this.trackOffset <= 0)
					{
						this.trackOffset++;
					}
				}
			}
		}
		else
		{
			if (!this.mouseDown)
			{
				this.switched = false;
				this.dragging = false;
				if (this.currentMode == GameMode.RAILCARTS || (this.currentMode == GameMode.IDLE && this.prevMode == GameMode.RAILCARTS))
				{
					Player.MouseXPosition = 0f;
				}
				this.tapTimer = 0f;
			}
		}
		// Same coverage rule as in Update, checked every frame here without the 10-unit proximity
		// condition and without excluding IDLE.
		TrackSection trackSection = TrackSection.TrackSectionsAtHeight(this.drillChains[0].position.y);
		if (trackSection != null)
		{
			if (this.trackOffset == 1 && (trackSection.sectionType == TrackPiece.LEFT || trackSection.sectionType == TrackPiece.LEFT_MIDDLE || trackSection.sectionType == TrackPiece.MIDDLE))
			{
				this.AbyssFall();
			}
			else if (this.trackOffset == 0 && (trackSection.sectionType == TrackPiece.LEFT || trackSection.sectionType == TrackPiece.LEFT_RIGHT || trackSection.sectionType == TrackPiece.RIGHT))
			{
				this.AbyssFall();
			}
			else if (this.trackOffset == -1 && (trackSection.sectionType == TrackPiece.MIDDLE || trackSection.sectionType == TrackPiece.MIDDLE_RIGHT || trackSection.sectionType == TrackPiece.RIGHT))
			{
				this.AbyssFall();
			}
		}
	}

	public bool IsInvulnirable
	{
		get
		{
			return this.invulTimer > 0f || Ground.HeadstartActive;
		}
	}

	/// <summary>
	/// Pops the rail sparks of living wagons to double size for 0.5 s. The first call records the
	/// base sprite size, replacing the -1,-1 sentinel.
	/// </summary>
	private void AnimateRailParticles()
	{
		if (this.escapePod)
		{
			return;
		}
		if (this.railParticleSize == -Vector2.one)
		{
			PackedSprite firstSprite = this.railParticles[0].GetComponentInChildren<PackedSprite>();
			this.railParticleSize.x = firstSprite.width;
			this.railParticleSize.y = firstSprite.height;
		}
		for (int i = 0; i < this.lives; i++)
		{
			PackedSprite[] sprites = this.railParticles[i].GetComponentsInChildren<PackedSprite>();
			foreach (PackedSprite sprite in sprites)
			{
				sprite.SetSize(this.railParticleSize.x * 2f, this.railParticleSize.y * 2f);
			}
		}
		base.Invoke("ResetRailParticles", 0.5f);
	}

	private void ResetRailParticles()
	{
		for (int i = 0; i < this.lives; i++)
		{
			PackedSprite[] sprites = this.railParticles[i].GetComponentsInChildren<PackedSprite>();
			foreach (PackedSprite sprite in sprites)
			{
				sprite.SetSize(this.railParticleSize.x, this.railParticleSize.y);
			}
		}
	}

	/// <summary>
	/// Ends the run, or offers a revival. It is ignored while rushing or already dead. It saves a
	/// new personal best and then either shows the revival offer or goes to the score screen.
	/// </summary>
	private void Die()
	{
		if (this.rushing || this.dead)
		{
			return;
		}
		Special[] specials = UnityEngine.Object.FindObjectsOfType(typeof(Special)) as Special[];
		HeartPickup heartPickup = UnityEngine.Object.FindObjectOfType(typeof(HeartPickup)) as HeartPickup;
		// The near-powerup achievement needs a heart pickup or special within 65 units of the
		// player.
		if (heartPickup != null && Vector3.Distance(heartPickup.transform.position, this.Position) <= 65f)
		{
			Achievements.UnlockAchievement(GDAchievement.LOSE_WAGON_NEAR_POWERUP);
		}
		else
		{
			for (int i = 0; i < specials.Length; i++)
			{
				if (Vector3.Distance(specials[i].transform.position, this.Position) <= 65f)
				{
					Achievements.UnlockAchievement(GDAchievement.LOSE_WAGON_NEAR_POWERUP);
				}
			}
		}
		int personalBest = 0;
		if (Cloud.HasKey("personalBest"))
		{
			personalBest = Cloud.GetInt("personalBest");
		}
		// The distance is floored before comparing, so 1234.9 beats a stored best of 1234 only if
		// 1234 is less than 1234, which it is not.
		if (Mathf.FloorToInt(ObjectiveData.currentRun.distanceReached) > personalBest)
		{
			personalBest = Mathf.FloorToInt(ObjectiveData.currentRun.distanceReached);
			Cloud.SetInt("personalBest", personalBest);
		}
		this.dead = true;
		this.burnSource.Stop();
		this.drillSource.volume = 0f;
		Music.FadeOut(MusicTrack.Level);
		int revivalsOwned = Inventory.ItemCount("resurrection");
		int revivalPrice = -1;
		ItemList.PriceForItem("resurrection", ref revivalPrice);
		// A revival is offered outside tournaments, once per run, if one is owned or affordable. A
		// price of -1 means no price was found, so buying is not possible.
		if (!StartUI.isTournamentRun && !this.resurrected && (revivalsOwned > 0 || (revivalPrice != -1 && GoldManager.Gold >= revivalPrice)))
		{
			if (revivalsOwned > 0)
			{
				StartupConsumables.AddConsumable("resurrection", 0.1f);
			}
			else
			{
				StartupConsumables.AddConsumable("resurrection", 0.1f, "YOU HAVE", GoldManager.Gold.ToString(), revivalPrice.ToString());
			}
			// The game pauses for 3 s while the offer shows. CheckResurrect, scheduled at 0.5 s,
			// sends the player to the score screen unless the revival was taken.
			PauseManager.PauseForSeconds(3f);
			InvokeManager.Invoke(new CallBack(this.CheckResurrect), 0.5f);
		}
		else
		{
			PauseManager.PauseForSeconds(0.5f);
			InvokeManager.Invoke(new CallBack(this.GotoScore), 0.1f);
		}
	}

	/// <summary>
	/// Moves on to the score screen if no revival was activated by the time this runs.
	/// </summary>
	private void CheckResurrect()
	{
		if (!this.resurrected)
		{
			this.dead = true;
			PauseManager.Resume();
			InvokeManager.Invoke(new CallBack(this.GotoScore), 0.1f);
		}
	}

	/// <summary>
	/// Buys a revival with gold if none is owned, then consumes one. It restores full lives and
	/// starts the drop-in animation through updateFunction. If the item is not owned and cannot be
	/// bought, it returns without changes.
	/// </summary>
	public void ActivateResurrection()
	{
		if (Inventory.ItemCount("resurrection") == 0)
		{
			int price = -1;
			ItemList.PriceForItem("resurrection", ref price);
			if (price != -1 && GoldManager.Gold >= price)
			{
				GoldManager.Gold -= price;
				Inventory.AddItem("resurrection");
			}
			else
			{
				return;
			}
		}
		Inventory.RemoveItem("resurrection");
		this.resurrected = true;
		Music.FadeIn(MusicTrack.Level);
		this.lives = 3;
		if (this.character == Character.REDHEAD)
		{
			this.lives = 4;
		}
		this.originalPositions = new Vector3[this.lives];
		if (this.currentMode == GameMode.RAILCARTS || (this.currentMode == GameMode.IDLE && this.prevMode == GameMode.RAILCARTS))
		{
			this.ResurrectAfterFall();
		}
		for (int i = 0; i < this.lives; i++)
		{
			this.drillChains[i].gameObject.SetActiveRecursively(true);
			this.originalPositions[i] = this.drillChains[i].localPosition;
			// Each living chain starts 200 units above its current local position, and
			// ResurrectAnimation eases it back down.
			this.drillChains[i].localPosition = this.originalPositions[i] + Vector3.up * 200f;
		}
		for (int j = 0; j < 4; j++)
		{
			this.shieldEffect[j].gameObject.SetActiveRecursively(false);
			this.railParticles[j].SetActiveRecursively(false);
		}
		for (int k = 0; k < this.lives; k++)
		{
			this.exhaustParticles[k].Hide();
		}
		this.drillParticles.Hide();
		this.specialPickup.gameObject.active = false;
		this.explodeHole.gameObject.active = false;
		this.resurrectTimer = 0f;
		this.resurrectChain = 0;
		this.updateFunction = new CallBack(this.ResurrectAnimation);
		this.resurrecting = true;
	}

	public static bool Resurrecting
	{
		get
		{
			return Player.singleton.resurrecting;
		}
	}

	/// <summary>
	/// Animates the revival. Chain i starts 0.25 s after chain i-1 and eases down as 1 - t², while
	/// its wagon fades from bright to normal tint as 1 - t⁴.
	/// </summary>
	private void ResurrectAnimation()
	{
		this.resurrectTimer += Time.deltaTime;
		if (this.resurrectChain == 0 && this.resurrectTimer > 1f)
		{
			this.resurrectChain++;
			SFX.Play(ref this.reviveSound, this.railSwitchVolume);
		}
		for (int i = 0; i < this.lives; i++)
		{
			// For example, chain 1 at 0.75 s has t = 0.5, so it is 150 units above its resting
			// position.
			float t = this.resurrectTimer - i * 0.25f;
			if (t > 1f)
			{
				t = 1f;
			}
			this.drillChains[i].localPosition = this.originalPositions[i] + Vector3.up * 200f * (1f - t * t);
			this.wagons[i].renderer.sharedMaterial.SetColor("_MainColor", Color.white * 0.5f + Color.white * 0.5f * (1f - t * t * t * t));
		}
		// The animation ends at 1 + lives * 0.25 seconds, which is 1.75 s for three lives. It then
		// snaps everything into place and hands control back to Update.
		if (this.resurrectTimer > 1f + this.lives * 0.25f)
		{
			this.updateFunction = null;
			for (int j = 0; j < this.lives; j++)
			{
				this.drillChains[j].localPosition = this.originalPositions[j];
				this.wagons[j].renderer.sharedMaterial.SetColor("_MainColor", Color.white * 0.5f);
			}
			this.Resurrect();
		}
	}

	/// <summary>
	/// Restores play after the revival animation. Lives are refilled and two seconds of
	/// invulnerability are given before the exhaust and drill effects restart.
	/// </summary>
	private void Resurrect()
	{
		PauseManager.Resume();
		this.dead = false;
		this.resurrecting = false;
		this.invulTimer = 2f;
		this.lives = 3;
		if (this.character == Character.REDHEAD)
		{
			this.lives = 4;
		}
		for (int i = 0; i < this.lives; i++)
		{
			this.drillChains[i].gameObject.SetActiveRecursively(true);
		}
		for (int j = 0; j < 4; j++)
		{
			this.railParticles[j].SetActiveRecursively(false);
		}
		for (int k = 0; k < this.lives; k++)
		{
			this.exhaustParticles[k].Hide();
			this.exhaustParticles[k].Show();
		}
		this.drillParticles.Hide();
		this.drillParticles.Show();
		this.specialPickup.gameObject.active = false;
		this.explodeHole.gameObject.active = false;
	}

	public int Lives
	{
		get
		{
			return this.lives;
		}
	}

	public bool MaxLife
	{
		get
		{
			// Full health is 3 wagons, or 4 for the redhead outside a tournament run.
			return this.lives == 4 || (this.lives == 3 && (this.character != Character.REDHEAD || StartUI.isTournamentRun));
		}
	}

	/// <summary>
	/// Applies damage. It is ignored during invulnerability, headstart, falls and the escape pod,
	/// and a hit taken during a special is absorbed by the shield. Every accepted hit resets the
	/// lava no-hit streak.
	/// </summary>
	public void Hit(int damage)
	{
		if (this.invulTimer > 0f || Ground.HeadstartActive || this.abyssFalling || this.escapePod)
		{
			return;
		}
		Player.distanceThroughLavaNoHits = 0f;
		PlayerPrefs.SetFloat("distanceThroughLavaNoHits", Player.distanceThroughLavaNoHits);
		this.face.Scared(this.character);
		if (Ground.SpecialActive)
		{
			// Without the shield generator the first hit ends the special. With it, specialHits
			// goes from 0 to 1 and the post-increment test 0 > 0 fails, so only the second hit
			// ends it.
			if (!Player.UpgradeActive(Upgrade.SHIELD_GENERATOR, false) || (Player.UpgradeActive(Upgrade.SHIELD_GENERATOR, false) && this.specialHits++ > 0))
			{
				Ground.DeactivateSpecial();
				this.specialHits = 0;
			}
			this.shieldWhiteTimer = 1f;
			this.invulTimer = 0.25f;
			return;
		}
		if (this.dead)
		{
			return;
		}
		ObjectiveData.currentRun.numberOfTimesHit++;
		// Surviving wagons clear nearby obstacles at once. HitEffect, run 0.15 s later, destroys
		// the wagon and decides between death and escape pod.
		this.lives -= damage;
		if (this.lives > 0)
		{
			this.DestroySurroundingObstacles();
		}
		WhiteScreen.BlinkForSeconds(0.2f, 0.5f);
		InvokeManager.Invoke(new CallBack(this.HitEffect), 0.15f);
		// Invulnerability is added, not set, so it stacks with any time already left.
		this.invulTimer += 1f;
		CameraAnimation.ShakeFor(0.25f);
	}

	/// <summary>
	/// Shows lava burn. A burn value from 0 to 1 reddens the shared wagon material by lowering
	/// green and blue, so 0.4 gives (1, 0.6, 0.6) before the usual halving. Steam shows on living
	/// wagons while burning and is cleared on all four when not.
	/// </summary>
	public void UpdateBurn(float burn)
	{
		Color tint = Color.white;
		tint.g = 1f - burn;
		tint.b = 1f - burn;
		if (burn > 0f)
		{
			for (int i = 0; i < this.lives; i++)
			{
				this.lavaSteam[i].enableEmission = true;
			}
			if (!this.burnSource.isPlaying && SFX.Enabled)
			{
				this.burnSource.Play();
			}
		}
		else
		{
			for (int j = 0; j < 4; j++)
			{
				this.lavaSteam[j].enableEmission = false;
			}
			this.burnSource.Stop();
		}
		if (SFX.Enabled)
		{
			this.burnSource.volume = burn * this.burnSourceVolume;
		}
		else
		{
			this.burnSource.volume = 0f;
		}
		this.wagons[0].renderer.sharedMaterial.SetColor("_MainColor", tint * 0.5f);
	}

	/// <summary>
	/// Finishes a hit 0.15 s after Hit. The chain at index lives, the one just lost, explodes and
	/// hides: going from 3 to 2 lives explodes chain 2. At zero lives it starts the escape pod or
	/// Die.
	/// </summary>
	private void HitEffect()
	{
		SFX.Play(ref this.cartExplosion, 0.5f);
		if (this.lives <= 0)
		{
			if (!this.escapePod && Player.UpgradeActive(Upgrade.ESCAPE_POD, false))
			{
				this.EscapePod();
			}
			else
			{
				this.Die();
			}
		}
		if (this.lives >= 0)
		{
			this.explodeEffect.position = this.drillChains[this.lives].position - Vector3.forward * 10f;
			this.explodeEffect.gameObject.active = true;
			this.explodeEffect.animation.Play("explode_effect");
			InvokeManager.Invoke(new CallBack(this.DeactivateExplode), 0.5f);
			UnityEngine.Object.Instantiate(this.machineExplosion, this.drillChains[this.lives].position - Vector3.forward * 5f, Quaternion.identity);
			this.drillChains[this.lives].gameObject.SetActiveRecursively(false);
		}
		// The crater effect shows only outside rail modes, and the drill and lava effects stop
		// once no wagon is left.
		if (this.lives == 0)
		{
			if (!this.escapePod && this.currentMode != GameMode.RAILCARTS && (this.currentMode != GameMode.IDLE || this.prevMode != GameMode.RAILCARTS))
			{
				this.explodeHole.gameObject.active = true;
			}
			this.LavaTransform.gameObject.SetActiveRecursively(false);
			this.drillParticles.Hide();
		}
	}

	/// <summary>
	/// Replaces the train with the escape pod. Setting dead and escapePod makes Hit, Heal and falls
	/// ignore the player, and Update keeps the pod graphic under the lead. The upgrade level sets
	/// the boost: 1000, 2500 or 5000.
	/// </summary>
	private void EscapePod()
	{
		MonoBehaviour.print("ESCAPE POD!");
		this.dead = true;
		this.escapePod = true;
		this.drillChains[0].gameObject.SetActiveRecursively(false);
		this.drillChains[1].gameObject.SetActiveRecursively(false);
		this.drillChains[2].gameObject.SetActiveRecursively(false);
		for (int i = 0; i < 4; i++)
		{
			this.exhaustParticles[i].Hide();
		}
		for (int j = 0; j < this.shieldEffect.Length; j++)
		{
			this.shieldEffect[j].gameObject.SetActiveRecursively(false);
		}
		this.lavaSteam[0].enableEmission = false;
		this.lavaSteam[1].enableEmission = false;
		this.lavaSteam[2].enableEmission = false;
		this.lavaSteam[3].enableEmission = false;
		this.wagons[0].animation.Stop();
		this.wagons[1].animation.Stop();
		this.wagons[2].animation.Stop();
		this.wagons[3].animation.Stop();
		this.podGraphic.gameObject.SetActiveRecursively(true);
		this.podGraphic.transform.position = this.Position;
		switch (Inventory.GetUpgradeLevel(Upgrade.ESCAPE_POD))
		{
		case 1:
			Ground.EscapePodBoost(1000f);
			break;
		case 2:
			Ground.EscapePodBoost(2500f);
			break;
		case 3:
			Ground.EscapePodBoost(5000f);
			break;
		}
	}

	/// <summary>
	/// Ends the escape pod with an explosion at the pod. dead is cleared right before Die, because
	/// Die returns early when dead is already set.
	/// </summary>
	internal void EscapePodDeath()
	{
		if (this.currentMode != GameMode.RAILCARTS && (this.currentMode != GameMode.IDLE || this.prevMode != GameMode.RAILCARTS))
		{
			this.explodeHole.gameObject.active = true;
		}
		this.LavaTransform.gameObject.SetActiveRecursively(false);
		this.drillParticles.Hide();
		SFX.Play(ref this.cartExplosion, 0.5f);
		this.escapePod = false;
		this.explodeEffect.position = this.podGraphic.transform.position - Vector3.forward * 10f;
		this.explodeEffect.gameObject.active = true;
		this.explodeEffect.animation.Play("explode_effect");
		InvokeManager.Invoke(new CallBack(this.DeactivateExplode), 0.5f);
		UnityEngine.Object.Instantiate(this.machineExplosion, this.podGraphic.transform.position - Vector3.forward * 5f, Quaternion.identity);
		this.podGraphic.gameObject.SetActiveRecursively(false);
		this.dead = false;
		this.Die();
	}

	private void DeactivateExplode()
	{
		this.explodeEffect.gameObject.active = false;
	}

	public void CheckPoint()
	{
		this.goldRush = this.maxGoldRush;
	}

	public void AddRush(float amount)
	{
	}

	public float CurrentBoost
	{
		get
		{
			return this.boostSpeed;
		}
	}

	/// <summary>
	/// Adds BOOST_INCREASE to the boost, capped at 1 plus 0.2 per afterburner level: level 2 caps
	/// it at 1.4. With the afterburner a repeating 0.035 s timer is created once and restarted to
	/// flicker the boost flames.
	/// </summary>
	public void Boost()
	{
		ObjectiveData.currentRun.boostsUsed++;
		float afterburnerBonus = 0f;
		if (Player.UpgradeActive(Upgrade.AFTERBURNER, false))
		{
			if (this.boostTimer == null)
			{
				this.boostTimer = TimerManager.Create(new Timer.TimerCallback(this.PingPongBoostGraphic), 0.035f, 0.035f, false, true);
			}
			if (!this.boostTimer.Running)
			{
				this.boostTimer.Start();
			}
			afterburnerBonus = 0.2f * Inventory.GetUpgradeLevel(Upgrade.AFTERBURNER);
		}
		this.boostSpeed += this.BOOST_INCREASE;
		if (this.boostSpeed > 1f + afterburnerBonus)
		{
			this.boostSpeed = 1f + afterburnerBonus;
		}
	}

	/// <summary>
	/// Toggles the flames on each timer tick while boosting. The timer stops once the boost is
	/// below 0.25 and the flames are hidden.
	/// </summary>
	private void PingPongBoostGraphic()
	{
		if (!this.boostVisible && this.boostSpeed > 0f)
		{
			this.SetBoostGraphics(this.boostVisible = true);
		}
		else
		{
			this.SetBoostGraphics(this.boostVisible = false);
		}
		if (this.boostSpeed < 0.25f && !this.boostVisible)
		{
			this.boostTimer.Stop();
		}
	}

	/// <summary>
	/// Each living wagon has two flame renderers, so only the first lives * 2 are changed.
	/// </summary>
	private void SetBoostGraphics(bool visible)
	{
		for (int i = 0; i < this.boostGraphics.Length && i < this.lives * 2; i++)
		{
			this.boostGraphics[i].enabled = visible;
		}
	}

	public void Hide()
	{
		for (int i = 0; i < this.drillChains.Count; i++)
		{
			this.drillChains[i].gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Shows only the living chains and resets every effect to hidden. Wagon animations are frozen
	/// before a run, and a pending character change is applied through Init.
	/// </summary>
	public void Show()
	{
		for (int i = 0; i < this.lives; i++)
		{
			this.drillChains[i].gameObject.SetActiveRecursively(true);
		}
		for (int j = this.lives; j < 4; j++)
		{
			this.drillChains[j].gameObject.SetActiveRecursively(false);
		}
		for (int k = 0; k < 4; k++)
		{
			this.exhaustParticles[k].Hide();
		}
		for (int l = 0; l < 4; l++)
		{
			this.railParticles[l].SetActiveRecursively(false);
		}
		for (int m = 0; m < this.shieldEffect.Length; m++)
		{
			this.shieldEffect[m].gameObject.SetActiveRecursively(false);
		}
		this.drillParticles.Hide();
		this.specialPickup.gameObject.active = false;
		if (!Player.started)
		{
			this.wagons[0].animation.Stop();
			this.wagons[1].animation.Stop();
			this.wagons[2].animation.Stop();
			this.wagons[3].animation.Stop();
		}
		if (this.shouldInit)
		{
			this.Init();
		}
	}

	/// <summary>
	/// Each distance checkpoint is reported once on this device, with a PlayerPrefs flag marking it
	/// as done. Collected seconds lead to the minigame after 1 s; otherwise the end-of-run
	/// objective screen opens.
	/// </summary>
	private void GotoScore()
	{
		if (!PlayerPrefs.HasKey("testflight_1000m") && ObjectiveData.currentRun.distanceReached >= 1000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 1000m");
			PlayerPrefs.SetInt("testflight_1000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_2000m") && ObjectiveData.currentRun.distanceReached >= 2000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 2000m");
			PlayerPrefs.SetInt("testflight_2000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_3000m") && ObjectiveData.currentRun.distanceReached >= 3000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 3000m");
			PlayerPrefs.SetInt("testflight_3000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_4000m") && ObjectiveData.currentRun.distanceReached >= 4000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 4000m");
			PlayerPrefs.SetInt("testflight_4000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_5000m") && ObjectiveData.currentRun.distanceReached >= 5000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 5000m");
			PlayerPrefs.SetInt("testflight_5000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_6000m") && ObjectiveData.currentRun.distanceReached >= 6000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 6000m");
			PlayerPrefs.SetInt("testflight_6000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_7000m") && ObjectiveData.currentRun.distanceReached >= 7000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 7000m");
			PlayerPrefs.SetInt("testflight_7000m", 1);
		}
		if (!PlayerPrefs.HasKey("testflight_8000m") && ObjectiveData.currentRun.distanceReached >= 8000f)
		{
			TestFlightSDK.PassCheckpoint("Reached 8000m");
			PlayerPrefs.SetInt("testflight_8000m", 1);
		}
		if (this.SecondsCollected > 0)
		{
			base.Invoke("ToMiniGameDelayed", 1f);
		}
		else
		{
			ObjectiveScreen.mode = ObjectiveScreenMode.END_OF_RUN;
			HudManager.ActivateOverlay(typeof(ObjectiveScreen));
		}
	}

	private void ToMiniGameDelayed()
	{
		BlackScreen.Fade(new CallBack(this.ToMiniGame));
	}

	/// <summary>
	/// Swaps the run's textures for the minigame's and menu's. The Reset message first returns the
	/// player to its menu state.
	/// </summary>
	private void ToMiniGame()
	{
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
		TextureManager.Load(MaterialIndex.MINIGAME);
		TextureManager.Load(MaterialIndex.MINIGAME_TEXT);
		TextureManager.Load(MaterialIndex.SHOP_ICONS);
		TextureManager.Load(MaterialIndex.SHOP_ICONS_DOUBLE);
		TextureManager.Load(MaterialIndex.MENU_BG);
		TextureManager.Load(MaterialIndex.MENU_ENVIRONMENT);
		TextureManager.Load(MaterialIndex.MENU_TREES1);
		TextureManager.Load(MaterialIndex.MENU_TREES2);
		TextureManager.Load(MaterialIndex.LOGO_SPRITE);
		PauseManager.Resume();
		Minigame.Show();
		HudManager.ActivateUIScreen(typeof(MiniGameUI));
		Player.Singleton.Hide();
		StartupGraphics.Hide();
		BlackScreen.Continue();
		GameState.gameState = GState.MINIGAME;
	}

	/// <summary>
	/// Returns the player to its pre-run state and the menu. It clears the per-run flags and
	/// counters, runs Init, and sets the mode back to NORMAL.
	/// </summary>
	internal void Reset()
	{
		PoolManager.ResetPools();
		this.magnetActive = false;
		this.resurrected = false;
		this.escapePod = false;
		this.podGraphic.gameObject.SetActiveRecursively(false);
		// The lava no-hit streak is saved here, not cleared, so it carries across runs until a hit
		// resets it.
		PlayerPrefs.SetFloat("distanceThroughLavaNoHits", Player.distanceThroughLavaNoHits);
		this.switches = 0;
		Player.timePlayed = 0f;
		Player.wallsHit = 0;
		this.heals = 0;
		this.wagons[0].renderer.sharedMaterial.SetColor("_MainColor", Color.white * 0.5f);
		Player.started = false;
		this.Init();
		this.currentMode = GameMode.NORMAL;
		this.nextMode = GameMode.NORMAL;
		this.dead = false;
		this.rushing = false;
		this.SetWagon(this.selectedWagon);
		this.SetDrill(this.selectedDrill);
		Player.Singleton.audio.Stop();
		this.railSource.volume = 0f;
		this.drillSource.volume = 0f;
		this.nextSpecialInfo = null;
		Music.PlayTrack(MusicTrack.Menu);
		HudManager.ActivateUIScreen(typeof(StartUI));
	}

	/// <summary>
	/// In tournaments the redhead loses the fourth wagon so every character starts with three.
	/// </summary>
	public void TournamentRun()
	{
		if (this.character == Character.REDHEAD)
		{
			this.lives = 3;
			this.drillChains[3].gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Restores the train to the layout recorded in Start, so basePositions must already be set. It
	/// also sets lives from the character and hides every effect and run-only object.
	/// </summary>
	private void Init()
	{
		this.T.position = this.basePositions[0];
		this.drillChains[0].gameObject.SetActiveRecursively(true);
		this.drillChains[1].gameObject.SetActiveRecursively(true);
		this.drillChains[2].gameObject.SetActiveRecursively(true);
		if (this.boostTimer != null)
		{
			this.boostTimer.Stop();
		}
		this.SetBoostGraphics(false);
		this.lives = 3;
		if (this.character == Character.REDHEAD)
		{
			this.lives = 4;
			this.drillChains[3].gameObject.SetActiveRecursively(true);
		}
		else
		{
			this.drillChains[3].gameObject.SetActiveRecursively(false);
		}
		for (int i = 0; i < 4; i++)
		{
			this.exhaustParticles[i].Hide();
		}
		for (int j = 0; j < this.shieldEffect.Length; j++)
		{
			this.shieldEffect[j].gameObject.SetActiveRecursively(false);
		}
		this.shieldEffect[0].renderer.sharedMaterial.SetColor("_MainColor", this.shieldColor);
		this.lavaSteam[0].enableEmission = false;
		this.lavaSteam[1].enableEmission = false;
		this.lavaSteam[2].enableEmission = false;
		this.lavaSteam[3].enableEmission = false;
		this.wagons[0].animation.Stop();
		this.wagons[1].animation.Stop();
		this.wagons[2].animation.Stop();
		this.wagons[3].animation.Stop();
		this.drillChains[0].localPosition = this.basePositions[1];
		this.drillChains[1].localPosition = this.basePositions[2];
		this.drillChains[2].localPosition = this.basePositions[3];
		this.drillChains[3].localPosition = this.basePositions[4];
		this.drillChains[0].localRotation = Quaternion.identity;
		this.drillChains[1].localRotation = Quaternion.identity;
		this.drillChains[2].localRotation = Quaternion.identity;
		this.drillChains[3].localRotation = Quaternion.identity;
		this.wagons[0].T.localPosition = Vector3.zero;
		this.wagons[1].T.localPosition = Vector3.zero;
		this.wagons[2].T.localPosition = Vector3.zero;
		this.wagons[3].T.localPosition = Vector3.zero;
		this.wagons[0].T.localScale = Vector3.one;
		this.wagons[1].T.localScale = Vector3.one;
		this.wagons[2].T.localScale = Vector3.one;
		this.wagons[3].T.localScale = Vector3.one;
		this.wagons[0].T.localRotation = Quaternion.identity;
		this.wagons[1].T.localRotation = Quaternion.identity;
		this.wagons[2].T.localRotation = Quaternion.identity;
		this.wagons[3].T.localRotation = Quaternion.identity;
		this.SetWagon(this.selectedWagon);
		foreach (GameObject activeOn in this.activeOnGO)
		{
			activeOn.active = false;
		}
		foreach (GameObject railParticle in this.railParticles)
		{
			railParticle.SetActiveRecursively(false);
		}
		this.LavaTransform.gameObject.SetActiveRecursively(false);
		this.drillParticles.Hide();
		this.UpdateDrillEffects();
		this.explodeHole.gameObject.active = false;
		this.specialPickup.gameObject.active = false;
		this.CheckUpgrades();
	}

	/// <summary>
	/// Shows the turret when the auto railgun or worm repellor upgrade is active. Objects tagged
	/// "RailgunTurret" and "RailgunShoot" must exist in the scene, or the lookups return null and
	/// the renderer access throws.
	/// </summary>
	private void CheckUpgrades()
	{
		if (this.gunTurret == null)
		{
			this.gunTurret = GameObject.FindWithTag("RailgunTurret");
		}
		GameObject.FindWithTag("RailgunShoot").renderer.enabled = false;
		if (Player.UpgradeActive(Upgrade.AUTO_RAILGUN, false) || Player.UpgradeActive(Upgrade.WORM_REPELLOR, false))
		{
			this.gunTurret.active = true;
		}
		else
		{
			this.gunTurret.active = false;
		}
	}

	public static void PrematurelyExitSpecial()
	{
		Player.Singleton.SwitchMode();
	}

	/// <summary>
	/// From NORMAL it queues rails through PRE_RAILCARTS. From any other mode it records completion
	/// stats, saves rail distance, fetches the next special event and queues a return to NORMAL.
	/// </summary>
	private void SwitchMode()
	{
		if (this.currentMode == GameMode.NORMAL)
		{
			this.SetNextMode(GameMode.PRE_RAILCARTS);
		}
		else
		{
			if (this.currentMode == GameMode.MOTHERWORM)
			{
				ObjectiveData.currentRun.motherWormCompleted = true;
				if (ObjectiveData.currentRun.motherWormHits == 0)
				{
					Achievements.UnlockAchievement(GDAchievement.MOTHERWORM_ESCAPE);
				}
			}
			if (this.currentMode == GameMode.LAVAPATH)
			{
				ObjectiveData.currentRun.lavaCompleted = true;
				if (ObjectiveData.currentRun.distanceThroughLava == 0f)
				{
					Achievements.UnlockAchievement(GDAchievement.DONT_HIT_LAVA);
				}
				if (Player.distanceThroughLavaNoHits >= 1000f)
				{
					Achievements.UnlockAchievement(GDAchievement.THROUGH_LAVA);
				}
			}
			this.switches = 0;
			// Achievement progress is a percentage of 10000 rail units, so 2500 travelled reports
			// 25.
			Achievements.UnlockAchievement(GDAchievement.ON_THE_RAILS, this.travelledOnRails / 10000f * 100f);
			PlayerPrefs.SetFloat("travelledOnRails", this.travelledOnRails);
			this.StartSpecialModes();
			foreach (GameObject railParticle in this.railParticles)
			{
				railParticle.SetActiveRecursively(false);
			}
			this.SetNextMode(GameMode.NORMAL);
		}
	}

	public GameMode NextMode
	{
		get
		{
			return this.nextMode;
		}
	}

	public GameMode PrevMode
	{
		get
		{
			return this.prevMode;
		}
	}

	public bool WaitingForNextMode
	{
		get
		{
			return this.shouldSetNextMode;
		}
	}

	/// <summary>
	/// Only queues the mode; Update applies it through InitiateNextMode once the spawner is ready.
	/// </summary>
	private void SetNextMode(GameMode mode)
	{
		this.shouldSetNextMode = true;
		this.nextMode = mode;
	}

	/// <summary>
	/// Enters IDLE and fires the idle event. It records the previous mode so rail behaviour can
	/// continue through IDLE, and fixes the distance at which the timed mode ends.
	/// </summary>
	private void InitiateNextMode()
	{
		this.shouldSetNextMode = false;
		if (this.nextMode == GameMode.RAILCARTS)
		{
			this.trackOffset = 0;
			// Rails start on the lane nearest the player: within 50 units of the left bound gives
			// lane -1, and of the right bound gives lane 1.
			if (this.Position.x < Spawner.Singleton.xMin + 50f)
			{
				this.trackOffset--;
			}
			else if (this.Position.x > Spawner.Singleton.xMax - 50f)
			{
				this.trackOffset++;
			}
		}
		this.targetDistance = Ground.Distance + this.specialLength;
		this.prevMode = this.currentMode;
		this.currentMode = GameMode.IDLE;
		if (this.idle != null)
		{
			this.idle();
		}
	}

	/// <summary>
	/// Applies the mode queued by SetNextMode, runs its event or setup, and clears nextMode to
	/// IDLE.
	/// </summary>
	public void GotoNextMode()
	{
		switch (this.nextMode)
		{
		case GameMode.LAVAPATH:
			if (this.lavaPath != null)
			{
				this.lavaPath();
			}
			break;
		case GameMode.QUICKSWAP:
			if (this.quickSwap != null)
			{
				this.quickSwap();
			}
			// A quick swap lasts a fixed 10 s before SwitchMode returns to NORMAL.
			InvokeManager.Invoke(new CallBack(this.SwitchMode), 10f);
			break;
		case GameMode.NORMAL:
			if (this.backToNormal != null)
			{
				this.backToNormal();
			}
			break;
		// PRE_RAILCARTS becomes the current mode at once and queues RAILCARTS. The early return
		// keeps that queued mode from being cleared below.
		case GameMode.PRE_RAILCARTS:
			this.LavaTransform.gameObject.SetActiveRecursively(false);
			this.currentMode = this.nextMode;
			this.SetNextMode(GameMode.RAILCARTS);
			return;
		case GameMode.RAILCARTS:
			this.railSource.Play();
			this.audio.Stop();
			if (!SFX.Enabled)
			{
				this.railSource.volume = 0f;
			}
			break;
		case GameMode.MOTHERWORM:
			SFX.Play(ref this.motherWormSpawn, this.motherWormSpawnVolume);
			this.Boost();
			break;
		}
		this.currentMode = this.nextMode;
		this.nextMode = GameMode.IDLE;
	}

	/// <summary>
	/// Removes the first six characters of the item name and maps the rest, so "drill_normal"
	/// becomes "normal".
	/// </summary>
	public void SetDrill(string uniqueName)
	{
		string wagonName = uniqueName.Substring(6);
		this.SetDrill(Player.StringToWagonType(wagonName));
	}

	/// <summary>
	/// Saves the drill choice and switches its animation, particles and looping audio clip, all
	/// indexed by the drill type.
	/// </summary>
	public void SetDrill(WagonType type)
	{
		this.selectedDrill = type;
		this.drill.PlayAnim((int)this.selectedDrill * 2 + 1);
		PlayerPrefs.SetInt("selectedDrill", (int)this.selectedDrill);
		this.drillParticles.SetParticle(this.selectedDrill, Player.started);
		this.drillSource.clip = this.drillAudio[(int)this.selectedDrill];
		this.drillSource.Play();
	}

	/// <summary>
	/// Removes the first six characters like SetDrill, so "wagon_normal" becomes "normal".
	/// </summary>
	public void SetWagon(string uniqueName)
	{
		string wagonName = uniqueName.Substring(6);
		this.SetWagon(Player.StringToWagonType(wagonName));
	}

	/// <summary>
	/// Applies the wagon sprite to all four wagons, frozen before a run. It saves the choice and
	/// updates the exhaust of living wagons.
	/// </summary>
	public void SetWagon(WagonType type)
	{
		this.selectedWagon = type;
		foreach (PackedSprite wagon in this.wagons)
		{
			wagon.PlayAnim((int)this.selectedWagon * 2);
		}
		if (!Player.started)
		{
			for (int j = 0; j < this.wagons.Length; j++)
			{
				this.wagons[j].animation.Stop();
			}
		}
		PlayerPrefs.SetInt("selectedWagon", (int)this.selectedWagon);
		for (int k = 0; k < this.lives; k++)
		{
			this.exhaustParticles[k].SetParticle(this.selectedWagon, Player.started);
		}
	}

	/// <summary>
	/// Removes the first seven characters and matches the rest against the three known characters.
	/// An unknown name keeps the current character, but it is still saved and shouldInit still
	/// makes the next Show run Init.
	/// </summary>
	public void SetDigger(string uniqueName)
	{
		string characterName = uniqueName.Substring(7);
		if (characterName == "blonde")
		{
			this.character = Character.BLONDE;
		}
		else if (characterName == "redhead")
		{
			this.character = Character.REDHEAD;
		}
        else if (characterName == "richdude")
        {
            this.character = Character.RICHDUDE;
        }
        else
		{
			Debug.LogError("Unrecognized character: " + characterName);
		}
		this.shouldInit = true;
		PlayerPrefs.SetInt("selectedCharacter", (int)this.character);
	}

	/// <summary>
	/// Adds to any invulnerability time already left rather than replacing it.
	/// </summary>
	public static void Invulnirable(float time)
	{
		Player.Singleton.invulTimer += time;
	}

	/// <summary>
	/// Unknown names log an error and fall back to NORMAL, so a bad item name never leaves the
	/// wagon unset.
	/// </summary>
	public static WagonType StringToWagonType(string s)
	{
		switch (s)
		{
		case "normal":
			return WagonType.NORMAL;
		case "saiyan":
			return WagonType.SAIYAN;
		case "scrap":
			return WagonType.SCRAPTANK;
		case "chariot":
			return WagonType.CHARIOT;
		case "clock":
			return WagonType.CLOCK;
		case "rainbow":
			return WagonType.RAINBOW;
		case "death":
			return WagonType.DEATH;
		case "hoefijzer":
			return WagonType.HOEFIJZER;
		case "keg":
			return WagonType.KEG;
		case "magma":
			return WagonType.MAGMA;
		case "nemo":
			return WagonType.NEMO;
		case "sherrif":
			return WagonType.SHERRIF;
		case "time":
			return WagonType.TIME;
		case "burger":
			return WagonType.BURGER;
		case "mech":
			return WagonType.MECH;
		case "worm":
			return WagonType.WORM;
		default:
			Debug.LogError("NO VALID WAGON TYPE ASSOCIATED WITH THIS STRING: " + s);
			return WagonType.NORMAL;
		}
	}

	/// <summary>
	/// Heals one wagon, up to 3 lives or 4 for the redhead. The flash, pause and heal counter
	/// happen even at full life, but then the method returns before the sounds and wagon restore.
	/// The second heal unlocks the achievement.
	/// </summary>
	public void Heal()
	{
		if (this.escapePod)
		{
			return;
		}
		this.heals++;
		if (this.heals == 2)
		{
			Achievements.UnlockAchievement(GDAchievement.DIAMOND_HEART);
		}
		this.face.Smile(this.character);
		WhiteScreen.BlinkForSeconds(0.5f, 0.5f);
		PauseManager.PauseForSeconds(1f);
		if (this.lives < 3 || (this.lives < 4 && this.character == Character.REDHEAD))
		{
			this.lives++;
		}
		else
		{
			return;
		}
		SFX.Play(ref this.heartPickupSound, 0.5f);
		InvokeManager.Invoke(new CallBack(this.RepairSound), 0.01f);
		// The restored wagon is chain lives - 1, the slot HitEffect emptied last. Its shield stays
		// visible only while a special is active.
		this.drillChains[this.lives - 1].gameObject.SetActiveRecursively(true);
		this.exhaustParticles[this.lives - 1].Hide();
		this.exhaustParticles[this.lives - 1].SetParticle(this.selectedWagon, true);
		if (!Ground.SpecialActive)
		{
			this.shieldEffect[this.lives - 1].gameObject.SetActiveRecursively(false);
		}
		Player.Invulnirable(0.5f);
		InvokeManager.Invoke(new CallBack(Player.Singleton.DestroySurroundingObstacles), 0.01f);
	}

	private void RepairSound()
	{
		SFX.Play(ref this.repairSound, 0.5f);
	}

	/// <summary>
	/// Starts a special. It resets the shield hit count, warning timer and fire timer, then plays
	/// the pickup flash. The persisted pickup count reports achievement progress as a share of 50,
	/// so 75 pickups report 150.
	/// </summary>
	public static void SpecialPickup()
	{
		int specialsPicked = 0;
		Player.Singleton.specialHits = 0;
		Player.Singleton.shieldSoundTime = 3f;
		if (PlayerPrefs.HasKey("numSpecials"))
		{
			specialsPicked = PlayerPrefs.GetInt("numSpecials");
		}
		specialsPicked++;
		PlayerPrefs.SetInt("numSpecials", specialsPicked);
		if (specialsPicked >= 50)
		{
			Achievements.UnlockAchievement(GDAchievement.ROCK_STAR, specialsPicked / 50f * 100f);
		}
		Player.Singleton.fireTimer = refireTime;
		Player.Singleton.face.Smile(Player.Singleton.Character);
		Player.Singleton.specialPickup.gameObject.active = true;
		Player.Singleton.specialPickup.PlayAnim("SpecialPickup");
		// The flash lasts three times the pickup animation, and Update fades it out over that
		// time.
		Player.Singleton.specialPickupTimer = Player.Singleton.specialPickup.GetCurAnim().GetLength() * 3f;
		WhiteScreen.BlinkForSeconds(0.5f, 0.5f);
		PauseManager.PauseForSeconds(1f);
		SFX.Play(ref Player.Singleton.specialSound, 0.75f);
		InvokeManager.Invoke(new CallBack(Player.Singleton.DestroySurroundingObstacles), 0.01f);
		for (int i = 0; i < Player.Singleton.lives; i++)
		{
			Player.Singleton.shieldEffect[i].SetColor(Color.white);
			Player.Singleton.shieldEffect[i].gameObject.SetActiveRecursively(true);
			// Shield frames are staggered as i * 2 % 5, giving frames 0, 2, 4 and 1, so the four
			// shields do not pulse together.
			Player.Singleton.shieldEffect[i].SetCurFrame(i * 2 % 5);
		}
	}

	/// <summary>
	/// Applies a one-damage hit from a wall and chooses where steering is pushed for the next half
	/// second. Walls beyond ±50 push toward the centre, while closer walls push 100 units to the
	/// side away from the wall.
	/// </summary>
	public void HitWall(Transform wall)
	{
		if (this.invulTimer > 0f || Ground.HeadstartActive || this.abyssFalling)
		{
			return;
		}
		this.hitWall = true;
		if (++Player.wallsHit >= 4)
		{
			Achievements.UnlockAchievement(GDAchievement.BUMP_ROCKS);
		}
		SFX.Play(ref this.hitWallSound, 0.35f, 0.1f);
		this.Hit(1);
		// A running wall timer is not extended, so rapid repeat hits keep the first half-second
		// window.
		if (this.hitWallTimer <= 0f)
		{
			this.hitWallTimer = 0.5f;
		}
		this.hitWall = false;
		if (wall.position.x < -50f || wall.position.x > 50f)
		{
			this.wallEscapePosition = 0f;
		}
		else if (wall.position.x > this.Position.x)
		{
			this.wallEscapePosition = -100f;
		}
		else
		{
			this.wallEscapePosition = 100f;
		}
	}

	public void ShowMagnet()
	{
		this.magnetTimer = 1f;
	}

	/// <summary>
	/// Sends "Kill" to every Destructible within 250 units on the given layer mask.
	/// </summary>
	private void DestroySurroundingObstacles()
	{
		Collider[] nearby = Physics.OverlapSphere(this.Position, 250f, 65536);
		for (int i = 0; i < nearby.Length; i++)
		{
			Destructible destructible = nearby[i].GetComponent<Destructible>();
			if (destructible)
			{
				destructible.SendMessage("Kill");
			}
		}
	}

	/// <summary>
	/// Magnet radii: small and medium come from permanent upgrades, and the consumable size is the
	/// default.
	/// </summary>
	private const float MAGNET_SMALL = 45f;

	private const float MAGNET_MEDIUM = 75f;

	private const float MAGNET_CONSUMABLE = 30f;

	/// <summary>
	/// Seconds between bullet pairs while a special is active.
	/// </summary>
	private const float refireTime = 0.1f;

	/// <summary>
	/// Seconds after a lane switch during which the drag origin keeps following the finger.
	/// </summary>
	private const float SWITCH_TIME = 0.2f;

	private static Player singleton = null;

	private static Upgrade[] upgrades;

	public PlayerFace face;

	private Character character;

	public WagonType selectedDrill;

	public WagonType selectedWagon;

	/// <summary>
	/// Chain 0 is the lead that steering moves, and the others follow it. At least four are
	/// expected, since several methods index up to 3.
	/// </summary>
	public List<Transform> drillChains;

	public SphereCollider[] colliders;

	public SphereCollider nearMissCollider;

	public float chainDistance;

	public PackedSprite podGraphic;

	public ParticleSystem[] lavaSteam;

	private bool dead;

	internal bool escapePod;

	private static bool started = false;

	private Vector3 mousePos;

	public float maxGoldRush = 100f;

	private float goldRush;

	public float rushConsumptionDelay = 1f;

	public float rushConsumption = 0.5f;

	public float rushDecrease = 30f;

	private float currentRushConsumption;

	private int _secondsCollected;

	private float rushConsumptionTimer;

	private float tapTimer = 1f;

	/// <summary>
	/// Remaining special time at which the next losing-shield warning plays. SpecialPickup sets it
	/// to 3 and each warning lowers it by 1.
	/// </summary>
	private float shieldSoundTime = -1f;

	private bool rushing;

	private bool sideBySide;

	public GameMode currentMode;

	public PackedSprite[] wagons;

	public PackedSprite drill;

	/// <summary>
	/// Rail lane: -1 left, 0 middle, 1 right.
	/// </summary>
	internal int trackOffset;

	public Transform LevelTransform;

	public List<GameObject> railParticles;

	public Transform LavaTransform;

	public Transform HoleTransform;

	public Transform T;

	public ParticleCollection[] exhaustParticles;

	public ParticleCollection drillParticles;

	/// <summary>
	/// Root world position followed by the four chains' local positions, captured in Start and
	/// restored by Init.
	/// </summary>
	private Vector3[] basePositions;

	public AudioClip[] drillAudio;

	public AudioClip heartPickupSound;

	public AudioClip repairSound;

	public AudioClip specialSound;

	public AudioClip hitWallSound;

	public AudioClip losingShieldSound;

	public AudioClip reviveSound;

	public AudioSource drillSource;

	public AudioSource gunSource;

	public AudioSource burnSource;

	public AudioClip cartExplosion;

	public AudioSource railSource;

	public AudioSource lavaSource;

	internal float gunSourceVolume = 0.5f;

	internal float drillSourceVolume = 0.15f;

	internal float burnSourceVolume = 1f;

	/// <summary>
	/// Per-drill volume cap for the steering sound, indexed by the selected drill type.
	/// </summary>
	private float[] drillSourceVolumes = new float[] { 0.345f, 0.575f, 0.86249995f, 0.2875f, 0.40249997f, 0.46f, 0.40249997f, 0.345f, 0.345f, 0.86249995f, 0.40249997f, 0.2875f, 0.40249997f, 0.575f, 0.575f, 0.40249997f };

	public int drillSourcePower = 2;

	internal float railSourceVolume = 0.15f;

	internal float lavaSourceVolume = 0.5f;

	internal float railSwitchVolume = 0.75f;

	internal float motherWormSpawnVolume = 1f;

	public AudioClip railSwitch;

	public AudioClip motherWormSpawn;

	public Object machineExplosion;

	public Transform explodeHole;

	public Transform explodeEffect;

	public PackedSprite[] shieldEffect;

	private float shieldWhiteTimer;

	public PackedSprite specialPickup;

	public PackedSprite magnetAnim;

	private float magnetTimer;

	private float travelledOnRails;

	private bool inTransition;

	private SpecialInfo nextSpecialInfo;

	private SpecialInfo currentSpecialInfo;

	private float targetDistance;

	private float specialLength;

	private bool onTrack;

	public Object digHole;

	public Transform lavaDummy;

	public Transform holeDummy;

	public Transform lavaRight;

	public Transform lavaLeft;

	private Transform lastSpawn;

	public bool magnetActive;

	private float fireTimer;

	/// <summary>
	/// When set, runs instead of the normal Update body; the revival animation uses it.
	/// </summary>
	private CallBack updateFunction;

	private static float timePlayed = 0f;

	private static int wallsHit = 0;

	internal static float distanceThroughLavaNoHits = 0f;

	private static int gamesPlayed = 0;

	private RaycastHit hitInfo;

	private bool unloaded;

	private bool abyssFalling;

	private float fallSpeed;

	private bool mouseDown;

	private bool switched;

	private bool dragging;

	private int switches;

	private float startDragX;

	private float switchTimer;

	public static float MouseXPosition = 0f;

	private float targetPos;

	private bool resurrected;

	/// <summary>
	/// Seconds of invulnerability left. Hits, wall bumps and falls are ignored while it is
	/// positive.
	/// </summary>
	private float invulTimer;

	private Vector3[] originalPositions;

	private bool resurrecting;

	private float resurrectTimer;

	private int resurrectChain;

	/// <summary>
	/// Special-mode hits already absorbed by the shield generator.
	/// </summary>
	private int specialHits;

	/// <summary>
	/// Current boost; it pulls the lead down in MOTHERWORM and drains over time.
	/// </summary>
	private float boostSpeed;

	private float BOOST_INCREASE = 1f;

	private float BOOST_DECREASE = 0.45f;

	public Renderer[] boostGraphics;

	private bool boostVisible;

	private Timer boostTimer;

	public PlayerEvent rushIncrement;

	private GameObject gunTurret;

	public ModeEvent quickSwap = null;

	public ModeEvent backToNormal = null;

	public ModeEvent lavaPath = null;

	public ModeEvent idle = null;

	public ModeEvent preRailcarts = null;

	public List<GameObject> activeOnGO;

	private GameMode nextMode;

	private GameMode prevMode;

	private bool shouldSetNextMode;

	private bool shouldInit;

	private int heals;

	/// <summary>
	/// -1,-1 marks the base rail-spark size as not yet captured.
	/// </summary>
	private Vector2 railParticleSize = -Vector2.one;

	private float specialPickupTimer;

	private float magnetSize = MAGNET_CONSUMABLE;

	private Color specialColor = Color.white;

	private Color shieldColor = new Color(0.25f, 0.25f, 0.25f, 1f);

	private float hitWallTimer;

	private float wallEscapePosition;

	private bool hitWall;

	/// <summary>
	/// Living wagons. It also indexes the last living chain (lives - 1) and the chain just lost
	/// (lives).
	/// </summary>
	private int lives = 3;

	public delegate void PlayerEvent();

	public delegate void ModeEvent();
}
