using UnityEngine;

/// <summary>
/// Plays one music track at a time and fades it in and out; created lazily on first use.
/// </summary>
public class Music : MonoBehaviour
{
	private const float VOLUME = 0.5f;
	private const float FADE_TIME = 1f;

	private static Music _singleton;
	private static Music Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new GameObject("Music", typeof(AudioSource), typeof(Music)).GetComponent<Music>();
				_singleton.Init();
			}
			return _singleton;
		}
	}

	private AudioSource source;
	private bool hasTrack;
	private MusicTrack current;
	private float fade = 1f;
	private float fadeSpeed;
	private bool muted;

	/// <summary>
	/// Persisted in PlayerPrefs as 1 or 0, like SFX.Enabled; first run stores the default true.
	/// </summary>
	private bool musicEnabled = true;
	public static bool Enabled
	{
		get { return Singleton.musicEnabled; }
		set
		{
			Singleton.musicEnabled = value;
			PlayerPrefs.SetInt("musicEnabled", value ? 1 : 0);
			Singleton.ApplyVolume();
		}
	}

	/// <summary>
	/// Set by PauseManager while a pause silences the music.
	/// </summary>
	internal static bool Muted
	{
		set
		{
			Singleton.muted = value;
			Singleton.ApplyVolume();
		}
	}

	void Init()
	{
		if (PlayerPrefs.HasKey("musicEnabled"))
			musicEnabled = PlayerPrefs.GetInt("musicEnabled") != 0;
		else
			PlayerPrefs.SetInt("musicEnabled", 1);
		source = audio;
	}

	public static void PlayTrack(MusicTrack track)
	{
		Singleton.SetTrack(track);
		Singleton.fade = 1f;
		Singleton.fadeSpeed = 0f;
		Singleton.ApplyVolume();
	}

	/// <summary>
	/// A track that is not yet playing starts silent.
	/// </summary>
	public static void FadeIn(MusicTrack track)
	{
		if (Singleton.SetTrack(track))
			Singleton.fade = 0f;
		Singleton.fadeSpeed = 1f / FADE_TIME;
		Singleton.ApplyVolume();
	}

	/// <summary>
	/// Fades the music of the given track out; the run's STREET opening counts as Level.
	/// </summary>
	public static void FadeOut(MusicTrack track)
	{
		MusicTrack playing = Singleton.current == MusicTrack.STREET ? MusicTrack.Level : Singleton.current;
		if (Singleton.hasTrack && playing == track)
			Singleton.fadeSpeed = -1f / FADE_TIME;
	}

	/// <summary>
	/// Returns true when the track changed.
	/// </summary>
	private bool SetTrack(MusicTrack track)
	{
		if (hasTrack && current == track && source.isPlaying)
			return false;
		hasTrack = true;
		current = track;
		source.Stop();
		source.clip = (AudioClip)Resources.Load("Music/" + track, typeof(AudioClip));
		source.Play();
		return true;
	}

	void Update()
	{
		// STREET plays once and hands over to Level; every other track loops.
		if (hasTrack && !source.isPlaying)
		{
			if (current == MusicTrack.STREET)
				SetTrack(MusicTrack.Level);
			else
				source.Play();
		}
		if (fadeSpeed != 0f)
		{
			fade = Mathf.Clamp01(fade + fadeSpeed * Time.deltaTime);
			if (fade == 0f || fade == 1f)
				fadeSpeed = 0f;
			ApplyVolume();
		}
	}

	private void ApplyVolume()
	{
		if (source)
			source.volume = musicEnabled && !muted ? fade * VOLUME : 0f;
	}
}
