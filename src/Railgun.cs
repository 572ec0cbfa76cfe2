/*
 * Draws a short-lived beam from an emitter to a target and turns a shared turret toward it. Kill
 * is the entry point: it plays the laser sound and fires an idle beam taken from the static
 * instances list, creating a new one from the Railgun prefab when none is idle. A beam's enabled
 * flag marks it as busy: ShootAt sets it, and LateUpdate animates width, fade and the hit sprite
 * for ANIMATION_TIME seconds and then clears it. The muzzle object and turret renderer are shared
 * by all beams and are hidden only when no beam is still animating.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Railgun : MonoBehaviour
{
    private MeshFilter mf;
    private MeshRenderer mr;
    private Mesh m;
    private Transform Turret;
    private GameObject railgunShoot;
    private Transform railHit;
    private PackedSprite railHitSprite;

    private const float ANIMATION_TIME = 0.35f;
    private const float LENGTH = 500f; 
    private const float UV_SCALE = 1f;
    private const float MIN_SCALE = 5f;
    private const float MAX_SCALE = 2.5f;

    private Transform target;
    private Transform T;
    private Transform dummy;

    public Color startColor = Color.gray;
    private Renderer turretRenderer;
    
    private float timer;
    private bool initialized;

    private Vector2 baseHitSize = new Vector2(20,20);

    private Color c;

    private static List<Railgun> instances = new List<Railgun>();

    private static Object prefab;
    private static Object hitPrefab;

    private static AudioClip laserSound;
    
    /// <summary>
    /// Reuses the first beam whose component is disabled, meaning it is not animating. Otherwise a
    /// new beam is instantiated; its Awake already runs Init, so the Init call below returns at
    /// once through the initialized guard.
    /// </summary>
    private static Railgun GetInstance()
    {    
        for(int i = 0; i < instances.Count; i++)
        {
            if(!instances[i].enabled)
                return instances[i];
        }

        if(prefab == null)
            prefab = Resources.Load("Prefabs/Railgun");

        if(laserSound == null)
            laserSound = Resources.Load("Sfx/Effects/laserSound") as AudioClip;

        GameObject beam = Instantiate(prefab) as GameObject;

        Railgun railgun = beam.GetComponent<Railgun>();
        railgun.Init();

        // The beam is placed on the object tagged RailgunDummy, which LateUpdate keeps following,
        // and the turret is found by its tag; with no tagged object the field stays unset.
        if(GameObject.FindWithTag("RailgunDummy"))
        {
            railgun.dummy = GameObject.FindWithTag("RailgunDummy").transform;
            beam.transform.position = railgun.dummy.position;
        }

        if(GameObject.FindWithTag("RailgunTurret"))
        {
            railgun.Turret = GameObject.FindWithTag("RailgunTurret").transform;
        }
        instances.Add(railgun);

        return railgun;
    }
	
	/// <summary>
	/// Hides the shared muzzle object and its parent's renderer, which serves as the turret
	/// renderer, until a shot is fired.
	/// </summary>
	void Awake()
    {
        railgunShoot = GameObject.FindWithTag("RailgunShoot");
        railgunShoot.renderer.enabled = false;

        turretRenderer = railgunShoot.transform.parent.renderer;
        turretRenderer.enabled = false;

        instances.Add(this);	
        Init();
	}

    void OnDestroy()
    {
        // RemoveAll drops every entry equal to this beam, so a destroyed beam leaves no entry in
        // the pool.
        instances.RemoveAll(r => r == this);
    }
	
	/// <summary>
	/// Runs at most once per beam: builds the quad, disables the component so the beam counts as
	/// idle, and creates this beam's own hit sprite, hidden.
	/// </summary>
	void Init () 
	{
        if(initialized)
            return;

        T = transform;  
        
        SetupQuad();
        enabled = false;
        if(hitPrefab == null)
            hitPrefab = Resources.Load("Prefabs/RailgunHit");
        
        railHit = (Instantiate(hitPrefab) as GameObject).transform;
        railHit.gameObject.active = false;
        railHitSprite = railHit.GetComponent<PackedSprite>();
        initialized = true;
	}

    /// <summary>
    /// Builds a quad one unit wide, centred on x and running from y = 0 to y = 1, so the pivot sits
    /// at the beam's base: the x scale sets the width, and a y scale of LENGTH stretches the beam
    /// 500 units outward from the emitter only.
    /// </summary>
    private void SetupQuad()
    {
        m = new Mesh();
        Vector3[] vertices = new Vector3[]
        {
            new Vector3(-0.5f, 0, 0),
            new Vector3(0.5f, 0, 0),
            new Vector3(0.5f, 1, 0),
            new Vector3(-0.5f, 1, 0),
        };
        Vector2[] uv = new Vector2[]
        {
            new Vector2(0*UV_SCALE, 0*UV_SCALE),
            new Vector2(1*UV_SCALE, 0*UV_SCALE),
            new Vector2(1*UV_SCALE, 1*UV_SCALE),
            new Vector2(0*UV_SCALE, 1*UV_SCALE)
        };
        int[] triangles = new int[] { 0, 1, 2, 0, 2, 3 };

        Vector3[] normals = new Vector3[]
        {
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward 
        };

        m.vertices = vertices;
        m.normals = normals;
        m.uv = uv;
        m.triangles = triangles;

        mf = GetComponent<MeshFilter>();
        mr = GetComponent<MeshRenderer>();
        mr.enabled = false;

        mf.sharedMesh = m;
    }

    public static void Kill(Transform target)
    {
        if(Player.Singleton.Dead)
            return;

        if(laserSound == null)
            laserSound = Resources.Load("Sfx/Effects/laserSound") as AudioClip;

        SFX.Play(ref laserSound, 0.5f);
        GetInstance().ShootAt(target);
    }
    
    void ShootAt(Transform t)
    {
        target = t;
        timer = 0;
                
        // Starts at the full width MIN_SCALE; LateUpdate narrows it toward MAX_SCALE.
        T.localScale = new Vector3(MIN_SCALE, LENGTH, 1);

        // The beam angle is measured from up and the turret angle from down, so the turret and the
        // beam use opposite reference axes.
        float angle = MathUtils.AbsoluteAngleBetween(Vector3.up, target.position - T.position);
        float turretAngle = MathUtils.AbsoluteAngleBetween(-Vector3.up, target.position - T.position);
                
        T.rotation = Quaternion.Euler(0, 0, angle);
        Turret.rotation = Quaternion.Euler(0, 0, turretAngle);

        if(railgunShoot)
        {
            railgunShoot.renderer.enabled = true;
        }
        railHit.gameObject.active = true;

        // Each beam tints its own material, so overlapping beams fade apart.
        mr.material.SetColor("_TintColor", startColor);
        railHitSprite.SetColor(Color.white);
        railHitSprite.SetSize(baseHitSize.x, baseHitSize.y);

        // Enabling the component starts LateUpdate and marks this beam busy for GetInstance.
        mr.enabled = true;
        enabled = true;
        turretRenderer.enabled = true;
    }

    void LateUpdate()
    {
        if(dummy)
            T.position = dummy.position;

        float angle = MathUtils.AbsoluteAngleBetween(Vector3.up, target.position - T.position);
        float turretAngle = MathUtils.AbsoluteAngleBetween(-Vector3.up, target.position - T.position);

        T.rotation = Quaternion.Euler(0, 0, angle);
        Turret.rotation = Quaternion.Euler(0, 0, turretAngle);
        Vector3 hitPosition = target.position;
        // The hit sprite sits at the target but one unit lower in z than the beam, so the two do
        // not share a depth.
        hitPosition.z = T.position.z - 1;
        railHit.position = hitPosition; 

        timer += Time.deltaTime;

        // time runs from 0 to just over 1. Width eases from 5 to 2.5, and fade = time^4 stays
        // small early and rises late. At time 0.5, fade is 0.0625, so the beam alpha is 0.5 -
        // 0.03125 ≈ 0.47, the hit alpha is about 0.94, and the hit sprite has grown to 30 by 30.
        float time = timer / ANIMATION_TIME;

        float scaleX = Mathf.SmoothStep(MIN_SCALE, MAX_SCALE, time);

        float fade = Mathf.Pow(time, 4);

        T.localScale = new Vector3(scaleX, LENGTH, 1);      
        c = startColor;
        c.a = .5f-fade*.5f;        
        mr.material.SetColor("_TintColor", c);

        c = Color.white;
        c.a = 1-fade;
        railHitSprite.SetColor(c);
        railHitSprite.SetSize(baseHitSize.x*(1+time), baseHitSize.y*(1+time));

        // Once time is up the beam goes idle and GetInstance can hand it out again.
        if(timer > ANIMATION_TIME)
        {   
            enabled = false;

            mr.enabled = false;

            // The turret and muzzle are shared, so they stay shown while another beam still animates.
            bool othersShooting = instances.Exists(r => r.enabled);
            if(!othersShooting)
                turretRenderer.enabled = false;

            if(railgunShoot && !othersShooting)
            {
                railgunShoot.renderer.enabled = false;
            }
            if(railHit)
            {
                railHit.gameObject.active = false;
            }
        }
    }
}
