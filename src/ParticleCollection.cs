/*
 * Keeps a set of particle effect objects indexed by wagon type and drives their emitters.
 * SetParticle picks the active entry by casting the WagonType to an index into particleList, so
 * the array order must match the enum. Pause and Resume are subscribed to PauseManager events in
 * Awake and toggle only the active entry's emitters. Hide, StopEmission and StartEmission act on
 * every emitter under this object.
 */
using UnityEngine;

public class ParticleCollection : MonoBehaviour {
	
	public GameObject[] particleList;
	
	private Transform t;
	/// <summary>
	/// -1 means no entry has been chosen yet; Pause, Resume and Show return early on it.
	/// </summary>
	private int activeParticle = -1;
	
	public Transform T {
		get {
			if( t == null) {
				t = transform;
			}
			return t;
		}
	}
	
	
	void Awake()
	{
		PauseManager.onPause += Pause;
		PauseManager.onResume += Resume;
	}
	
	void Pause()
	{
		if( activeParticle == -1)
		{
			return;
		}
		ParticleEmitter[] emitters = particleList[activeParticle].GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emitter in emitters)
		{
			emitter.enabled = false;
		}
	}
	
	void Resume()
	{
		if( activeParticle == -1)
		{
			return;
		}
		ParticleEmitter[] emitters = particleList[activeParticle].GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emitter in emitters)
		{
			emitter.enabled = true;
		}
	}
	
	public void SetParticle(WagonType type, bool show)
	{
		// Deactivates the previous entry first so only one effect is shown at a time.
		if( activeParticle != -1)
		{
			particleList[activeParticle].SetActiveRecursively(false);
		}
		activeParticle = (int)type;
		if( show)
		{
			particleList[activeParticle].SetActiveRecursively(true);
		}
		
		ParticleEmitter[] emitters = particleList[activeParticle].GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emitter in emitters)
		{
			emitter.enabled = true;
		}
		
		
	}
	
	public void Show()
	{
		if( activeParticle == -1)
			return;
		// Only acts when the entry is inactive, so repeated calls do not re-enable its emitters.
		if( !particleList[activeParticle].active)
		{
			particleList[activeParticle].SetActiveRecursively(true);
			
			ParticleEmitter[] emitters = particleList[activeParticle].GetComponentsInChildren<ParticleEmitter>();
			
			foreach( ParticleEmitter emitter in emitters)
			{
				emitter.enabled = true;
			}
		}
	}
	
	public void Hide()
	{
		// Unlike Show, this works on the whole collection: it clears live particles, then
		// deactivates this object itself.
		ParticleEmitter[] emitters = gameObject.GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emitter in emitters)
		{
			emitter.ClearParticles();
		}
		
		gameObject.SetActiveRecursively(false);
		
		
	}
	
	public void StopEmission()
	{
		ParticleEmitter[] emitters = gameObject.GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emitter in emitters)
		{
			emitter.emit = false;
		}
	}
	
	public void StartEmission()
	{
		ParticleEmitter[] emitters = gameObject.GetComponentsInChildren<ParticleEmitter>();
		
		foreach( ParticleEmitter emitter in emitters)
		{
			emitter.emit = true;
		}
	}
	
}
