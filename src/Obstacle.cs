/*
 * Runs a pooled fire-pillar hazard. A self-initializing instance fills a static list of inactive
 * copies, and Create takes one from it, revives it and tracks it as active. One of the Initialize
 * overloads then sets spin and width, and SetWidth lights pairs of flame sprites and sizes the hit
 * and near-miss boxes to match. A player touch or a pool reset marks the pillar dead, plays its
 * explosion and returns it to the inactive list, while Update sets off the flame pairs' explosions
 * one pair at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour {
	/// <summary>
	/// Gold added to both the run total and GoldManager for each pillar destroyed while the
	/// RECYCLE_BIN upgrade is active.
	/// </summary>
	private const short GOLD_FOR_FIREPILLAR = 10;
	public UnityEngine.Object prefab;
	/// <summary>
	/// Copies made up front by the self-initializing instance; after that, an empty pool grows by
	/// one copy per Create through Spawn.
	/// </summary>
	private int amountToSpawn = 20;
	/// <summary>
	/// Seconds between flame pairs starting their explosion after death; Update subtracts it, so
	/// leftover time carries over to the next pair.
	/// </summary>
	private const float EXPLOSION_TIME = 0.05f;
	public int damage = 1;
	public float minWidth = 10;
	public float maxWidth = 30;
	public float widthPerDistance = 0.01f;
	public float rotationSpeed = 45;
	public NearMissObstacle nearMiss;
	public PackedSprite centerPart;
	public PackedSprite explosion;
	public PackedSprite centerWhite;
	private bool animateWhite = false;
	/// <summary>
	/// Starts true so idle pooled copies ignore triggers; Create clears it.
	/// </summary>
	private bool dead = true;
	
	/// <summary>
	/// Next flame pair to explode; pair n is flames[2n] and flames[2n+1].
	/// </summary>
	private int explosionSequence = 0;
	private float explosionTimer = 0;
	
	public bool shouldRotate = false;
	private float rotSpeed = 0;
	private float startRotation = 0;
	internal float width;
	
	public UnityEngine.Object flameObject;
	/// <summary>
	/// Used in pairs, one pair per 40-unit section of width.
	/// </summary>
	public PackedSprite[] flames;
	
	public bool selfInit = false;
	
	//cached static references
	private static AudioClip fireObstacleDestroy;
	/// <summary>
	/// Copied from the self-initializing instance's prefab so the static Spawn can make more copies
	/// later.
	/// </summary>
	private static UnityEngine.Object staticPrefab;
	private static UnityEngine.Object goldParticle;
	
	//pooling variables
	private static List<GameObject> activeObjects = new List<GameObject>();
	/// <summary>
	/// Pillars ready for Create; activeObjects holds those handed out and not yet deactivated.
	/// </summary>
	private static List<GameObject> inactiveObjects = new List<GameObject>();
	
	//static methods
	public static GameObject Create (Vector3 position, Quaternion rotation) {
		// Grows the pool by one so that index 0 below exists.
		if (inactiveObjects.Count == 0) {
			Spawn();
		}
		GameObject pillar = inactiveObjects[0];
		inactiveObjects.RemoveAt(0);
		
		// Reactivates every child, including centerPart, which Deactivate switched off.
		pillar.SetActiveRecursively(true);
		pillar.transform.position = position;
		pillar.transform.rotation = rotation;
		Obstacle obstacle = pillar.GetComponent<Obstacle>();
		obstacle.dead = false;
		obstacle.explosion.renderer.enabled = false;
		obstacle.collider.enabled = true;
		// The pulsing white overlay is shown and animated only while ADAMANTITE_DRILL is active.
		obstacle.animateWhite = obstacle.centerWhite.renderer.enabled = Player.UpgradeActive(Upgrade.ADAMANTITE_DRILL, false);
		// Clearing ignoreDeath means DeathSound counts and rewards the next death.
		pillar.GetComponentInChildren<Destructible>().Revive();
		pillar.GetComponentInChildren<Destructible>().ignoreDeath = false;
		activeObjects.Add(pillar);
		
		return pillar;
	}
	
	public static GameObject Create () {
		return Create(Vector3.zero, Quaternion.identity);
	}
	
	/// <summary>
	/// Runs on PoolManager.resetPools; Deactivate removes entries only after a 0.1 s delay, so the
	/// list is not changed while this loop walks it.
	/// </summary>
	private static void ResetPool () {
		for (int i = 0; i < activeObjects.Count; i++) {
			activeObjects[i].SendMessage("Deactivate");
		}
	}
	
	/// <summary>
	/// Marks the pillar dead at once so triggers are ignored and Update starts the flame
	/// explosions; the teardown follows 0.1 s later.
	/// </summary>
	private void Deactivate () {
		dead = true;
		Invoke("DeactivateDelay", 0.1f);
	}
	
	private void DeactivateDelay () {
		Deactivate(gameObject);
	}
	
	/// <summary>
	/// Returns the pillar to inactiveObjects immediately, so Create may reuse it before SetInactive
	/// runs; the Contains checks stop a pillar hit and reset together from being listed twice.
	/// </summary>
	private void Deactivate (GameObject pillar) {
		if (activeObjects.Contains(pillar)) {
			activeObjects.Remove(pillar);
		}
		collider.enabled = false;
		centerPart.gameObject.active = false;
		explosionSequence = 0;
		explosionTimer = 0;
		explosion.PlayAnim("Explosion");
		explosion.renderer.enabled = true;
		// Hiding waits until the explosion animation has finished playing.
		InvokeManager.Invoke(new CallBack(SetInactive), explosion.GetAnim("Explosion").GetDuration());
		if (!inactiveObjects.Contains(pillar)) {
			inactiveObjects.Add(pillar);
		}
	}
	
	/// <summary>
	/// If Create has already handed the pillar out again, it is back in activeObjects and is left
	/// active.
	/// </summary>
	private void SetInactive () {
		if (!activeObjects.Contains(gameObject)) {
			gameObject.SetActiveRecursively(false);
		}
	}
	
	private static void Spawn () {
		Debug.LogError("SPAWNING OBSTACLE");
		GameObject pillar = Instantiate(staticPrefab) as GameObject;
		pillar.SetActiveRecursively(false);
		inactiveObjects.Add(pillar);
	}
	
	/// <summary>
	/// Only a selfInit instance builds the pool: it caches the shared assets, replaces both lists,
	/// makes amountToSpawn copies, hooks ResetPool, destroys itself after one second and sets
	/// Preloader.ready.
	/// </summary>
	private IEnumerator Start () {
		if (selfInit) {
			staticPrefab = prefab;
			fireObstacleDestroy = Resources.Load("SFX/New_17_October/GD_firetrap-break2") as AudioClip;
			goldParticle = Resources.Load("Prefabs/goldParticles");
			inactiveObjects = new List<GameObject>();
			activeObjects = new List<GameObject>();
			for (int i = 0; i < amountToSpawn; i++) {
				GameObject pillar = Instantiate(prefab) as GameObject;
				pillar.SetActiveRecursively(false);
				inactiveObjects.Add(pillar);
			}
			PoolManager.resetPools += ResetPool;
			Destroy(gameObject, 1);
			Preloader.ready = true;
		}
		yield return 0;
	}

	// Update is called once per frame
	private void Update () {
		if (PauseManager.Paused) {
			return;
		}
		
		if (dead) {
			explosionTimer += Time.deltaTime;
			// At most one pair starts per frame; with 6 flames, three pairs start at successive
			// 0.05 s steps.
			if (explosionTimer > EXPLOSION_TIME && explosionSequence < (flames.Length / 2)) {
				explosionTimer -= EXPLOSION_TIME;
				flames[explosionSequence * 2].PlayAnim("Explosion");
				flames[explosionSequence * 2 + 1].PlayAnim("Explosion");
				
				// Each pair hides after twice the length of flames[0]'s Explosion animation.
				StartCoroutine(Hide(explosionSequence, flames[0].GetAnim("Explosion").GetDuration() * 2f));
				explosionSequence++;
			}
		} else if (shouldRotate) {
			// Live rotating pillars spin rotSpeed degrees per second about z.
			transform.Rotate(0, 0, (rotSpeed * Time.deltaTime));
		}
		if (animateWhite) {
			if (dead) {
				centerWhite.renderer.enabled = false;
			} else {
				// The result is |sin(2t)| scaled into 0–0.65; at t = 0.25 s, sin(0.5) ≈ 0.479,
				// giving alpha ≈ 0.31.
				float alpha = Mathf.Abs(Mathf.Sin(Time.time * 2));
				alpha = Mathf.Lerp(0, 0.65f, alpha);
				Color targetColor = Color.white;
				targetColor.a = alpha;
				centerWhite.SetColor(targetColor);
			}
		}
	}
	
	/// <summary>
	/// Hides the pair only if it is still on Explosion, so flames restarted by SetWidth after reuse
	/// stay visible.
	/// </summary>
	private IEnumerator Hide (int stage, float duration) {
		yield return new WaitForSeconds(duration);
		if (flames[stage * 2] != null) {
			UVAnimation curAnim = flames[stage * 2].GetCurAnim();
			if (curAnim != null && curAnim.name == "Explosion") {
				flames[stage * 2].gameObject.active = false;
				flames[stage * 2 + 1].gameObject.active = false;
			}
		}
	}
	
	/// <summary>
	/// Runs after Update has spun the pillar, so the flames are reset to world identity and stay
	/// upright.
	/// </summary>
	private void LateUpdate () {
		if (shouldRotate) {
			UnrotateFlames();
		}
	}
	
	/// <summary>
	/// A size of n gives a requested width of n*40+20, which SetWidth turns into exactly n
	/// sections; for example, size 2 gives 100. The startRotation sign flip comes after the
	/// transform is rotated, so it changes only the stored value.
	/// </summary>
	public void Initialize (bool rotating, int size, float rotationSpeed, bool invertableSpeed, float startRot, bool invertableRotation) {
		this.rotSpeed = rotationSpeed;
		this.shouldRotate = rotating;
		if (invertableSpeed && Random.Range(0, 100) < 50) {
			this.rotSpeed *= -1;
		}
		this.startRotation = startRot;
		transform.rotation = Quaternion.Euler(0, 0, startRot);
		UnrotateFlames();
		if (invertableRotation && Random.Range(0, 100) < 50) {
			this.startRotation *= -1;
		}
		SetWidth((size * 40) + 20);
	}
	
	/// <summary>
	/// Sets no spin; the random startRotation is stored, and the transform's rotation is not
	/// changed here.
	/// </summary>
	public void Initialize (NormalObstacle info) {
		this.rotSpeed = 0;
		this.shouldRotate = false;
		this.startRotation = Random.Range(info.minRotation, info.maxRotation);
		float width = Random.Range(info.minWidth, info.maxWidth);
		SetWidth(width);
	}
	
	/// <summary>
	/// Always spins, at info's speed, with no random change of sign.
	/// </summary>
	public void Initialize (RotatingObstacle info) {
		this.rotSpeed = info.rotationSpeed;
		this.shouldRotate = true;
		float width = Random.Range(info.minWidth, info.maxWidth);
		SetWidth(width);
	}
	
	/// <summary>
	/// Truncates (w-20)*0.025 to whole sections. For example, 75 gives 1.375, which becomes 1
	/// section and width 60, and 10 gives 0 sections and width 20. flames must hold two sprites per
	/// section.
	/// </summary>
	private void SetWidth (float requestedWidth) {
		for (int i = 0; i < flames.Length; i++) {
			flames[i].gameObject.active = false;
		}
		requestedWidth -= 20;
		int numSections = (int) (requestedWidth * 0.025f);
		width = (numSections * 40) + 20;
		for (int i = 1; i <= numSections; i++) {
			flames[(i - 1) * 2].gameObject.active = true;
			flames[(i - 1) * 2 + 1].gameObject.active = true;
			
			flames[(i - 1) * 2].PlayAnim("ObstacleFlame");
			// A random start frame keeps the pairs from flickering in step.
			flames[(i - 1) * 2].SetCurFrame(Random.Range(0, flames[(i - 1) * 2].GetCurAnim().GetFrameCount()));
			flames[(i - 1) * 2 + 1].PlayAnim("ObstacleFlame");
			flames[(i - 1) * 2 + 1].SetCurFrame(Random.Range(0, flames[(i - 1) * 2 + 1].GetCurAnim().GetFrameCount()));
		}
		
		GetComponent<BoxCollider>().size = new Vector3(width - 20, 10, 10);
		// The near-miss box is 20 longer than the hit box and twice as deep and high.
		nearMiss.GetComponent<BoxCollider>().size = new Vector3(width - 20 + 20.0f, (10.0f * 2), (10.0f * 2));
		
		UnrotateFlames();
	}
	
	/**
	 * Cheat way out!
	 * */
	private void UnrotateFlames () {
		for (int i = 0; i < flames.Length; i++) {
			flames[i].transform.rotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Ignores contact during a headstart or once dead; otherwise it damages the player and
	/// deactivates the pillar without the 0.1 s delay.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		if (Ground.HeadstartActive) {
			return;
		}
		if (dead) {
			return;
		}
		
		Global.LogEvent("Beta Data", "Player Hits", Spawner.GetSequence() + " - OBSTACLE", Spawner.GetRelativeDepth());
		Player.Singleton.Hit(damage);
		dead = true;
		Deactivate(gameObject);
	}
	
	public bool Dead {
		get {
			return dead;	
		}
	}
	
	/// <summary>
	/// With a Destructible that does not ignore death, a kill is counted and the break sound plays,
	/// plus gold under RECYCLE_BIN. With ignoreDeath set, gold comes only if the Destructible was
	/// drilled, and the particle is not parented to the level.
	/// </summary>
	private void DeathSound () {
		if (Ground.HeadstartActive) {
			return;
		}
		
		Destructible sheild = GetComponentInChildren<Destructible>();
		if (!sheild) {
			return;
		}
		if (!sheild.ignoreDeath) {
			ObjectiveData.currentRun.flamePillarsKilled++;
			SFX.Play(ref fireObstacleDestroy, 0.35f);
			if (Player.UpgradeActive(Upgrade.RECYCLE_BIN, false)) {
				GameObject particle = Instantiate(goldParticle, transform.position, Quaternion.Euler(270,0,0)) as GameObject;
				particle.transform.parent = Level.Singleton.transform;
				Destroy(particle, 1);
				SFX.Play(ref Pickup.pickupSound, 0.5f);
				ObjectiveData.currentRun.goldCollected += GOLD_FOR_FIREPILLAR;
				GoldManager.Gold += GOLD_FOR_FIREPILLAR;
			}
		} else {
			if (sheild.drilled && Player.UpgradeActive(Upgrade.RECYCLE_BIN, false)) {
				Destroy(Instantiate(goldParticle, transform.position, Quaternion.identity), 1);
				SFX.Play(ref Pickup.pickupSound, 0.5f);
				ObjectiveData.currentRun.goldCollected += GOLD_FOR_FIREPILLAR;
				GoldManager.Gold += GOLD_FOR_FIREPILLAR;
			}
		}
	}
}
