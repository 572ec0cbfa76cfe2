/*
 * Runs a timed tapping bonus round. Show resets the round and chains updateFunction through a
 * banner slide-in, a pause, a slide-out and a 3-2-1 countdown, after which started is set. While
 * started, Update counts down the time copied from the player's collected seconds. Taps on layer
 * 22 award gold and may award bonus gold, and any tap may award an item. One second after time
 * runs out, the no-item streak is saved to PlayerPrefs and the objective screen opens.
 */
using UnityEngine;

public class Minigame : MonoBehaviour
{	
	const int GOLD_PER_TAP = 3;
	
	public TextSprite tap;
	public TextSprite timeDisplay;
	public GameObject minigameGFX;
	public ParticleSystem[] particles;
	public PackedSprite goldMound;
	public PackedSprite lightning;
	public PackedSprite countdown_1;
	public PackedSprite countdown_2;
	public PackedSprite countdown_3;
	
	public PackedSprite tapForMore; 
	/// <summary>
	/// Wait advances its timer at double speed, so 1 here means half a second.
	/// </summary>
	float waitTime = 1;
	public PackedSprite secondsLeft;
	public static bool autoStart;
	public AudioSource lightningSource;
	public AudioClip countDown;
	public AudioClip finishHorn;	
	
	private int index;
	
	bool started;
	
	float time;
	CallBack updateFunction;
	
	int goldCollected;
	
	bool gotSomething;
	bool gotItem;
	/// <summary>
	/// The number of rounds in a row without an item, persisted under "gotNothing", and it raises
	/// both bonus chances.
	/// </summary>
	int gotNothing;
	
	Ray ray;
	RaycastHit hitInfo;
	float timer;
	Vector3 startPosition;
	Vector3 endPosition;
	CallBack nextFunction;
	/// <summary>
	/// Countdown step from 0 to 3. Stop resets it so the next countdown starts at 3.
	/// </summary>
	int cycle;
	
	internal float lightningSourceVolume = 0.25f;
	
	private static Minigame _singleton = null;
	
	/// <summary>
	/// Time in seconds.
	/// </summary>
	public static float TimeLeft 
	{
		// Before the round starts, this reports the player's collected seconds instead of the
		// running timer.
		get{ return _singleton.started ? _singleton.time : Player.Singleton.SecondsCollected; }
	}
	void Awake()
	{
		_singleton = this;
		
		HideInstance();		
	}
	
	public static int GoldCollected
	{ 
		get{ return _singleton.goldCollected; } 
	}
	
	public static bool Started
	{ 
		get{ return _singleton.started; } 
	}
	
	public static void Hide()
	{
		_singleton.HideInstance();
	}
	public static void Show()
	{
		_singleton.ShowInstance();
	}
	
	void Start()
	{
		lightningSource.volume = lightningSourceVolume;
	}
	
	void HideInstance()
	{		
		timeDisplay.SetText(string.Empty);
	
		minigameGFX.SetActiveRecursively(false);

		tapForMore.renderer.enabled = countdown_3.renderer.enabled = countdown_2.renderer.enabled = countdown_1.renderer.enabled = secondsLeft.renderer.enabled = false;
	}
	
	void ShowInstance()
	{
		minigameGFX.SetActiveRecursively(true);
		
		started = false;
		
		goldCollected = 0;
		
		time = Player.Singleton.SecondsCollected;
		
		lightning.renderer.enabled = false;
		
		secondsLeft.renderer.enabled = countdown_3.renderer.enabled = countdown_2.renderer.enabled = countdown_1.renderer.enabled = false;
		
		// The banner keeps its y and z, targets x 0 and starts off-screen at x -250.
		Vector3 v;
		v = tapForMore.transform.position;
		v.x = 0;
		endPosition = v;
		v.x = -250;
		tapForMore.transform.position = v;
		startPosition = v;
		tapForMore.renderer.enabled = true;
		
		timeDisplay.SetText(""+Mathf.Ceil(time));
		secondsLeft.renderer.enabled = true;
		
		updateFunction = TapForMoreIn;
	}
	
