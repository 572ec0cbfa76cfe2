// Stand-in for the Unity engine: audio (holds playing state, makes no sound).
namespace UnityEngine
{
	public enum AudioRolloffMode { Linear }

	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		bool playing;

		// Playing from Play until Stop.
		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
