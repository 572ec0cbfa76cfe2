/*
 * Handles the player passing through a red ground layer by wiring two trigger colliders to entry
 * and exit effects. Entry plays a particle and a sound, moves the exit collider relative to the
 * player and turns the exhaust off. Exit notifies Ground, plays the effects, turns the exhaust
 * back on and counts one layer passed. On a pool reset the object detaches from its parent and
 * returns to the position it had at Start.
 */
using UnityEngine;

public class RedGround : MonoBehaviour 
{
    private const float destroy_time = 2;

    public Object entryParticle;
    public Object exitParticle;

    public EventTrigger entryCollider;
    public EventTrigger exitCollider;

    public CallBack entry;
    public CallBack exit;

    private Vector3 basePosition;

    public AudioClip breakthroughSound;

	// Use this for initialization
	void Start ()
    {
        basePosition = transform.position;

        entryCollider.triggered += Entry;
        exitCollider.triggered += Exit;

        // Each particle prefab is spawned once at x = 1000, away from play, and removed after
        // destroy_time (2) seconds.
        if(entryParticle)
        {
            GameObject particle = Instantiate(entryParticle, Vector3.right * 1000, Quaternion.identity) as GameObject;
            Destroy(particle, destroy_time);
        }
        if(exitParticle)
        {
            GameObject particle = Instantiate(exitParticle, Vector3.right * 1000, Quaternion.identity) as GameObject;
            Destroy(particle, destroy_time);
        }

        PoolManager.resetPools += Reset;
	}

    private void Entry()
    {
        if(entryParticle)
        {
            GameObject particle = Instantiate(entryParticle, Player.Singleton.Position, Quaternion.identity) as GameObject;
            Destroy(particle, destroy_time);
        }

        SFX.Play(ref breakthroughSound, 0.35f);

        Vector3 exitPosition = exitCollider.transform.position;
        // The exit collider keeps its y and z, and its x becomes the player's x minus 50 ×
        // trackOffset. For example, player x 20 with trackOffset 1 gives exit x -30.
        exitPosition.x = Player.Singleton.Position.x-50*Player.Singleton.trackOffset;

        exitCollider.transform.position = exitPosition;

        Player.Singleton.DeactivateExhaust();
    }

    private void Exit()
    {
        Ground.ExitRedground();

        if(exitParticle)
        {            
            GameObject particle = Instantiate(exitParticle, Player.Singleton.Position, Quaternion.identity) as GameObject;
            Destroy(particle, destroy_time);
        }
        SFX.Play(ref breakthroughSound, 0.35f);
        Player.Singleton.face.Epic(Player.Singleton.Character);
     
        Player.Singleton.ActivateExhaust();

        ObjectiveData.currentRun.layersPassed++;
    }

    public void Deactivate()
    {
        transform.parent = null;
        transform.position = basePosition;        
    }

    private void Reset()
    {
        transform.parent = null;
        transform.position = basePosition;  
    }
}
