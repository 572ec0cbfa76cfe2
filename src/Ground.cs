/*
 * Moves the ground layers and the level upward to show the player digging down, sets the shared
 * scroll speed each frame, and tracks depth (dist) and distance travelled. Update picks the speed
 * from one of four cases: death with an escape-pod boost, the timed special slowdown, rushing, or
 * a curve based on distance. It then raycasts at the layer under the player to apply rock hits or
 * lava burn. Player events bring in dirt or lava layers through NewLayer, which puts a pooled
 * layer object at the front of groundLayers. A trigger starts a timed red-ground sequence driven
 * by translatePlayer, moveDown and shouldContinue. Awake stores the single instance that the
 * static members use.
 */
using System.Collections.Generic;

using UnityEngine;

public class Ground : MonoBehaviour
{
	/// <summary>
	/// During a special the speed is held for 2.5 s and then eased back to targetSpeed over 10 s,
	/// so a special lasts 12.5 s in all.
	/// </summary>
	const float SPECIAL_TIME_TO_STAY_SLOW = 2.5f;
	const float SPECIAL_TIME_TO_SPEED_UP = 10.0f;
	public float speedIncrease = 0.1f;
	public float baseSpeed = 10.0f;
	public float targetSpeed = 25.0f;
	public float maxSpeed = 500.0f;
	public float speedUpMultiplier = 5;
	public float slowDownMultiplier = 5;
	/// <summary>
	/// Units per second added to targetSpeed each second while an escape-pod boost runs after
	/// death.
	/// </summary>
	private const float BOOST_SPEED = 500f;

	public float firstCheckPoint = 5000;
	public float increasePerCheckPoint = 1000;

	public float groundTilingY = 5;
	public float groundTilingX = 1;
	private GameObject caveDirtTransitionGO;
	private GameObject dirtCaveTransitionGO;
	List<GameObject> layerObjects = new List<GameObject>();
	public Level level;

	public GameObject player;
	
	/// <summary>
	/// Static so the static helpers, such as RedGroundAnimation's delay of 250/speed, can read it
	/// without the instance.
	/// </summary>
	public static float speed = 0;
	
	public AudioClip headStartS;
	public AudioClip headStartM;
	
	private float burnDelay = 1.0f;
	
	public RedGround firstRedGround;
	public RedGround secondRedGround;
	
	public static AudioClip HeadstartM
	{
		get
		{
			// Returns null when no instance has been stored yet, rather than throwing.
			return _singleton?_singleton.headStartM:null;
		}
	}
	
	private bool specialActive = false;
	private float specialTimer = 0;
	
	public static bool SpecialActive { get { return _singleton.specialActive; } }
	/// <summary>
	/// Counts down from 12.5, for example 12.5 - 3 = 9.5 seconds left when specialTimer is 3.
	/// </summary>
	public static float SpecialTimeLeft { get { return (SPECIAL_TIME_TO_STAY_SLOW + SPECIAL_TIME_TO_SPEED_UP) - _singleton.specialTimer; } }
	public static void SpecialSwitch()
	{
		_singleton.ActivateSpecial();
	}
	public static void ExitRedground()
	{
		// Turns emission back on for the top layer's particles, which Init switches off. Layers
		// without a ParticleSystem child are skipped.
		if(_singleton.groundLayers[0].particles)
		{
			_singleton.groundLayers[0].particles.enableEmission = true;
		}
	}
	private void ActivateSpecial()
	{
		specialActive = true;
		specialTimer = 0;
		// Caps the speed at twice baseSpeed, for example 20 with a baseSpeed of 10. Update holds
		// it there for the first 2.5 s of the special.
		if(speed > baseSpeed*2) speed = baseSpeed*2;
	}
	
	private bool running = false;
	
	/// <summary>
	/// Current depth. depthToY and yToDepth convert between it and a world y offset: with dist 500,
	/// depth 620 maps to y 120.
	/// </summary>
	private static float dist = 0.0f;
	public static float Distance { get { return dist; } }
	/// <summary>
	/// Grows only after Player.Started. It drives the speed curve and the objective distances.
	/// </summary>
	private static float distTravelled = 0.0f;
	public static float DistanceTravelled { get { return distTravelled; } }
	