	void Update()
	{
		if(started)
		{
			// The display is set before the decrement, so with time at 2.4 it shows 3.
			if( time > 0 )
			{
				timeDisplay.SetText(""+Mathf.Ceil(time));
				time -= Time.deltaTime;
				
				// The horn plays only on the frame that time crosses zero.
				if( time <= 0 )
				{
					SFX.Play(ref finishHorn, 0.5f);
					timeDisplay.SetText(""+0);
				}
			}
			else
			{
				time -= Time.deltaTime;
				
				// The extra second below zero keeps the final display up before the results.
				if(time < -1)
				{
					// The streak becomes the stored value plus one, or 0 if an item was won: a
					// stored 2 with no item saves 3.
					gotNothing = 1;
					if(PlayerPrefs.HasKey("gotNothing"))
					{
						gotNothing += PlayerPrefs.GetInt("gotNothing");
					}
					
					if(gotItem)
					{
						gotNothing = 0;
					}

					PlayerPrefs.SetInt("gotNothing", gotNothing);
					PlayerPrefs.Save();

					// Countdown raised the frame rate to 60 for the round, and this lowers it
					// again.
					Application.targetFrameRate = 30;
					ObjectiveScreen.mode = ObjectiveScreenMode.END_OF_RUN;
					HudManager.ActivateOverlay(typeof(ObjectiveScreen));
					
					timeDisplay.SetText("");
					secondsLeft.renderer.enabled = false;
					started = false;
					
					gotSomething = false;
					gotItem = false;
				}
			}
			
			// Every tap plays the sounds, even one whose ray misses layer 22.
			if( MouseInputManager.MouseReleased(false) && time > 0 )
			{				
				ray = Camera.main.ScreenPointToRay(MouseInputManager.MousePosition);
				if( SFX.Enabled )
				{
					lightningSource.pitch = 1 + Random.Range(-0.1f, 0.1f);
					lightningSource.Play();
					SFX.Play(ref Pickup.pickupSound, 0.5f);
				}
				if(Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, 1 << 22) )
				{
					GoldManager.Gold += GOLD_PER_TAP;
					goldCollected += GOLD_PER_TAP;
					ObjectiveData.currentRun.goldCollected += GOLD_PER_TAP;
				
					lightning.renderer.enabled = true;
					if(lightning.renderer.enabled)
					{
						// Cancelling the pending call restarts the 0.1 s flash from the latest
						// hit.
						CancelInvoke("DisableLightning");
					}
					Invoke("DisableLightning", 0.1f);
					CameraAnimation.ShakeFor(0.1f);
					
					// Bonus gold fires at most once per round with a chance of 5% plus 2.5% per
					// streak round, so a streak of 2 gives 10%. Of those bonuses, 40% give 100
					// gold and the rest give 50.
					if(Random.Range(0f,100f) <= 5 + 2.5f * gotNothing && !gotSomething)
					{
						gotSomething = true;
						
						float value = Random.Range(0f,100f);
						if(value < 40)
						{
							GoldManager.Gold += 100;
							goldCollected += 100;
							ObjectiveData.currentRun.goldCollected += 100;
							FloatingText.Create("100 Gold!", hitInfo.point + Vector3.up * 50 , 0.14f, 50);
						}
						else
						{
							GoldManager.Gold += 50;
							goldCollected += 50;
							ObjectiveData.currentRun.goldCollected += 50;
							FloatingText.Create("50 Gold!", hitInfo.point + Vector3.up * 50 , 0.14f, 50);
						}
					}

					// Emitters are reused round-robin, and the modulo wraps index back to 0.
					if( particles[index].isPlaying )
					{
						particles[index].Stop(true);
					}
					particles[index].transform.position = hitInfo.point - Vector3.forward * 10;
					particles[index].Play();
					index = ++index%particles.Length;
				}
				
				
				// Any tap, hit or not, rolls for an item with a chance of 2.5% plus 1% per streak
				// round, and then only 20% of those rolls succeed. A fresh roll picks the item:
				// below 10 resurrection, below 20 super headstart, below 50 headstart, otherwise
				// magnet.
				if(Random.Range(0f,100f) <= 2.5f + 1 * gotNothing && !gotItem)
				{
					float value = Random.Range(0f,100f);
					if(value < 20)
					{
						gotSomething = true;
						gotItem = true;
						value = Random.Range(0f,100f);
						if(value < 10)
						{
							Inventory.AddItem("resurrection");
							BouncyIcon.Create("resurrection");
						}
						else if(value < 20)
						{
							Inventory.AddItem("super_headstart");
							BouncyIcon.Create("super_headstart");
						}
						else if(value < 50)
						{
							Inventory.AddItem("headstart");
							BouncyIcon.Create("headstart");
						}
						else
						{
							Inventory.AddItem("magnet");
							BouncyIcon.Create("magnet");
						}
					}
				}				
			}
		}
		else
		if( updateFunction != null ) updateFunction();
	}
	void DisableLightning()
	{
		lightning.renderer.enabled = false;
	}
	
	public static void Stop()
	{
		_singleton.cycle = 0;
		
		_singleton.updateFunction = null;

		_singleton.time = 0;
		_singleton.timeDisplay.SetText(string.Empty);
		_singleton.secondsLeft.renderer.enabled = false;
		_singleton.tapForMore.renderer.enabled = false;
	}
	
	void TapForMoreIn()
	{
		// The doubled speed makes the slide last 0.5 s, and squaring timer eases the motion in.
		timer += Time.deltaTime * 2;
		tapForMore.transform.position = Vector3.Lerp(startPosition,endPosition,Mathf.Clamp01(timer * timer));
		if( timer >= 1 )
		{
			updateFunction = Wait;
			nextFunction = TapForMoreOut;
			// The slide-out runs from where the slide-in ended to 250 units further right.
			startPosition = tapForMore.transform.position;
			endPosition = startPosition + Vector3.right * 250;
			timer = 0;
		}		
	}
	
	void Wait()
	{
		timer += Time.deltaTime * 2;
		if( timer > waitTime )
		{
			if( nextFunction != null )
			{
				updateFunction = nextFunction;
			}
			else
			{
				Debug.LogError("NEXT FUNCTION IS NULL");
			}
			nextFunction = null;
			timer = 0;
		}		
	}
	
	void TapForMoreOut()
	{
		timer += Time.deltaTime * 2;
		tapForMore.transform.position = Vector3.Lerp(startPosition,endPosition,Mathf.Clamp01(timer * timer));
		if( timer >= 1 )
		{
			timer = 0;
			updateFunction = Countdown;
		}		
	}
	
	void Countdown()
	{
		timer += Time.deltaTime;
		
		// Each step fires 0.5 s after the last: 3 at 0.5 s, 2 at 1.0 s, 1 at 1.5 s and the start
		// at 2.0 s.
		if(timer >= 0.5f)
		{
			switch( cycle )
			{
			case 0:
				countdown_3.renderer.enabled = true;
				SFX.PlayControlled(ref countDown, 1f, 0.2f);
				break;
			case 1:
				countdown_3.renderer.enabled = false;
				countdown_2.renderer.enabled = true;
				SFX.PlayControlled(ref countDown, 1f,0.2f);
				break;
			case 2:
				countdown_2.renderer.enabled = false;
				countdown_1.renderer.enabled = true;
				SFX.PlayControlled(ref countDown, 1f, 0.2f);
				break;
			case 3:
				Application.targetFrameRate = 60;
				countdown_1.renderer.enabled = false;
				SFX.PlayControlled(ref countDown, 1f, 0.5f);
				started = true;
				
				gotSomething = false;
				// The streak is reloaded at the start so that this round's odds use the saved
				// value.
				gotNothing = 0;
				
				if(PlayerPrefs.HasKey("gotNothing"))
				{
					gotNothing += PlayerPrefs.GetInt("gotNothing");
				}

				// The seconds were already copied into time by ShowInstance.
				Player.Singleton.ClearSecondsCollected();
				
				// Combined with the ++ below, this leaves cycle at 0 for the next countdown.
				cycle = -1;
				
				updateFunction = null;
				break;
			}
			++cycle;
			
			timer = 0;	
		}
	}
	
}
