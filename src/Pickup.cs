/*
 * Pools gold pickups. One instance with init set instantiates a fixed number of copies over
 * several frames into a static inactive stack, and Create takes one from it, positions it and
 * records it in the active list. Each active pickup shows a nugget or a diamond. It is collected
 * when a drill chain comes within reach, and the magnet may first pull it toward the player. On
 * collection it awards gold, plays a sparkle and returns itself to the pool one second later. A
 * pool reset deactivates every active entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pickup : MonoBehaviour
{
	public UnityEngine.Object pickupPrefab;
	private const float TWINKLE_FADE_SPEED = 4f;
	
	private const int SPAWN_AMOUNT = 180;
	/// <summary>
	/// Entries at inactiveLast and above are free pickups; GetPickup takes from inactiveLast upward
	/// and Deactivate puts one back just below it.
	/// </summary>
	private static Object[] inactives = new Object[SPAWN_AMOUNT];
	/// <summary>
	/// The first activeLast entries are pickups in use, and each one stores its own slot in index.
	/// </summary>
	private static Object[] actives = new Object[SPAWN_AMOUNT];
	
	private static int inactiveLast = 0;
	private static int activeLast = 0;	
	private static Object runtimePrefab;

	public PackedSprite twinkle;
	public PackedSprite nuggetSprite;
	public PackedSprite diamondSprite;
	private Transform twinkleTransform;
	
	private Color twinkleColor = Color.white;
	
	public static AudioClip pickupSound;

	private Transform t;
	/// <summary>
	/// Caches the Transform on first use.
	/// </summary>
	private Transform T
	{
		get
		{
			if( t == null )
			{
				t = transform;
			}
			
			return t;
		}
	}
	
	public int goldValue = 1;
	public GameObject Diamond;
	public GameObject Nugget;
	
	private const float PERCENT_CHANCE_OF_DIAMONDS = 40f;
	private static int numberOfDiamonds = 0;
	
	public static GameObject Create()
	{
		return Create( Vector3.zero, Quaternion.identity );
	}

	public static GameObject Create( Vector3 position, Quaternion rotation )
	{
		GameObject pickup = GetPickup();

		pickup.transform.position = position;
		pickup.transform.rotation = rotation;
		
		return pickup;
	}
	
	private static void Spawn()
	{
		Debug.LogError( "SPAWNING PICKUP" );
		GameObject pickup = (GameObject) Instantiate( runtimePrefab );
		pickup.GetComponent<Pickup>().Deactivate();
	}
	
	private static GameObject GetPickup()
	{
		// Every pooled pickup is in use; no new one is made, and the call throws.
		if( inactiveLast == SPAWN_AMOUNT )
		{
			Debug.LogError( "OMG NOT ENOUGH NUGGETS" );
			throw new UnityException( "NOT ENOUGH NUGGETS" );
		}
		
		GameObject pickup = (GameObject) inactives[inactiveLast++];
		pickup.active = true;
		// The pickup gets its slot before activeLast advances, so index matches its position in
		// actives.
		pickup.GetComponent<Pickup>().Activated( activeLast );
		actives[activeLast++] = pickup;
		
		return pickup;
	}
	
	private int index = -1;
	
	/// <summary>
	/// Clears the timer and collision state left by an earlier use, so a reused pickup behaves like
	/// a new one.
	/// </summary>
	public void Activated( int index )
	{
		diamondSprite = Diamond.GetComponent<PackedSprite>();
		diamondSprite.PlayAnim( "Diamond" );
		nuggetSprite = Nugget.GetComponent<PackedSprite>();
		nuggetSprite.PlayAnim( "Nugget" );
		
		deactivateTimer = -1f;
		checkCollision = true;
		this.index = index;
		
		// Only for the RICHDUDE character: a Random.Range roll from 0 to 100 at or below 40 gives
		// roughly a 40% diamond chance.
		if( Player.Singleton.Character == Character.RICHDUDE && Random.Range( 0f, 100f ) <= PERCENT_CHANCE_OF_DIAMONDS)
		{
			MakeDiamond();
		}
		else
		{
			MakeNormal();
		}
	}
	
	public void MakeDiamond()
	{
		T.localRotation = Quaternion.identity;
		twinkle.renderer.enabled = false;
		twinkle.gameObject.active = false;
		
		Diamond.renderer.enabled = true;
		Diamond.active = true;
		
		Nugget.renderer.enabled = false;
		Nugget.active = false;
		
		// A diamond is worth twice a nugget, and LateUpdate also counts diamonds by checking for
		// goldValue 2.
		goldValue = 2;
	}
	
	public void MakeNormal()
	{
		twinkle.renderer.enabled = false;
		twinkle.gameObject.active = false;
		
		Diamond.renderer.enabled = false;
		Diamond.active = false;
		
		Nugget.renderer.enabled = true;
		Nugget.active = true;
		
		goldValue = 1;
	}
	
	public bool init = false;
	
	/// <summary>
	/// Going from the last slot down means each pickup deactivated is then the last active one, so
	/// nothing has to shift. Entries past activeLast have index -1, so Deactivate only hides them
	/// again.
	/// </summary>
	private static void Reset()
	{
		numberOfDiamonds = 0;
		for( int i = actives.Length-1; i >= 0; i-- )
		{
			if( actives[i] != null )
			{
				( ( GameObject )actives[i] ).GetComponent<Pickup>().Deactivate();
			}
		}
	}
	
	private bool Deactivate()
	{
		pullToPlayer = false;
		
		T.parent = null;
		// Parks the pickup far to the side while it waits in the pool.
		T.position = Vector3.right * 1000;
		gameObject.active = false;
		
		twinkle.renderer.enabled = Nugget.renderer.enabled = Diamond.renderer.enabled = false;
		twinkle.gameObject.active = Nugget.active = Diamond.active = false;
		
		//setting up sorting position
		if( index != -1 )
		{
			// Moves this pickup to the last active slot, shifting each later one down and updating
			// its index. With activeLast 5 and index 2, slots 3 and 4 move to 2 and 3, and this
			// pickup ends at 4.
			for( int i = index; i < activeLast-1; i++ )
			{
				Object tmp = actives[i+1];
				actives[i+1] = actives[i];
				actives[i] = tmp;
				( ( GameObject )tmp ).GetComponent<Pickup>().index = i;
			}
			
			activeLast--;
			
			// Pickups deactivated while the pool is being built have index -1 and skip this.
			inactives[--inactiveLast] = gameObject;
			
			index = -1;
		}

		return true;
	}
	
	private void Update()
	{
		if( PauseManager.Paused )
			return;
		
		if( player == null )
		{
			player = Player.Singleton;
		}
		
		// deactivateTimer stays at -1 until collection sets it to 1.
		if( deactivateTimer > 0 )
		{
			deactivateTimer -= Time.deltaTime;
			
			if( deactivateTimer <= 0 )
			{
				Deactivate();
			}
		}
		
		if( twinkle && twinkleTransform )
		{
			twinkleTransform.Rotate( 0, 0, Time.deltaTime * -360 );
			
			if( pickupAlpha > 0 )
			{
				// At speed 4 the sparkle fades from full alpha to zero in a quarter second.
				pickupAlpha -= Time.deltaTime * TWINKLE_FADE_SPEED;
				twinkleColor.a = pickupAlpha;
				twinkle.SetColor( twinkleColor );
			}
		}
		
		if( pullToPlayer )
		{
			// The lerp factor is pullTime squared: 0.25 after a quarter second, and 1 after half a
			// second, when the pickup reaches the player.
			pullTime += Time.deltaTime * 2;
			T.position = Vector3.Lerp( T.position, player.Position, Mathf.Pow( pullTime, 2 ) );
		}
	}
	
	private bool pullToPlayer = false;
	private float pullTime = 0;
	
	private bool checkCollision = false;
	private static Player player = null;
	
	void LateUpdate()
	{
		// Collection turns checkCollision off, so gold is awarded at most once per activation.
		if( !checkCollision || PauseManager.Paused || !Player.Started || (player && player.Falling) )
			return;
		
		// Inside the magnet size plus 10 units the pickup starts flying to the player; the drill
		// chain check on later frames still awards the gold.
		if( !pullToPlayer && !player.Falling && player.magnetActive && Vector3.Distance( T.position, player.Position ) < player.MagnetSize + 10 )
		{
			//we can pick up the pickup without technically hitting it.
			Collect();
			return;
		}
		
		// A cheap distance filter before testing each drill chain link at 15 units.
		if( Vector3.Distance( T.position, player.Position ) < 50 )
		{
			for( int i = 0; i < player.drillChains.Count; i++ )
			{
				if( ( Vector3.Distance( T.position, player.drillChains[i].position ) <= 15 ) )
				{
					if( goldValue == 2 )
					{
						numberOfDiamonds++;
						// Diamonds count since the last pool reset; the unlock is called at 20 and
						// on each later diamond.
						if( numberOfDiamonds >= 20 )
						{
							Achievements.UnlockAchievement( GDAchievement.DIAMONDS );
						}
					}
					
					// A diamond with a multiplier of 3 adds 6 gold.
					GoldManager.Gold += goldValue * GoldManager.GoldMultiplier;
					ObjectiveData.currentRun.goldCollected += ( short ) ( goldValue * GoldManager.GoldMultiplier );
					
					Diamond.renderer.enabled = false;
					Diamond.active = false;
					
					Nugget.renderer.enabled = false;
					Nugget.active = false;
					
					twinkle.renderer.enabled = true;
					twinkle.gameObject.active = true;
					twinkle.PlayAnim( "Sparkle" );
					
					pickupAlpha = 1;
					checkCollision = false;
					// Hides the pickup now and returns it to the pool one second later, after the
					// sparkle.
					deactivateTimer = 1;
					
					SFX.Play( ref pickupSound, 0.5f );
					
					break;
				}
			}
		}
	}
	
	private float pickupAlpha = 0;
	private float deactivateTimer = -1;
	
	private void CallDeactivate()
	{
		Deactivate();
	}
	
	private IEnumerator Start()
	{
		// Only an instance with init set and a prefab assigned builds the pool; other instances
		// take the else branch.
		if( init && pickupPrefab != null )
		{
			pickupSound = Resources.Load( "Sfx/Effects/GD_gold3" ) as AudioClip;
			runtimePrefab = pickupPrefab;
			for( int i = 0; i < SPAWN_AMOUNT; i++ )
			{
				GameObject go = (GameObject)Instantiate( pickupPrefab );
				go.GetComponent<Pickup>().Deactivate();
				inactives[i] = go;
				
				// Lets the preloader go on once more than 100 pickups exist, before the pool is
				// full.
				if( i > 100 )
				{
					Preloader.ready = true;
				}
				
				// Yields after every fifth copy to spread the 180 instantiations over several
				// frames.
				if( i % 5 == 0 )
				{
					yield return 0;
				}
			}
			
			PoolManager.resetPools += Reset;
		}
		else
		{
			twinkleTransform = twinkle.transform;

			// Nuggets get a random spin, and diamonds stay upright to match MakeDiamond.
			if( !Diamond.renderer.enabled )
			{
				T.localRotation = Quaternion.Euler( Vector3.forward * Random.Range( 0, 360 ) );
			}
			else
			{
				T.localRotation = Quaternion.identity;
			}
		}
		
		yield return 0;
	}
	
	/// <summary>
	/// Only starts the pull; gold is awarded when a drill chain reaches the pickup.
	/// </summary>
	public void Collect()
	{
		pullToPlayer = true;
		pullTime = 0;
		
		Player.Singleton.ShowMagnet();
	}

}
