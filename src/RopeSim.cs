/*
 * Swings a rigidbody on a virtual rope around an anchor point. Enable attaches it to an anchor and
 * Disable releases it. While attached, Update adjusts the rigidbody's velocity and corrects the
 * position so that myTransform is pulled back toward a rope length that eases toward maxDistance.
 * With accelerateSwing, the swing is driven to a speed of at least 700 once it starts falling, and
 * _rotateDirection gives the sense of rotation around the anchor. Start sets a default anchor at
 * myTransform plus anchorOffset.
 */
using UnityEngine;

public class RopeSim : MonoBehaviour 
{
    private const float SWING_TIME = 5;
    private const float SPRING_CONSTANT = 75;
    private const float FRAME_TIME = 1f/60f;
    private const float SPEED_MULTIPLIER = 0.75f;

    private float initialMax;

    public float maxDistance = 5;
    public Vector3? anchor;
    public Vector3 anchorOffset = Vector3.zero;
    public Transform myTransform;
    public bool SpawnIsAnchor;
    public bool OffsetIsDistance;

    public bool keepConstantVelocity;
    public float pull;

    private bool teleported;

    public Vector3 Acc
    { get{return acc;} }
    private Vector3 acc = Vector3.zero;
    public float accelPerTimeUnit = 1;
    public bool accelerateSwing;

    public bool lookAtAnchor;

    private Vector3 newPos = Vector3.zero;

    private float swingTimer;

    public float bounciness = 1;
    public float spring = 1;
    public float stiffness = 0.25f;
    public float elasticity = 1;
    private bool elastic;

    private float startDistance;
    private float currentDistance;

    private float delta;

    /// <summary>
    /// Restores maxDistance to the value captured in Awake, undoing ShrinkTo or the offset
    /// override, and clears startedAccelerating. The eased length starts at the current distance
    /// but never below maxDistance: a distance of 3 with maxDistance 5 starts at 5.
    /// </summary>
    public void Enable(Vector3 anchorPosition)
    {
        maxDistance = initialMax;

        swingTimer = 0;

        anchor = anchorPosition;

        enabled = true;
        startedAccelerating = false;
        startDistance = Vector3.Distance(transform.position, anchorPosition);

        currentDistance = startDistance;
        if(currentDistance < maxDistance)
            currentDistance = maxDistance;
    }

    public void Disable()
    {
        anchor = null;

        enabled = false;
    }

	// Use this for initialization
	void Awake()
    {
        // Awake runs before Start, so initialMax holds the inspector value even when Start
        // replaces maxDistance with the offset length.
        initialMax = maxDistance;

        if(elasticity < 1)
            elasticity = 1;
	}

    void Start()
    {
        if(OffsetIsDistance)
        {
            maxDistance = anchorOffset.magnitude;
        }

        anchor = myTransform.position + anchorOffset;
    }

    public void ShrinkTo(float newMaxDistance)
    {
        maxDistance = newMaxDistance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        delta += Time.deltaTime;
        newPos = myTransform.position;

        Vector3 v = rigidbody.velocity;
        // Without accelerateSwing, half of Physics.gravity (0.75 × 2/3) is added to the velocity
        // per second.
        if(!accelerateSwing)
            v += Physics.gravity*SPEED_MULTIPLIER*Time.deltaTime*(2f/3f);

        swingTimer += Time.deltaTime;

        // The rope length eases toward maxDistance at a rate of 10 per second: a length of 8,
        // maxDistance 5 and a 0.02 s frame give 8 - 3 × 0.2 = 7.4.
        currentDistance += (maxDistance-currentDistance)*Time.deltaTime*10;

        if(anchor != null)
        {
            if(elastic)
            {
                Vector3 f = newPos-anchor.Value;   
                f.z = 0;                
                f = f.normalized*(f.magnitude-maxDistance*0.95f);

                v -= f*SPRING_CONSTANT*Time.deltaTime;

                if(!rigidbody.isKinematic)
                {
                    v.z = 0;
                    rigidbody.velocity = v;
                }
            }
            else
            {
                // pull is the stretch beyond maxDistance, never negative, scaled by
                // 100/elasticity. For example, distance 7, maxDistance 5 and elasticity 2 give
                // 100.
                pull = Vector3.Distance(newPos, anchor.Value)-maxDistance;

                if(pull < 0)
                    pull = 0;

                pull *= 100f/elasticity;

                Vector3 newDir = (newPos-anchor.Value).normalized;

	            float dot = Vector3.Dot((anchor.Value-myTransform.position).normalized, v.normalized);     

                bool pulledBack = false;
      
                // A negative dot means the velocity points away from the anchor. Past the eased
                // length, adding -dot × |v| along the anchor direction removes exactly the outward
                // radial part of v and keeps the tangential part.
                if(dot < 0 && Vector3.Distance(newPos, anchor.Value) > currentDistance)
                {
                    pulledBack = true;

                    v += (anchor.Value-myTransform.position).normalized * -dot*v.magnitude;
                }

                // startedAccelerating latches once the object is below the anchor and either
                // moving down or being pulled back; only Enable clears it.
                if(!startedAccelerating)
                {
                    if((v.y <= 0 && newPos.y < anchor.Value.y) || (newPos.y < anchor.Value.y && pulledBack))
                        startedAccelerating = true;
                }

                if(accelerateSwing && v.magnitude < 700 && startedAccelerating)
                {
                    v = v.normalized * 700;
                }

                // +1 means counterclockwise around the anchor (below and moving right, or above
                // and moving left) and -1 means clockwise; when v.x is zero the previous value
                // stays.
                if(accelerateSwing)
                {
                    if((newPos.y < anchor.Value.y && v.x > 0) || (newPos.y > anchor.Value.y && v.x < 0))
                        _rotateDirection = 1;
                    else if((newPos.y < anchor.Value.y && v.x < 0) || (newPos.y > anchor.Value.y && v.x > 0))
                        _rotateDirection = -1;      
                }
                else
                {
                    _rotateDirection = 0;
                }

                if(!rigidbody.isKinematic)
                {
                    v.z = 0;
                    if(keepConstantVelocity)
                        v += v*accelPerTimeUnit*Time.deltaTime;

                    rigidbody.velocity = v;

                    // The position correction runs in fixed 1/60 s steps taken from the
                    // accumulated delta, with leftover time carried over to the next frame. Each
                    // step moves the radius a fraction stiffness toward the eased length: radius
                    // 10, length 5 and stiffness 0.25 give 8.75.
                    while(delta > FRAME_TIME)
                    {
                        delta -= FRAME_TIME;
                        newPos = anchor.Value + Mathf.Lerp(Vector3.Distance(newPos, anchor.Value), currentDistance, stiffness)*newDir;
                    }

                    // The corrected point applies to myTransform, so the offset between it and
                    // this transform is subtracted before this object moves; z is left unchanged.
                    newPos = newPos - (myTransform.position-transform.position);
                    newPos.z = transform.position.z;
                    transform.position = newPos;

                    if(lookAtAnchor && anchor != null)
                        transform.eulerAngles =  MathUtils.AbsoluteAngleBetween(Vector3.up, anchor.Value-transform.position)*Vector3.forward;
                }
            }
        }
        else
        {
            if(elastic)
            {
                elastic = false;

                if(rigidbody.velocity.y > 500)
                {
                    Vector3 velocity = rigidbody.velocity;
                    velocity.y = 500;

                    rigidbody.velocity = velocity;
                }
            }
        }
	}   

    internal int _rotateDirection;

    internal bool startedAccelerating;

    void FixedUpdate()
    {
        if(teleported)
        {
            teleported = false;
        }
    }
}
