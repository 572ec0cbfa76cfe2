/*
 * A pickup that adds seconds for the player, swaying in x while moving in y at its own speed minus
 * the ground speed. One cog with init set creates five pooled copies, all inactive, and every cog
 * adds itself to a static list in Awake. Spawn reactivates the first inactive cog under the Level
 * and randomises its motion. Touching the player counts the pickup and plays a fade-out. With the
 * time attractor upgrade, a nearby cog is first pulled onto the player. Pool resets and a timer
 * after pickup return a cog to the inactive pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecondsCog : MonoBehaviour 
{
    private const float COLLECT_TIME = 1;
    private const float MIN_SPEED = 50;
    private const float MAX_SPEED = 100;

	private static Object secondsPrefab;
    
    private static List<SecondsCog> cogs = new List<SecondsCog>();

    public ParticleSystem particles;
    private static AudioClip clip;
    public FloatingSprite floatingSprite;

    public bool init;

    /// <summary>
    /// If every cog is active, nothing spawns. The list also holds the cog that built the pool,
    /// which deactivates itself, so that cog can be spawned too.
    /// </summary>
    public static void Spawn()
    {
        for(int j = 0; j < cogs.Count; j++)
        {
            if(!cogs[j].gameObject.active)
            {
                cogs[j].gameObject.SetActiveRecursively(true);
                cogs[j].gameObject.transform.parent = (Object.FindObjectOfType(typeof(Level))as Level).transform;
                cogs[j].Initialize();
                return;
            }
        }
    }

	void Awake()
    {
        if(clip == null)
            clip = Resources.Load("Sfx/New_17_October/GD_lifeheart2") as AudioClip;

        cogs.Add(this);

        T = transform;
        
        sprite = GetComponentInChildren<PackedSprite>();
        sprite.SetAnimFrameDelegate(FrameDelegate);
        spriteT = sprite.transform;

        trail = GetComponentInChildren<TronTrail>();
	}

    /// <summary>
    /// Frame 5 turns the sprite 180 degrees about y so it shows mirrored, and frame 0 turns it
    /// back.
    /// </summary>
    private void FrameDelegate(SpriteBase sprite, int frame)
    {
        if(frame == 5)
        {
            spriteT.rotation = Quaternion.Euler(0,180,0);
        }
        else if(frame == 0)
        {
            spriteT.rotation = Quaternion.Euler(0,0,0);
        }
    }

	// Use this for initialization
	void Start ()
    {
        if(init)
        {
            secondsPrefab = Resources.Load("Prefabs/SecondsCog");
            for (int i = 0; i < 5; i++)   
            {
                GameObject cog = Instantiate(secondsPrefab) as GameObject;
                cog.SetActiveRecursively(false);
            }        

            gameObject.SetActiveRecursively(false);
        }

        floatingSprite = SecondCollectedSprite.Instance;        
	}

    private float collectTimer;
    private Color c;

    void Update()
    {
        // The pickup animation runs for COLLECT_TIME (1 s), even while the game is paused. Over
        // that time the frame rate eases from 90 to 180, the colour brightens from gray to eight
        // times white, the sprite alpha falls as 1 - t^4 and the trail alpha as 1 - t. At the end
        // the sprite, particles and trail are switched off.
        if(collected)
        {
            collectTimer += Time.deltaTime;

            float t = Mathf.Clamp01(collectTimer/COLLECT_TIME);

            sprite.SetFramerate(Mathf.SmoothStep(90, 180, t));
            c = Color.Lerp(Color.gray, Color.white*8, t);
            c.a = 1-t*t*t*t;
            ySpeed -= Time.deltaTime*MIN_SPEED;
            sprite.renderer.material.SetColor("_Color", c);

            c.a = 1-t;
            trail.startColor = c;

            if(collectTimer > COLLECT_TIME)
            {
                sprite.renderer.enabled = false;
                particles.enableEmission = false;
                trail.trailActive = false;
            }
        }

        if(PauseManager.Paused || Player.Singleton.Dead)
            return;

        position = T.position;
        
        if(pullToPlayer)
        {
            pullTime += Time.deltaTime*2;
            // pullTime grows by 2 per second and the lerp factor is its square, so the pull starts
            // gently: 0.25 s in, the factor is 0.25, and by 0.5 s it reaches 1 and the cog sits on
            // the player.
            position = Vector3.Lerp(position, Player.Singleton.Position, Mathf.Pow(pullTime, 2));            
        }
        else
        {
            movementTime += Time.deltaTime*xSpeed;
            // x sways between -110 and 110, and y moves by ySpeed minus the ground speed sampled
            // at spawn. Past y = 300 the cog returns to the pool.
            position.x = Mathf.Sin(movementTime)*110;
        
            position.y += Time.deltaTime*(-groundSpeed+ySpeed);

            if(position.y > 300)
                Deactivate();
            else if(!pullToPlayer && Player.UpgradeActive(Upgrade.TIME_ATTRACTOR, false))
            {
                // Attraction radius by upgrade level: 100, 150 or 200; radius stays 0 for an unknown
                // level.
                int radius = 0;
                switch(Inventory.GetUpgradeLevel(Upgrade.TIME_ATTRACTOR))
                {
                    case 1:
                        radius = 100;
                        break;
                    case 2:
                        radius = 150;
                        break;
                    case 3:
                        radius = 200;
                        break;
                    default:
                        Debug.LogError("Equipped upgrade (time attractor), but no level active in inventory");
                        break;
                }

                if(Vector3.Distance(position, Player.Singleton.Position) <= radius)
                {
                    Player.Singleton.ShowMagnet();
                    Collect();
                }
            }
        }

        T.position = position;
    }

    private float xSpeed;
    private float ySpeed;

    private float movementTime;
    private Transform T;
        
    private Transform spriteT;
    private PackedSprite sprite;
    private TronTrail trail;
    private Vector3 position;

    private float groundSpeed;
    
    void Initialize ()
    {
        // The integer overload of Random.Range excludes its upper bound, so xSpeed is 1 or 2, and
        // the comparison below reverses it about half the time. ySpeed is drawn between 50 and
        // 100.
        xSpeed = Random.Range(1,3);
        if(Random.Range(0,MAX_SPEED) < MIN_SPEED)
            xSpeed *= -1;

        ySpeed = Random.Range(MIN_SPEED,MAX_SPEED);
        groundSpeed = Ground.speed;

        // Starts at y = -500; on the next Update, x is rewritten from the random sine phase.
        T.position = new Vector3(0, -500, 0);
        movementTime += Random.Range(0, 2*Mathf.PI);

        trail.Clear();        
        trail.startColor = Color.white;
        Invoke("ActivateTrail", COLLECT_TIME);

        sprite.renderer.enabled = true;
        collected = false;
        sprite.renderer.material.SetColor("_Color", Color.gray);
        sprite.SetFramerate(15);

        // Subscribed once at a time: a reused cog drops its earlier subscription first.
        PoolManager.resetPools -= Deactivate;
        PoolManager.resetPools += Deactivate;
    }

    void OnDestroy()
    {
        cogs.Remove(this);
        PoolManager.resetPools -= Deactivate;
    }

    private void ActivateTrail()
    {
        trail.trailActive = true;
    }

    private bool pullToPlayer;
    private float pullTime;

    private bool collected;

    void OnTriggerEnter(Collider other)
    {
        // Ignored once collected or while the player is falling.
        if(collected)
            return;

        if(Player.Singleton.Falling)
            return;

        Player.Singleton.CollectSecond();

        // The blonde gets two seconds per pickup.
        if(Player.Singleton.Character == Character.BLONDE)
            Player.Singleton.CollectSecond();

        // The cog stays active until its trail has had time to fade, then returns to the pool.
        InvokeManager.Invoke(Deactivate, trail.time);

        collectTimer = 0;
        collected = true;

        particles.enableEmission = true;

        if(clip)
            SFX.Play(ref clip);

        // The floating sprite is placed on the UI camera at the cog's screen point.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        floatingSprite.Animate(HudManager.UICamera.ScreenToWorldPoint(screenPoint));
    }

    private void Deactivate()
    {
        pullToPlayer = false;

        trail.Clear();        
        gameObject.SetActiveRecursively(false);
    }

    private void Collect()
    {
        // Only starts the pull toward the player; the pickup is counted in OnTriggerEnter.
        pullToPlayer = true;
        pullTime = 0;
    }
}
