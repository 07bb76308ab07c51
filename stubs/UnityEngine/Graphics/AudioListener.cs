// Stand-in for Unity's AudioListener (UnityEngine): the global pause and volume, only kept.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
