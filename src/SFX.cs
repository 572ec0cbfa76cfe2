/*
 * Plays one-shot sound effects through a fixed pool of AudioSources under an SFX object, which the
 * Singleton property creates on first use. Clips go to the channels in turn, so once all channels
 * are busy a new sound cuts off the oldest one. The on/off setting is stored in PlayerPrefs under
 * sfxEnabled and read back when the pool is built.
 */
using UnityEngine;

public class SFX : MonoBehaviour
{
    private static SFX _singleton;
    private static SFX Singleton
    {
        get
        {
            if(_singleton == null)
            {
                _singleton = new GameObject("SFX", typeof(SFX)).GetComponent<SFX>();
                _singleton.Init();
            }
               
            return _singleton;
        }
    }

    private AudioSource[] channels;
    public int numChannels = 6;
    private int currentChannel;

    private bool sfxEnabled = true;
    public static bool Enabled
    {
        get{ return Singleton.sfxEnabled; }
        set
        {
            Singleton.sfxEnabled = value;
            PlayerPrefs.SetInt("sfxEnabled", Singleton.sfxEnabled ? 1 : 0 );
        }
    }

    void Init()
    {
        if(PlayerPrefs.HasKey("sfxEnabled"))
            sfxEnabled = PlayerPrefs.GetInt("sfxEnabled") == 0 ? false : true;
        else
            PlayerPrefs.SetInt("sfxEnabled", sfxEnabled ? 1 : 0 );

        channels = new AudioSource[numChannels];

        for(int i = 0; i < numChannels; i++)
        {
            GameObject channelObject = new GameObject("Channel" + i, typeof(AudioSource));
            channelObject.audio.dopplerLevel = 0;
            // A minimum distance of 9998 with linear rolloff keeps every clip at full volume at
            // any practical distance, and no Doppler shift is applied.
            channelObject.audio.maxDistance = 9999;
            channelObject.audio.minDistance = 9998;
            channelObject.audio.rolloffMode = AudioRolloffMode.Linear;
            channelObject.transform.parent = transform;
            channels[i] = channelObject.audio;
        }
    }

    public static void Play(ref AudioClip clip)
    {
        Singleton.PlayClip(ref clip, 1, 0);
    }

    public static void Play(ref AudioClip clip, float volume)
    {
        Singleton.PlayClip(ref clip, volume, 0);
    }

    /// <summary>
    /// The pitch is randomised within ±pitchOffset around 1, so 0.1 gives a pitch between 0.9 and
    /// 1.1; PlayControlled applies the offset exactly instead.
    /// </summary>
    public static void Play(ref AudioClip clip, float volume, float pitchOffset )
    {
        Singleton.PlayClip(ref clip, volume, Random.Range(-pitchOffset,pitchOffset));
    }

    public static void PlayControlled(ref AudioClip clip, float volume, float pitchOffset )
    {
        Singleton.PlayClip(ref clip, volume, pitchOffset);
    }

    private void PlayClip(ref AudioClip clip, float volume, float pitchOffset)
    {
        if(clip == null)
        {
            Debug.LogError("Clip is null");
            return;
        }

        // When sound is disabled the request is dropped without advancing the channel index.
        if(!Enabled)
            return;

        if(channels[currentChannel].isPlaying)
            channels[currentChannel].Stop();

        channels[currentChannel].pitch = 1 + pitchOffset;
        channels[currentChannel].volume = volume;
        channels[currentChannel].clip = clip;
        channels[currentChannel].Play();

        // Round-robin: with 6 channels the index runs from 0 to 5 and wraps back to 0.
        currentChannel = (currentChannel+1)%numChannels;
    }
}
