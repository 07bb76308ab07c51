// Stand-in for Unity's Animation, AnimationClip and AnimationEvent (UnityEngine): nothing plays.
// Animation.Play is recorded; a clip keeps the events added to it (internal lists that tests read);
// the host sends the event's message itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        internal readonly List<string> played = new List<string>();

        public bool Play(string animation)
        {
            played.Add(animation);
            return true;
        }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public float length { get; internal set; }

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }
}
