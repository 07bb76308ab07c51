// Stand-in for Unity's AudioSource (UnityEngine): no sound is made; it keeps its settings and tells
// whether it is playing: from Play until Stop, or until the clip's length has passed (unscaled time)
// for a source that does not loop. One-shots count as playing for their clip's length too.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // Test hook: the clips given to PlayOneShot, oldest first.
        internal readonly List<AudioClip> oneShots = new List<AudioClip>();

        bool m_playing;
        float m_start, m_oneShotEnd = float.MinValue;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        static float Now { get { return Time.unscaledTime; } }

        public bool isPlaying
        {
            get
            {
                if (Now < m_oneShotEnd) return true;
                if (!m_playing) return false;
                if (!loop && (clip == null || Now >= m_start + clip.length)) m_playing = false;
                return m_playing;
            }
        }

        // Seconds into the clip (wrapping for a loop).
        public float time
        {
            get
            {
                if (!m_playing || clip == null || clip.length <= 0f) return 0f;
                float t = Math.Max(0f, Now - m_start);
                return loop ? t % clip.length : Math.Min(t, clip.length);
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_start = Now + delay;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShots.Add(clip);
            m_oneShotEnd = Math.Max(m_oneShotEnd, Now + clip.length);
        }

        public void Stop()
        {
            m_playing = false;
            m_oneShotEnd = float.MinValue;
        }
    }
}