	public static float depthToY(float depth)
	{
		return depth - dist;
	}
	
	public static float yToDepth(float y)
	{
		return y + dist;
	}
	
	public Object dirtCaveTransition;
	public Object caveDirtTransition;
	
	public GroundLayer GetTopLayer()
	{
		// Index 0 is the newest layer, because NewLayer inserts at the front.
		return groundLayers[0];
	}
	
	public List<GroundLayer> groundLayers;
	public List<Object> layerPrefabs;
	public Object lavaPath;

	public static bool HeadstartActive
	{
		get
		{
			// headStartAmount is the headstart scroll distance still left to cover.
			return _singleton.headStartAmount > 0;
		}
	}
	
	private float headStartAmount = 0;
	private float oldSpeed = 0;
	
	private float burnTimer = 0;
	
	/// <summary>
	/// Builds one inactive instance for each of the first four prefabs. GetLayer indexes this list
	/// by the LayerType value, so the prefab order must match the enum. Setting the saved
	/// localScale again after parenting keeps the prefab's own scale instead of the one Unity
	/// changes to keep its world size.
	/// </summary>
	private void SetupPools()
	{
		for(int i = 0; i < 4; i++)
		{
			layerObjects.Add(Instantiate(layerPrefabs[i], transform.position, transform.rotation) as GameObject);
			Vector3 scale = layerObjects[i].transform.localScale;
			layerObjects[i].transform.parent = transform;
			layerObjects[i].transform.localScale = scale;
			layerObjects[i].SetActiveRecursively(false);
		}
		caveDirtTransitionGO = Instantiate(caveDirtTransition) as GameObject;
		caveDirtTransitionGO.active = false;
		dirtCaveTransitionGO = Instantiate(dirtCaveTransition) as GameObject;
		dirtCaveTransitionGO.active = false;
	}
	
	private void Pause()
	{
		
	}
	
	private void Resume()
	{
		
	}
	
	private void Start()
	{
		PauseManager.onPause += Pause;
		PauseManager.onResume += Resume;
		// The pools must exist before Reset runs, because Reset calls NewLayer, which takes
		// objects from them.
		SetupPools();
		
		PoolManager.resetPools += Reset;
		// These are static, so they are zeroed here as well as in Reset and OnDestroy.
		dist = 0;
		distTravelled = 0;
		foreach(GroundLayer layer in groundLayers)
		{
			layer.Init();
		}
		Player.Singleton.backToNormal += Normal;
		Player.Singleton.lavaPath += Lava;
		Player.Singleton.rushIncrement += RushIncrement;
		
		speed = targetSpeed = baseSpeed;
	}
	
	/// <summary>
	/// Returns to a fresh run. Dirt goes on top (NewLayer does nothing if dirt is already there),
	/// every layer after index 0 is removed, the lava path is turned off, and all speed, headstart
	/// and red-ground state is cleared.
	/// </summary>
	private void Reset()
	{
		UsedHeadstart = false;
		dist = 0;
		distTravelled = 0;
		headStartAmount = 0;
		NewLayer(LayerType.DIRT);
		distanceToBoost = -1;
		if (path != null)
			path.SendMessage("Deactivate");
		path = null;
		// RemoveAt(i--) keeps i on the element that moved down into the gap, so every layer after
		// index 0 is removed.
		for(int i = 1; i < groundLayers.Count; i++)
		{
			groundLayers[i].Deactivated();
			groundLayers[i].gameObject.active = false;
			groundLayers.RemoveAt(i--);
		}
		groundLayers[0].gameObject.active = true;
		groundLayers[0].transform.localPosition = -Vector3.forward * 3.47f;
		groundLayers[0].Init();
		specialActive = false;
		running = false;
		oldSpeed = speed = targetSpeed = baseSpeed;
		caveDirtTransitionGO.active = false;
		dirtCaveTransitionGO.active = false;
		burnTimer = 0;
		translatePlayer = moveDown = shouldContinue = false;
	}
	
