/*
 * Drives a four-part worm that rises while the player is in MOTHERWORM mode and returns to its
 * base height otherwise. Update moves a target height each frame, keeps it above a floor that
 * depends on the player's lives, and lerps the worm toward it. The head follows the player's x and
 * each body part follows the one before it. Bites run as timed steps through NextStep and
 * nextTimer: SetupBite, then Bite after 1.5 s, then CheckPlayerCollision after 0.5 s, with trigger
 * overlaps counted in playerCollision.
 */
using UnityEngine;

public class MotherWorm : MonoBehaviour 
{	
	const float SHAKE_TIME = 0.05f;
	const float SHAKE_DIST = 5;
	
	public Transform body1;
	public Transform body2;
	public Transform body3;
	public Transform head;
	
	public Animation headAnimation;
	
	float advance_speed = .1f;
	float baseOffset;
	
	float baseY;
	
	public Object lavaParticle;
	public Transform particleSpawnDummy;
	public Vector3 particleSpawnOffset;

	public AudioClip biteSound;
	
	Vector3 targetPos;
	
	int biteCount;
	
	public bool atePlayer;
	
	bool started;
	
	float biteTimer;
	int playerCollision;

	bool biting;
	
	CallBack NextStep;
	float nextTimer;
	
	bool nearMiss;
	
	void Start()
	{
		baseY = transform.position.y;
		// The head keeps this x offset from the player.
		baseOffset = body1.transform.localPosition.x;
		
		targetPos = transform.position;
		PoolManager.resetPools += new PoolManager.PoolEvent(Reset);
	}
	
	void OnDestroy()
	{
		// Delegates for the same method on the same instance compare equal, so this removes the
		// handler added in Start.
		PoolManager.resetPools -= new PoolManager.PoolEvent(Reset);
	}
	
	private void Reset()
	{
		started = false;
		biting = false;
		nextTimer = 0;
		transform.position = new Vector3(0, baseY, 0);
		headAnimation.Play("mwormhead_idle");
	}
	
	void Update()
	{
		if(PauseManager.Paused && !Player.Resurrecting)
			return;
		
		// A single pending step runs once its timer reaches zero, and setting nextTimer again
		// schedules the next one.
		if(nextTimer > 0)
		{
			nextTimer -= Time.deltaTime;
			if(nextTimer <= 0)
			{
				if(NextStep != null)
				{
					NextStep();
				}
			}
		}
		
		float lerp = 1;
		if( Player.Singleton.currentMode == GameMode.MOTHERWORM )
		{
			if(!started)
			{				
				// On the first frame of the mode, the worm's target is set 190 units below its
				// base height.
				targetPos.y = baseY - 190;
				
				started = true;
				
				biteTimer = 0;
				
				CameraAnimation.ShakeFor(0.5f);
			}
			
			if( started && !atePlayer && !biting )
			{
				biteTimer += Time.deltaTime;
				
				// Without contact, the worm bites every 5 s.
				if(biteTimer > 5)
				{
					SetupBite();
				}
			}

			// Targets move per frame rather than per second. After a bite the target rises by 5
			// each frame while the player lives, and in every other case it falls by 1 each frame
			// once the player is dead. Otherwise it falls by 0.1 scaled down by CurrentBoost.
			if( atePlayer && headAnimation.IsPlaying("mwormhead_eat_idle") 
				&& !Ground.HeadstartActive)
			{
				// dragging player towards the bottom of the screen if animation has played
				if(!Player.Singleton.Dead)
				targetPos += Vector3.up * (advance_speed * 50);
				else
				targetPos -= Vector3.up * advance_speed * 10;
			}
			else
			{
				// advance towards the top of the screen
				if(!Player.Singleton.Dead)
					targetPos -= Vector3.up *
					(advance_speed - (advance_speed * Player.Singleton.CurrentBoost));
				else
					targetPos -= Vector3.up * advance_speed * 10;
			}
		}
		else
		{
			// The faster lerp returns the worm to its base height sooner outside the mode.
			lerp = 5;
			targetPos = transform.position;
			targetPos.y = baseY;
			
			started = false;
		}
		
		// The worm never goes below 150 plus 35 per life, for example 220 with 2 lives.
		if(targetPos.y < 150 + 35 * Player.Singleton.Lives)
		{
			targetPos.y = 150 + 35 * Player.Singleton.Lives;
		}

		// lerp towards target position
		transform.position = Vector3.Lerp(
			transform.position,
			targetPos,
			Time.deltaTime * lerp);
		
		// lift off player
		if( transform.position.y >= baseY && atePlayer)
		{
			// The worm lets go once it has risen back to its base height after eating.
			atePlayer = false;
			biting = false;
			started = false;
			headAnimation.Play("mwormhead_idle");
		}
		
		head.rotation = Quaternion.identity;
		
		// no need to continue if we are not in motherworm mode
		if( Player.Singleton.currentMode != GameMode.MOTHERWORM ) return;

		Vector3 goal = head.position;
		
		goal.x = Player.Singleton.Position.x + baseOffset;
		head.position = Vector3.Lerp(
			head.position,
			goal,
			Time.deltaTime);
		
		// make head point towards player
		if(!Player.Singleton.Dead)
			head.rotation = Quaternion.Euler(0,0,Mathf.Clamp(MathUtils.AbsoluteAngleBetween(Vector3.up,head.position - Player.Singleton.Position), -45, 45));
		else
			head.rotation = Quaternion.identity;

		// move body part 1
		goal = body1.position;
		// Each body part follows the x of the part above it and turns to face it, so the chain
		// trails behind the head.
		goal.x = head.position.x;
		body1.position = Vector3.Lerp(
			body1.position,
			goal,
			Time.deltaTime);
		body1.rotation = Quaternion.Euler(0, 0, MathUtils.AbsoluteAngleBetween(Vector3.up, body1.position - head.position));

		// move body part 2
		goal = body2.position;
		goal.x = body1.position.x;
		body2.position = Vector3.Lerp(
			body2.position,
			goal,
			Time.deltaTime);
		body2.rotation = Quaternion.Euler(0, 0, MathUtils.AbsoluteAngleBetween(Vector3.up, body2.position - body1.position));

		// move body part 3
		goal = body3.position;
		goal.x = body2.position.x;
		body3.position = Vector3.Lerp(
			body3.position,
			goal,
			Time.deltaTime);
		body3.rotation = Quaternion.Euler(0, 0, MathUtils.AbsoluteAngleBetween(Vector3.up, body3.position - body2.position));
	}
	void OnTriggerEnter(Collider other)
	{
		if( !started ) return;
		
		// Only the first overlap starts a bite, and never while a bite is already running.
		if( playerCollision <= 0 && !atePlayer && !biting)
		{			
			SetupBite();
		}        
	
		playerCollision++;
	}
	
