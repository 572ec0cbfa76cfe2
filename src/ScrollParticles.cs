/*
 * Sets the child particle system's start speed to Ground.speed each frame.
 */
using UnityEngine;

public class ScrollParticles : MonoBehaviour
{
    private ParticleSystem particle;

    void Awake()
    {
        particle = GetComponentInChildren<ParticleSystem>();
    }

    void Update()
    {
        particle.startSpeed = Ground.speed;
    }
}