	private void OnDestroy()
	{
		dist = distTravelled = 0;
		PoolManager.resetPools -= Reset;
	}
	
	private void RushIncrement()
	{
		// Moves speed 15% of the way toward twice targetSpeed. With target 25 and speed 30: 30 +
		// 0.15 * (50 - 30) = 33.
		speed += 0.15f * (targetSpeed*2 - speed);
	}
	
	private float distNotSteering = 0;
	
	/// <summary>
	/// Moves speed toward targetSpeed at speedUpMultiplier or slowDownMultiplier per second and
	/// clamps it so it cannot overshoot. With speed 20, target 25, multiplier 5 and a frame of 0.02
	/// s, speed becomes 20.1.
	/// </summary>
	private void ApproachTargetSpeed()
	{
		if(speed < targetSpeed)
		{
			speed += Time.deltaTime * speedUpMultiplier;
			if(speed > targetSpeed) speed = targetSpeed;
		}
		else
		{
			speed -= Time.deltaTime * slowDownMultiplier;
			if(speed < targetSpeed) speed = targetSpeed;
		}
	}
	
	/// <summary>
	/// Brakes at 100 per second, down to a floor of a quarter of targetSpeed.
	/// </summary>
	private void SlowDown()
	{
		speed -= Time.deltaTime * 100;
		if(speed < 0.25f * targetSpeed) speed = 0.25f * targetSpeed;
	}
	
	public static void DeactivateSpecial()
	{
		// Puts the next special spawn 7500 past the current depth and snaps speed back to the
		// target.
		Spawner.Singleton.specialSpawnDistance = Distance + 7500;
		speed = _singleton.targetSpeed;
		_singleton.specialActive = false;
	}
	
	/// <summary>
	/// Escape-pod boost distance still left. It is -1 when there is no boost, and Update's death
	/// branch reduces it by the distance scrolled.
	/// </summary>
	private float distanceToBoost = -1;
	
	private RaycastHit hitInfo;
	
	#pragma warning disable
	internal static bool UsedHeadstart;
	#pragma warning restore
	
