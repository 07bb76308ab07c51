// Stand-in for Unity's Animator and RuntimeAnimatorController (UnityEngine): nothing is animated;
// Play and SetTrigger are recorded in internal lists that tests read. The controller has no clips
// unless a test gives it some.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly List<string> played = new List<string>();
        internal readonly List<string> triggers = new List<string>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            played.Add(stateName);
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return clips; }
        }
    }
}
