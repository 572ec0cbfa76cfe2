/*
 * Drives one worm hazard through a warning phase, a launch and an exploding death. Initialize sets
 * speed, spawn point and starting position. Start takes a random lane from a static pool shared by
 * all worms, and OnDestroy returns it, so living worms hold distinct lanes. While timer runs down
 * from warningTime, Update places the warning sprite or the worm relative to the camera;
 * afterwards it moves the worm and sways its sections. WormPiece triggers reach HitByPlayer, which
 * hurts the player and calls Deactivate to explode the sections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Worm : MonoBehaviour {

	private Vector3 direction = Vector3.up;
	private float timer;
	public float warningTime = 0.1f;
	private WormSpawnPoint spawnPoint;
	public float turnSpeed = 1f;

	private float speed = 15f;
	private float animSpeed = 15f;
	private float animOffset = 1f;
	private float animDistance = 2.5f;

	public bool selfInit;
	public Transform[] wormSections;
	public PackedSprite[] explosions;

	public PackedSprite warning;
	
	private static List<float> availablePositions = new List<float>(new[]{0f,-20f,20f,-40f,40f,-60f,60f,-80f,80f});
	private float lane;
	private bool laneTaken;
	
	private static AudioClip wormDeathSound;
	private static AudioClip wormAlertSound;
	private static AudioClip wormLaunchSound;
	
	void Start () {
		if (wormDeathSound == null) {
			wormDeathSound = Resources.Load("Sfx/New_17_October/GD_worm-death2") as AudioClip;
			wormLaunchSound = Resources.Load("Sfx/New_17_October/GD_worm") as AudioClip;
		}
		
		if(selfInit)
		{
			// selfInit objects only destroy themselves and set Preloader.ready; they take no lane,
			// so OnDestroy returns none.
			Destroy(gameObject);
			Preloader.ready = true;
		}
		else
		{
			warning.PlayAnim("warning");
			timer = warningTime;
			// Detached so the warning no longer follows the worm's transform; for that reason
			// OnDestroy destroys it separately.
			warning.transform.parent = null;
			
			int laneIndex = Random.Range(0, availablePositions.Count);
			lane = availablePositions[laneIndex];
			
			for(int i = 0; i < explosions.Length; i++)
				explosions[i].renderer.enabled = false;
			
			availablePositions.RemoveAt(laneIndex);
			laneTaken = true;
		}
	}
	
	void Update () {
		if (PauseManager.Paused)
			return;
		
		// The warning phase is abandoned if the player leaves NORMAL mode.
		if (timer > 0f) {
			if(Player.Singleton.currentMode != GameMode.NORMAL)
				Destroy(gameObject);
			
			timer -= Time.deltaTime;

			Vector3 v;
			switch (spawnPoint) {
			case WormSpawnPoint.BOTTOM:
				v = warning.transform.position;
				v.y = Camera.main.transform.position.y - 100f;
				v.z = Player.Singleton.Position.z;
				warning.transform.position = v;
				
				v.x = lane;
				// Lerp with Time.deltaTime covers that fraction of the remaining gap each frame: a
				// warning at x 0 with lane 40 and deltaTime 0.02 moves to x 0.8.
				warning.transform.position = Vector3.Lerp(warning.transform.position, v, Time.deltaTime);
				
				// The worm trails 200 units below the warning.
				transform.position = warning.transform.position - (Vector3.up * 200f);
				break;
			case WormSpawnPoint.TOP:
				v = transform.position;
				v.y = Camera.main.transform.position.y + 150f;
				v.z = Player.Singleton.Position.z;
				transform.position = v;
				
				v.x = Player.Singleton.Position.x;
				transform.position = Vector3.Lerp(transform.position, v, Time.deltaTime);
				direction = Vector3.down;
				break;
			}
				
			// The last half second of the warning plays the final animation.
			if (timer < 0.5f && warning.GetCurAnim().name != "final") {
				warning.PlayAnim("final");	
			}

			if (timer <= 0f) {
				SFX.Play(ref wormLaunchSound, 0.5f);

				v = transform.position;
				v.y = Camera.main.transform.position.y - 200f;
				transform.position = v;

				RemoveWarning();
				// The launched worm is destroyed 5 seconds later, and that returns its lane to the
				// pool.
				Destroy(gameObject, 5f);
			}
		}
		else {			
			switch (spawnPoint) {
			case WormSpawnPoint.BOTTOM:
				Vector3 localDirection = direction * speed;
				transform.Translate(localDirection * Time.deltaTime);

				if (!dead) {
					if (Player.UpgradeActive(Upgrade.WORM_REPELLOR, false)) {
						// With the repellor upgrade, the worm is killed as soon as it rises above
						// y -100.
						if (transform.position.y > -100f) {
							Railgun.Kill(transform);
							Deactivate();
						}
					}
				}
				break;
			case WormSpawnPoint.TOP:
				localDirection = direction * (speed + Ground.speed);
				transform.Translate(localDirection * Time.deltaTime);
				break;
			}
			
			for (int i=0; i < wormSections.Length; i++) {
				if (wormSections[i] == null) continue;
				Vector3 position = wormSections[i].transform.localPosition;
				// Each section sways sideways with amplitude 2.5 and trails the previous one by
				// one radian of phase, which forms a travelling wave.
				position.x = Mathf.Sin(Time.time * animSpeed + animOffset * i) * animDistance;
				wormSections[i].transform.localPosition = position;
			}
		}

		transform.rotation = Quaternion.Euler(0,0, MathUtils.AbsoluteAngleBetween(Vector3.up, direction));
	}

	void OnDestroy() {
		if (warning != null) {
			Destroy(warning.gameObject);
		}
		// Only a lane that was taken is returned.
		if (laneTaken)
			availablePositions.Add(lane);
	}

	void RemoveWarning() {
		if (warning != null) {
			warning.gameObject.active = false;
		}
	}
	
	public void Initialize(WormSpawnPoint point, float wormSpeed) {
		speed = wormSpeed;
		spawnPoint = point;

		switch (spawnPoint) {
		case WormSpawnPoint.BOTTOM:
			transform.position = Camera.main.transform.position - (Vector3.up * 200);
			break;
		case WormSpawnPoint.TOP:
			transform.position = Camera.main.transform.position + (Vector3.up * 200);
			break;
		}
	}

	private bool dead = false;
	public bool Dead {
		get { return dead; }
	}

	void Deactivate() {
		// Ignored during the warning and after death, so repeated hits explode the worm only once.
		if (timer > 0f || dead) return;
        // Sections explode 0.1 s apart: the first at 0.1, the second at 0.2, and so on. explosions
        // is indexed in step with wormSections, so it needs at least as many entries.
        float delay = 0.1f;
        for (int i = 0; i < wormSections.Length; i++) {
			if (wormSections[i] == null) continue;
			WormPiece piece = wormSections[i].GetComponent<WormPiece>();
			piece.Invoke("Explode", delay);

			// Reparenting to the level and running the coroutine there keep each explosion alive
			// after the worm is destroyed.
			explosions[i].transform.parent = Level.Singleton.transform;
			Level.Singleton.StartCoroutine(Explode(i, explosions[i].GetAnim("Explosion").GetDuration(), delay));
            delay += 0.1f;
			// Cleared so the sway loop and any later Deactivate skip this section.
			wormSections[i] = null;
		}
		dead = true;
	}

    IEnumerator Explode(int stage, float duration, float startDuration)
    {
        yield return new WaitForSeconds(startDuration);
        explosions[stage].renderer.enabled = true;
        explosions[stage].StopAnim();
        explosions[stage].PlayAnim("Explosion");

    	yield return new WaitForSeconds(duration);

        if (explosions[stage] != null)
    	    Destroy(explosions[stage].gameObject);
    }
	
	void DeathSound()
	{
		// Counts a worm hit for the current run and plays the sound, unless the worm is still
		// warning, is dead, a headstart is active, or the child Destructible has ignoreDeath set.
		if (timer > 0f || dead || Ground.HeadstartActive || GetComponentInChildren<Destructible>().ignoreDeath) return;
		
		ObjectiveData.currentRun.wormsHit++;
		SFX.Play(ref wormDeathSound, 0.5f);
	}

	/// <summary>
	/// Reached from WormPiece through SendMessageUpwards; damages the player by 1 and then explodes
	/// the worm.
	/// </summary>
	void HitByPlayer() {
		if (timer > 0f || dead) return;
		Global.LogEvent("Beta Data", "Player Hits", Spawner.GetSequence()+" - WORM", (int)(Ground.DistanceTravelled * 0.1f));
			
		Player.Singleton.Hit(1);

		SFX.Play(ref wormDeathSound, 0.6f);
		
		Deactivate();
	}
}
