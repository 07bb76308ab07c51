// Stand-in for Unity's ParticleSystem (UnityEngine): no particles; Play/Stop (with the child
// systems, as Unity's default) set whether it is playing, and its settings are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool enableEmission { get; set; } = true;

        public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }

        public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

        void SetPlaying(bool playing, bool withChildren)
        {
            if (!withChildren || gameObject == null) { isPlaying = playing; return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.isPlaying = playing;
        }
    }
}