	private void SetupBite()
	{	
		biteTimer = 0;
		biting = true;
		NextStep = Bite;
		nextTimer = 1.5f;
		CameraAnimation.ShakeFor(0.5f);
		SFX.Play(ref Player.Singleton.motherWormSpawn, Player.Singleton.motherWormSpawnVolume * 0.5f);
	}
	
	void OnTriggerExit(Collider other)
	{
		// The decrement is clamped to 0 to 1, so 3 overlaps become 1 after one exit.
		playerCollision = (int) Mathf.Clamp01(playerCollision -= 1);
	}
	
	private void Bite()
	{
		NextStep = CheckPlayerCollision;
		nextTimer = 0.5f;
		
		// The particle fires at 0.45 s, just before CheckPlayerCollision runs at 0.5 s.
		Invoke("BiteParticle", 0.45f);
		
		SFX.Play(ref biteSound, 0.75f);
		
		headAnimation.Play("mwormhead_eat");
		headAnimation.PlayQueued("mwormhead_eat_idle");
		if( playerCollision > 0 )
		{
			// A player who overlaps when the bite starts but has left by the check scores a near
			// miss.
			nearMiss = true;
		}
		
		if(!Player.Singleton.Dead)
			atePlayer = true;
	}
	
	void BiteParticle()
	{
		// The particle sits 5 units forward of the spawn point, follows the dummy and is destroyed
		// after 2 s.
		GameObject particle = Instantiate(lavaParticle,
		                		particleSpawnDummy.position + particleSpawnOffset + Vector3.forward * 5,
		                		Quaternion.identity) as GameObject;
		
		particle.transform.parent = particleSpawnDummy;
		Destroy(particle, 2);
	}
	
	void CheckPlayerCollision()
	{
		biting = false;
		if( !started ) return;
		CameraAnimation.ShakeFor(0.5f);
		// A player still overlapping after the 0.5 s wait takes one hit.
		if( playerCollision > 0 )
		{
			ObjectiveData.currentRun.motherWormHits++;
			Player.Singleton.Hit(1);
			
			Global.LogEvent("Beta Data", "Player Hits", "MOTHERWORM", (int)(Ground.DistanceTravelled * 0.1f));
		}
		else 
		if( nearMiss  && ObjectiveData.ObjectiveActive(ObjectiveType.MOTHERWORM_NEARMISS) )
		{
			nearMiss = false;
			ObjectiveData.currentRun.motherWormNearMiss++;
			Debug.LogError(ObjectiveData.currentRun.motherWormNearMiss);
			Debug.LogError(ObjectiveData.runningTotals.motherWormNearMiss);
			GameObject nearMissText = FloatingText.Create("Near Miss!", Player.Singleton.Position - Vector3.up * 50, 0.14f);
			nearMissText.transform.parent = Level.Singleton.transform;
		}
		
		playerCollision = 0;
		// Every second completed bite ends the special mode.
		if( ++biteCount == 2 )
		{
			biteCount = 0;
			Player.PrematurelyExitSpecial();
		}
	}
}
