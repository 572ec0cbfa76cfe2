// Stand-in for the Unity engine: particle emitters and systems (hold state, emit nothing visible).
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public int particleCount;

		public void Emit() { particleCount++; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float startSpeed = 5f;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop(bool withChildren) { isPlaying = false; }
	}
}