	/// <summary>
	/// Runs nothing while paused or falling, or before Go sets running.
	/// </summary>
	private void Update()
	{
		if(PauseManager.Paused) return;
		if(Player.Singleton.Falling) return;
		if(!running) return;
		if(Player.Singleton.Dead)
		{
			// Once the boost distance is used up and the player has an escape pod, everything
			// stops and the pod death runs. While the boost lasts, targetSpeed grows by
			// BOOST_SPEED per second. Without a pod, the ground stops at once.
			if(distanceToBoost <= 0 && Player.Singleton.escapePod)
			{
				speed = targetSpeed = oldSpeed = 0;
				StopHeadstartSound();
				Player.Singleton.EscapePodDeath();
			}
			else
			{
				if(Player.Singleton.escapePod)
				{
					targetSpeed += BOOST_SPEED * Time.deltaTime;
					oldSpeed = speed = targetSpeed;
				}
				else
				{
					oldSpeed = speed = targetSpeed = 0;
				}
			}
			distanceToBoost -= speed*Time.deltaTime;
		}
		else if(specialActive)
		{
			// Phases of a special: speed held below 2.5 s, then a lerp from 2 * baseSpeed to
			// targetSpeed. For example, at 7.5 s t is 0.5, so base 10 and target 40 give 30. After
			// 12.5 s the special ends.
			specialTimer += Time.deltaTime;
			if(specialTimer < SPECIAL_TIME_TO_STAY_SLOW)
			{
				// do nuffin
			}
			else if(specialTimer < SPECIAL_TIME_TO_STAY_SLOW + SPECIAL_TIME_TO_SPEED_UP)
			{
				speed = Mathf.Lerp(baseSpeed * 2, targetSpeed, (specialTimer - SPECIAL_TIME_TO_STAY_SLOW) / SPECIAL_TIME_TO_SPEED_UP);
			}
			else
			{
				speed = targetSpeed;
				specialActive = false;
			}
		}
		else
		{
			// A non-zero oldSpeed marks a rush in progress. On the first rushing frame it saves
			// the normal target, speed jumps to 1.75 times that target if it is below 1.5 times,
			// and the target doubles. When rushing stops, both are restored and oldSpeed is
			// cleared.
			if(Player.Singleton.Rushing && oldSpeed == 0)
			{
				oldSpeed = targetSpeed;
				if(speed < targetSpeed * 1.5f)
				{
					speed = targetSpeed * 1.75f;
				}
				targetSpeed = oldSpeed * 2;
			}
			else if(!Player.Singleton.Rushing)
			{
				if(oldSpeed > 0)
				{
					targetSpeed = oldSpeed;
					speed = oldSpeed;
					oldSpeed = 0;
				}
				
				// The cosine maps distance to a value from 0 to 1 that rises over the first 60000
				// units and falls over the next 60000. At 30000 that gives 0.5, then 3000, and
				// ln(3001) is about 8.0, so with base 10 and max 500 the target is about 10 + 490
				// * 0.065 * 8.0, or about 265.
				float distanceTraveled = DistanceTravelled * (1.0f / 60000.0f);
				float halfPeriod = (Mathf.Cos(distanceTraveled * Mathf.PI + Mathf.PI)+1) * 0.5f;
				
				distanceTraveled = halfPeriod * 6000;
				targetSpeed = baseSpeed + (maxSpeed - baseSpeed) * 0.065f * Mathf.Log(1 + distanceTraveled);
				
				// Past 30000, one more baseSpeed is added for each further 30000 units. For
				// example, 60000 adds 10.
				if(DistanceTravelled > 30000)
				{
					targetSpeed += ((DistanceTravelled - 30000) / 30000) * baseSpeed;
				}
			}
			
			Debug.DrawLine(Player.Singleton.Position, Player.Singleton.Position + Vector3.forward*10);
			
			// Casts along +z from the player against physics layer 11 only, to find the ground
			// type under the player. This is skipped during a headstart.
			if(!HeadstartActive && Physics.Raycast(Player.Singleton.Position, Vector3.forward, out hitInfo, Mathf.Infinity, 1 << 11))
			{
				LayerType type = hitInfo.collider.GetComponent<GroundLayer>().type;
				// Rock hurts unless the player is side by side, dirt hurts only when side by side,
				// and neither hurts in railcart mode.
				if( (	(type == LayerType.ROCK && !Player.Singleton.SideBySide) 
					|| 	(type == LayerType.DIRT && Player.Singleton.SideBySide )
					) && Player.Singleton.currentMode != GameMode.RAILCARTS // lol railcart fix
				)
				{
					Player.Singleton.Hit(1);
				}
				else if(type == LayerType.LAVA && !shouldContinue && !moveDown && !translatePlayer && !Player.Singleton.IsInvulnirable)
				{
					burnDelay = 1.0f;
					
					// Google Analytics metrics
					ObjectiveData.currentRun.distanceThroughLava += speed * Time.deltaTime * 0.1f;
					ObjectiveData.currentRun.distanceThroughLavaLastEvent += speed * Time.deltaTime * 0.1f;
					Player.distanceThroughLavaNoHits += speed * Time.deltaTime * 0.1f;
					
					// burnTimer fills to 1.0, and after that each lava frame is a hit. The fill
					// rate per second is 2 without the carbon hull and 1.5, 1 or 0.5 at hull
					// levels 1 to 3, so from empty it takes 0.5 s unprotected and 2 s at level 3.
					if(burnTimer < 1.0f)
					{
						if(Player.UpgradeActive(Upgrade.CARBON_HULL, false))
						{
							switch(Inventory.GetUpgradeLevel(Upgrade.CARBON_HULL))
							{
								case 1:
								burnTimer += Time.deltaTime * 1.5f;
								break;
								case 2:
								burnTimer += Time.deltaTime;
								break;
								case 3:
								burnTimer += Time.deltaTime * 0.5f;
								break;
								default:
								Debug.LogError("Something went wrong. You have an upgrade equipped (carbon hull) that doesn't have any levels unlocked.");
								break;
							}
						}
						else
						{
							burnTimer += Time.deltaTime * 2.0f;
						}
						Player.Singleton.UpdateBurn(burnTimer);
					}
					else
					{
						Global.LogEvent("Beta Data", "Player Hits", "LAVA", (int)(DistanceTravelled * 0.1f));
						Player.Singleton.Hit(1);
					}
					ApproachTargetSpeed();
				}
				else
				{
					// Off lava, once burnDelay has run out, the burn drains at 1 per second.
					if(burnTimer > 0)
					{
						burnDelay -= Time.deltaTime;
						if(burnDelay <= 0.0f)
						{
							burnTimer -= Time.deltaTime;
							Player.Singleton.UpdateBurn(burnTimer);
						}
					}
					ApproachTargetSpeed();
				}
			}
			else
			{
				ApproachTargetSpeed();
			}
		}
		
		float scrollAmount = speed * Time.deltaTime;
		
		// While shouldContinue is set the ground does not scroll, and the camera shakes on even
		// frames.
		if(shouldContinue)
		{
			if(Time.frameCount % 2 == 0)
			{
				CameraAnimation.Singleton.Shake(2.5f);
			}
			scrollAmount = 0;
		}
		
		// A headstart scrolls 3500 per second whatever the speed. On its last frame the step is
		// clamped to the amount left, the player gets 1 s of invulnerability and special modes are
		// set up. For example, 7500 lasts about 2.1 s.
		if(headStartAmount > 0)
		{
			scrollAmount = 3500 * Time.deltaTime;
			if(scrollAmount > headStartAmount)
			{
				scrollAmount = headStartAmount;
				Player.Invulnirable(1.0f);
				Player.SetupSpecialModes();
			}
			headStartAmount -= scrollAmount;
		}
		
		// During moveDown, depth is added further down, and only once the player is held at y 95.
		if(!moveDown && !Player.Singleton.Falling) dist += scrollAmount;
		
		// While translatePlayer or moveDown is set, the layers do not take the normal scroll.
		if(!translatePlayer && !moveDown)
		{
			foreach(GroundLayer layer in groundLayers)
			{
				layer.AddDepth(scrollAmount);
			}
		}
		
		if(moveDown)
		{
			// Pushes the layers and the level up at 250 per second. The player rises with them
			// until y 95, then is held there while depth grows instead.
			float extraAmount = Time.deltaTime * 250;
			foreach(GroundLayer layer in groundLayers)
			{
				layer.AddDepth(extraAmount);
			}
			level.Move(Vector3.up * extraAmount);
			if(player.transform.position.y < 95) // this is a bit horrible - will look into it
			{
				player.transform.Translate(0, extraAmount, 0);
			}
			else
			{
				Vector3 pos = player.transform.position;
				pos.y = 95;
				player.transform.position = pos;
				dist += extraAmount;
			}
		}
		else if(!translatePlayer)
		{
			level.Move(Vector3.up * scrollAmount);
		}
		
		// delete unused layers
		int removeAfter = groundLayers.Count;
		for(int i = 0; i < groundLayers.Count; i++)
		{
			if(groundLayers[i].FullScreen)
			{
				removeAfter = i;
				break;
			}
		}
		for(int i = removeAfter + 1; i < groundLayers.Count; i++)
		{
			groundLayers[i].Deactivated();
			groundLayers[i].gameObject.active = false;
			groundLayers.RemoveAt(i--);
		}
		
		// Before the run starts the player rises with the scroll, and crossing y 95 starts the run
		// below.
		if(!Player.Started)
		{
			player.transform.Translate(0, scrollAmount, 0);
		}
		else
		{
			distTravelled += scrollAmount;
			ObjectiveData.currentRun.distanceReached = (int)(distTravelled * 0.1f);
			
			// Adds up distance scrolled in normal mode without Fire1 held, and keeps the largest
			// value in the run's objective data.
			if(Input.GetAxis("Fire1") <= 0 && Player.Singleton.currentMode == GameMode.NORMAL)
			{
				distNotSteering += scrollAmount * 0.1f;
				if(distNotSteering > ObjectiveData.currentRun.distanceNotSteering)
				{
					ObjectiveData.currentRun.distanceNotSteering = distNotSteering;
				}
			}
		}
		
		// During translatePlayer only the player moves, downward by the scroll amount, since the
		// layers and level stay still.
		if(translatePlayer)
		{
			player.transform.Translate(0, -scrollAmount, 0);
		}
		
		// going!
		if(player.transform.position.y > 95 && !Player.Started)
		{
			// Starts the run, queues any owned headstart, super headstart and magnet consumables,
			// and starts the spawner.
			Player.Go();
			if(Inventory.ItemCount("super_headstart") > 0)
			{
				StartupConsumables.AddConsumable("super_headstart");
			}
			if(Inventory.ItemCount("headstart") > 0)
			{
				StartupConsumables.AddConsumable("headstart");
			}
			if(Inventory.ItemCount("magnet") > 0)
			{
				StartupConsumables.AddConsumable("magnet");
			}
			Spawner.Go();
			Player.SetupSpecialModes();
		}
	}
	
