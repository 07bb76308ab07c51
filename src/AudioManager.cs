using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds from Resources paths (no extension) on AudioSources of its own
/// DontDestroyOnLoad object: one-shot effects (several at once, optionally delayed), looping tool
/// sounds keyed by path, and one background track. volume scales everything; 0 mutes. A clip that
/// is not there is logged and skipped.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private class Sound
    {
        public AudioSource source;
        public string path;
        public float volume;
    }

    private static AudioManager m_Instance;
    private List<Sound> sounds = new List<Sound>();
    private AudioSource bgSource;
    private float m_Volume = 1;

    public static AudioManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("[AudioManager]");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AudioManager>();
                m_Instance.m_Volume = GameData.instance.soundOn ? 1 : 0;
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Master volume; applies at once to what is playing and to what plays later.
    /// </summary>
    public float volume
    {
        get { return m_Volume; }
        set
        {
            m_Volume = value;
            foreach (Sound s in sounds)
            {
                s.source.volume = s.volume * m_Volume;
            }
            if (bgSource != null)
            {
                bgSource.volume = m_Volume;
            }
        }
    }

    /// <summary>
    /// Plays the clip once after delay seconds; replace first stops what still plays from the
    /// same path.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1, float delay = 0, bool replace = false)
    {
        AudioClip clip = LoadClip(path);
        if (clip == null)
        {
            return;
        }
        if (replace)
        {
            StopSoundEffect(path);
        }
        Play(clip, path, volume, delay, false);
    }

    public void PlaySoundEffect(AudioClip clip)
    {
        if (clip == null)
        {
            Debug.Log("AudioManager: no clip");
            return;
        }
        Play(clip, clip.name, 1, 0, false);
    }

    /// <summary>
    /// Stops the sounds of that path, also those still waiting for their delay.
    /// </summary>
    public void StopSoundEffect(string path)
    {
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            if (sounds[i].path == path)
            {
                Free(sounds[i]);
            }
        }
    }

    /// <summary>
    /// A sound kept under its path until StopMusicByPath (looping unless loop is false). With
    /// unique, a path already playing keeps its sound (from the start again when restart).
    /// </summary>
    public void PlayMusic(string path, float volume, bool loop = true, bool restart = false, bool unique = true)
    {
        Sound playing = unique ? sounds.Find(s => s.path == path && s.source.loop) : null;
        if (playing != null)
        {
            playing.volume = volume;
            playing.source.volume = volume * m_Volume;
            if (restart)
            {
                playing.source.Stop();
                playing.source.Play();
            }
            return;
        }
        AudioClip clip = LoadClip(path);
        if (clip != null)
        {
            Play(clip, path, volume, 0, loop);
        }
    }

    public void StopMusicByPath(string path)
    {
        StopSoundEffect(path);
    }

    /// <summary>
    /// Replaces the background track; with keepIfSame a track already playing that clip goes on.
    /// </summary>
    public void PlayBgMusic(string path, bool loop = true, bool keepIfSame = false)
    {
        PlayBgMusic(LoadClip(path), loop, keepIfSame);
    }

    public void PlayBgMusic(AudioClip clip, bool loop = true, bool keepIfSame = false)
    {
        if (clip == null)
        {
            return;
        }
        if (bgSource == null)
        {
            bgSource = gameObject.AddComponent<AudioSource>();
        }
        if (keepIfSame && bgSource.clip == clip && bgSource.isPlaying)
        {
            return;
        }
        bgSource.Stop();
        bgSource.clip = clip;
        bgSource.loop = loop;
        bgSource.volume = m_Volume;
        bgSource.Play();
    }

    public void StopBgMusic()
    {
        if (bgSource != null)
        {
            bgSource.Stop();
        }
    }

    public void StopAll()
    {
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            Free(sounds[i]);
        }
        StopBgMusic();
    }

    private AudioClip LoadClip(string path)
    {
        AudioClip clip = string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            Debug.Log("AudioManager: no clip at '" + path + "'");
        }
        return clip;
    }

    private void Play(AudioClip clip, string path, float volume, float delay, bool loop)
    {
        AudioSource source = null;
        foreach (AudioSource s in GetComponents<AudioSource>())
        {
            if (s != bgSource && sounds.Find(x => x.source == s) == null)
            {
                source = s;
                break;
            }
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.clip = clip;
        source.loop = loop;
        source.volume = volume * m_Volume;
        source.PlayDelayed(delay);
        sounds.Add(new Sound { source = source, path = path, volume = volume });
    }

    private void Free(Sound sound)
    {
        sound.source.Stop();
        sounds.Remove(sound);
    }

    void Update()
    {
        for (int i = sounds.Count - 1; i >= 0; i--)
        {
            if (!sounds[i].source.isPlaying)
            {
                Free(sounds[i]);
            }
        }
    }
}
