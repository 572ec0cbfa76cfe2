// Stand-in for the Unity engine: audio (holds playing state, makes no sound).
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length;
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
		float started;

		// Playing from Play until Stop, or until the clip ends when its length is known.
		public bool isPlaying
		{
			get { return playing && (clip == null || clip.length <= 0f || (Time.time - started) * System.Math.Abs(pitch) < clip.length); }
		}

		public void Play() { playing = true; started = Time.time; }
		public void Stop() { playing = false; }
	}
}