	/// <summary>
	/// Plays headStartM at quarter volume. Only EscapePodBoost calls it.
	/// </summary>
	private void SoftHeadstartSound()
	{
		if(SFX.Enabled)
		{
			audio.clip = _singleton.headStartM;
			audio.volume = 0.25f;
			audio.Play();
		}
	}
	
	private void StopHeadstartSound()
	{
		_singleton.audio.Stop();
	}
	
	/// <summary>
	/// Gives 7500 units of fast scroll, half of SuperHeadstart's 15000, and uses up one item.
	/// </summary>
	public static void Headstart()
	{
		UsedHeadstart = true;
		_singleton.headStartAmount = 15000/2;
		Inventory.RemoveItem("headstart");
		if(SFX.Enabled)
		{
			_singleton.audio.clip = _singleton.headStartS;
			_singleton.audio.volume = 0.5f;
			_singleton.audio.Play();
		}
	}
	
	public static void SuperHeadstart()
	{
		UsedHeadstart = true;
		_singleton.headStartAmount = 15000;
		Inventory.RemoveItem("super_headstart");
		if(SFX.Enabled)
		{
			_singleton.audio.clip = _singleton.headStartM;
			_singleton.audio.volume = 0.5f;
			_singleton.audio.Play();
		}
	}
	
