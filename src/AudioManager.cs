/*
 * Lazily creates one shared instance that owns a GameObject named "Audio" with two AudioSources: a
 * looping music channel and a one-shot effect channel. Clips are found by folder and name through
 * AssetURI and AssetManager. A disabled channel, a missing source or a missing clip turns a play
 * call into a silent no-op. Music keeps two names: the track most recently requested, which
 * IsMusic replays when it is switched back on, and a backup that PlayMusicBack restores, set by a
 * successful play with save true or through the Backup setter.
 */
using System;
using UnityEngine;

public class AudioManager
{
    private static AudioManager mInstance = null;

    private AudioSource mMusicSource;

    private AudioSource mEffectSource;

    private string mMusicPlaying;

    private string mMusicBackup;

    /// <summary>
    /// Both channels start enabled; switching a flag off stops its channel but keeps the remembered
    /// track name.
    /// </summary>
    private bool mIsMusic = true;

    private bool mIsEffect = true;

    public bool IsMusic
    {
        get
        {
            return this.mIsMusic;
        }
        set
        {
            this.mIsMusic = value;
            if (value)
            {
                // This replays the last requested track, including one requested while music was
                // off, because PlayMusic stores the name before it checks the flag.
                this.PlayMusic(this.mMusicPlaying, true);
            }
            else
            {
                this.StopMusic();
            }
        }
    }

    public bool IsSound
    {
        get
        {
            return this.mIsEffect;
        }
        set
        {
            this.mIsEffect = value;
            // Switching effects back on plays nothing by itself; the next PlaySound call is heard.
            if (!value)
            {
                this.StopSound();
            }
        }
    }

    public string Backup
    {
        set
        {
            this.mMusicBackup = value;
        }
    }

    public static void PlayButtonSound()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
    }

    public void PlaySound(string name)
    {
        this.PlaySound("Sound", name, 1f);
    }

    public void PlaySound(string name, float delay)
    {
        this.PlaySound("Sound", name, 1f, delay);
    }

    /// <summary>
    /// Every effect shares one source, so a new sound replaces the clip and cuts off any effect
    /// still playing.
    /// </summary>
    public void PlaySound(string folder, string name, float pitch)
    {
        if (!this.mIsEffect || this.mEffectSource == null)
        {
            return;
        }
        string path = AssetURI.GetAudioPath(folder, name);
        AudioClip audioClip = AssetManager.Load<AudioClip>(path);
        if (audioClip == null)
        {
            return;
        }
        this.mEffectSource.clip = audioClip;
        this.mEffectSource.loop = false;
        this.mEffectSource.time = 0f;
        this.mEffectSource.pitch = pitch;
        this.mEffectSource.volume = 1.2f;
        this.mEffectSource.Play();
    }

    public void PlaySound(string folder, string name, float pitch, float delay)
    {
        if (!this.mIsEffect || this.mEffectSource == null)
        {
            return;
        }
        string path = AssetURI.GetAudioPath(folder, name);
        AudioClip audioClip = AssetManager.Load<AudioClip>(path);
        if (audioClip == null)
        {
            return;
        }
        this.mEffectSource.clip = audioClip;
        this.mEffectSource.loop = false;
        this.mEffectSource.time = 0f;
        this.mEffectSource.pitch = pitch;
        this.mEffectSource.volume = 1.2f;
        // Clip, pitch and volume are applied at once, and PlayDelayed starts playback after delay
        // seconds.
        this.mEffectSource.PlayDelayed(delay);
    }

    public void StopSound()
    {
        if (this.mEffectSource == null)
        {
            return;
        }
        this.mEffectSource.Stop();
    }

    public void PlayMusic(string name, bool save = true)
    {
        if (name == null || name == string.Empty)
        {
            return;
        }
        // A repeated request for the track that is already playing returns here, so the track does
        // not restart from the beginning.
        if (this.mMusicPlaying == name && this.mMusicSource.isPlaying)
        {
            return;
        }
        // The name is stored before the enabled check, so turning IsMusic on later plays the track
        // that was requested while music was off.
        this.mMusicPlaying = name;
        if (!this.mIsMusic || this.mMusicSource == null)
        {
            return;
        }
        string path = AssetURI.GetAudioPath("Music", name);
        AudioClip audioClip = AssetManager.Load<AudioClip>(path);
        if (audioClip == null)
        {
            return;
        }
        this.mMusicSource.clip = audioClip;
        this.mMusicSource.loop = true;
        this.mMusicSource.time = 0f;
        this.mMusicSource.volume = 1.2f;
        this.mMusicSource.Play();
        // Only a track that actually starts becomes the backup; if the clip fails to load, the
        // previous backup stays.
        if (save)
        {
            this.mMusicBackup = name;
        }
    }

    public void StopMusic()
    {
        if (this.mMusicSource == null)
        {
            return;
        }
        this.mMusicSource.Stop();
    }

    public void PlayMusicBack()
    {
        this.PlayMusic(this.mMusicBackup, true);
    }

    /// <summary>
    /// One GameObject holds two independent sources, and DontDestroyOnLoad keeps them alive through
    /// scene loads such as the one in GameManager.RetrunLogin.
    /// </summary>
    public static AudioManager GetInstance()
    {
        if (AudioManager.mInstance == null)
        {
            AudioManager.mInstance = new AudioManager();
            GameObject gameObject = new GameObject();
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            gameObject.name = "Audio";
            AudioManager.mInstance.mMusicSource = gameObject.AddComponent<AudioSource>();
            AudioManager.mInstance.mEffectSource = gameObject.AddComponent<AudioSource>();
        }
        return AudioManager.mInstance;
    }
}
