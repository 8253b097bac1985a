/*
 * Awake gives every configured sound its own AudioSource on this GameObject and files it under its
 * clip's name, and Start then applies the saved flags. Play, Stop and IsPlaying look a sound up by
 * that name. Muting walks the configured list and flips only the sources in the chosen group,
 * music or effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's named sounds, each on its own AudioSource and found by its clip's name. Music
/// and sound effects are muted separately, following the saved Music and Sfx flags.
/// </summary>
public class AudioHandler : MonoBehaviour
{
    [Serializable]
    public struct TSound
    {
        public AudioClip m_tClip;
        public bool m_bMusic;
        public bool m_bLoop;
    }

    public TSound[] m_tSounds;

    private Dictionary<string, AudioSource> m_tSources;

    public static AudioHandler Instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        m_tSources = new Dictionary<string, AudioSource>(m_tSounds.Length);

        foreach (TSound tSound in m_tSounds)
        {
            AudioSource tSource = gameObject.AddComponent<AudioSource>();
            tSource.clip = tSound.m_tClip;
            tSource.loop = tSound.m_bLoop;
            // A clip name listed twice ends up mapped to the source created last.
            m_tSources[tSound.m_tClip.name] = tSource;
        }

        Instance = this;
    }

    private void Start()
    {
        // The saved flags mean the sound is on, so they are negated to get the muted state.
        SetMusicMuted(!SaveData.Instance.GetBool(ESaveDataKeyBool.Music));
        SetSfxMuted(!SaveData.Instance.GetBool(ESaveDataKeyBool.Sfx));
    }

    private AudioSource GetSource(string i_sName)
    {
        AudioSource tSource;

        if (m_tSources.TryGetValue(i_sName, out tSource))
        {
            return tSource;
        }

        // Callers check for null, so an unknown name only logs a warning and does nothing.
        Debug.LogWarning(string.Format("Sound {0} not found!", i_sName));
        return null;
    }

    public void PlayNoDelay(string i_sName)
    {
        Play(i_sName, 0.0f);
    }

    /// <summary>
    /// Restarts the sound if it is already playing.
    /// </summary>
    public void Play(string i_sName, float i_fDelay)
    {
        AudioSource tSource = GetSource(i_sName);

        if (tSource != null)
        {
            // The delay is in seconds; PlayNoDelay passes 0, which starts the sound right away.
            tSource.PlayDelayed(i_fDelay);
        }
    }

    public void Stop(string i_sName)
    {
        AudioSource tSource = GetSource(i_sName);

        if (tSource != null)
        {
            tSource.Stop();
        }
    }

    public bool IsPlaying(string i_sName)
    {
        AudioSource tSource = GetSource(i_sName);

        return tSource != null && tSource.isPlaying;
    }

    public void SetMusicMuted(bool i_bMuted)
    {
        SetMuted(true, i_bMuted);
    }

    public void SetSfxMuted(bool i_bMuted)
    {
        SetMuted(false, i_bMuted);
    }

    /// <summary>
    /// Sounds are picked by matching m_bMusic, so SetSfxMuted(true) mutes every source whose sound
    /// has m_bMusic false.
    /// </summary>
    private void SetMuted(bool i_bMusic, bool i_bMuted)
    {
        foreach (TSound tSound in m_tSounds)
        {
            if (tSound.m_bMusic == i_bMusic)
            {
                m_tSources[tSound.m_tClip.name].mute = i_bMuted;
            }
        }
    }
}