	public static void EscapePodBoost(float meters)
	{
		_singleton.distanceToBoost = meters;
		_singleton.SoftHeadstartSound();
	}
	
	public void NewLayer(LayerType type) { NewLayer(type, 0.0f, true); }
	public void NewLayer(LayerType type, float depth) { NewLayer(type, depth, true); }
	
	private GameObject GetLayer(LayerType type)
	{
		return layerObjects[(int)type];
	}
	
	// convert arg sets Z distance to be either depth, or y coordinate
	public void NewLayer(LayerType type, float depth, bool convert)
	{
		if(groundLayers[0].type != type)
		{
			GameObject layerObject = GetLayer(type);
			layerObject.SetActiveRecursively(true);
			layerObject.transform.position = transform.position;
			if(depth == 0)
			{
				depth = 10.0f;
			}
			else
			{
				float layerY = convert ? depthToY(depth) : depth;
				
				depth = (layerY + transform.position.y) / (transform.localScale.z);
				if(convert)
					depth += 5;
				else
					depth -= 5;
			}
			layerObject.transform.localPosition = new Vector3(0, 0, convert ? -depth : depth);
			foreach(GroundLayer layer in groundLayers)
			{
				layer.transform.Translate(0, -1, 0, Space.World);
			}
			// Places a red-ground piece at the new layer's edge, parented to the level so it moves
			// with level.Move. The first piece goes on dirt to cave or lava, the second on cave or
			// lava to dirt.
			switch(groundLayers[0].type)
			{
			case LayerType.CAVE:
				if(type == LayerType.DIRT)
				{
					secondRedGround.transform.parent = level.transform;
					secondRedGround.transform.position = layerObject.transform.position + new Vector3(0, 235, -60);
				}
				break;
			case LayerType.DIRT:
				switch(type)
				{
				case LayerType.CAVE:
					firstRedGround.transform.parent = level.transform;
					firstRedGround.transform.position = layerObject.transform.position + new Vector3(0, 235, -60);
					break;
				case LayerType.LAVA:
					firstRedGround.transform.parent = level.transform;
					firstRedGround.transform.position = layerObject.transform.position + new Vector3(0, 235, -60);
					break;
				}
				break;
			case LayerType.LAVA:
				if(type == LayerType.DIRT)
				{
					secondRedGround.transform.parent = level.transform;
					secondRedGround.transform.position = layerObject.transform.position + new Vector3(0, 225, -60);
				}
				break;
			}
			groundLayers.Insert(0, layerObject.GetComponent<GroundLayer>());
		}
	}
	
