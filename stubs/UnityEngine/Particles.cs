// Stand-in for the Unity engine: particle emitters and systems (hold state, emit nothing visible).
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;

		public void Emit() { }
		public void ClearParticles() { }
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