	private void Lava()
	{
		if(groundLayers[0].type != LayerType.LAVA)
		{
			NewLayer(LayerType.LAVA);
			
			if (path != null)
				path.SetActiveRecursively(false);
			
			// The lava path index is the number of LAVA specials listed before the player's
			// current one. For modes [LAVA, DIRT, LAVA(current)] it is 1.
			int index = 0;
			for (int i = 0; i < Spawner.Singleton.specialInfo.Length; i++)
			{
				if(Spawner.Singleton.specialInfo[i].mode == SpecialMode.LAVA && Spawner.Singleton.specialInfo[i] != Player.Singleton.CurrentSpecialInfo)
				{
					++index;
				}
				else if(Spawner.Singleton.specialInfo[i].mode == SpecialMode.LAVA)
				{
					break;
				}
			}
			path = PathMesh.Create(index);
			path.transform.parent = level.transform;
			// Puts the path 155 units above the new lava layer.
			path.transform.position = groundLayers[0].transform.position + new Vector3(0, 155, -10);
		}
	}
	
	private void Normal()
	{
		if(groundLayers[0].type != LayerType.DIRT)
		{
			NewLayer(LayerType.DIRT);
		}
	}
	
	public static void Go()
	{
		ObjectiveData.currentRun.distanceNotSteering = 0;
		_singleton.distNotSteering = 0;
		// Update does nothing until running is set here.
		_singleton.running = true;
		CameraAnimation.SetState("PLAY");
	}
	
	private void Awake()
	{
		_singleton = this;
	}
	
	/// <summary>
	/// Starts three timed phases: player translation for 250/speed seconds, which is 10 s at speed
	/// 25, then 1.1 s of moveDown, then 1 s of shouldContinue. The player stays invulnerable
	/// through each phase. The translatePlayer check stops a second trigger from restarting it.
	/// </summary>
	public static void RedGroundAnimation()
	{
		if(Player.Singleton.Dead) return;
		if(Player.Singleton.Falling) return;
		if(_singleton.translatePlayer) return;
		
		_singleton.translatePlayer = true;
		InvokeManager.Invoke(_singleton.MoveDown, 250.0f/speed);
		Player.Invulnirable(250.0f/speed);
	}
	
	private void MoveDown()
	{
		if(Player.Singleton.Dead) return;
		
		moveDown = true;
		translatePlayer = false;
		InvokeManager.Invoke(StopMovingDown, 0.6f+0.5f);
		Player.Invulnirable(0.6f+0.5f);
	}
	
	private void StopMovingDown()
	{
		if(Player.Singleton.Dead) return;
		translatePlayer = false;
		moveDown = false;
		shouldContinue = true;
		InvokeManager.Invoke(Continue, 1.0f);
		Player.Invulnirable(1.0f);
	}
	
	private bool translatePlayer = false;
	private bool moveDown = false;
	private bool shouldContinue = false;
	
	private GameObject path;

	private static Ground _singleton = null;
	
	private void Continue()
	{
		// Shaking stops before the death check, so it stops even if the player has died.
		CameraAnimation.Singleton.StopShaking();
		if(Player.Singleton.Dead) return;
		Player.Invulnirable(0.5f);
		shouldContinue = false;
	}
	
}

public class GroundAnimationTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		// Any collider that enters this trigger starts the red-ground sequence.
		Ground.RedGroundAnimation();
	}
}
