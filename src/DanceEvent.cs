/*
 * Adds an end-of-clip animation event to this object's dance clips and passes that event on to
 * listeners through onEnd. On Start, the GameObject's name picks a pattern of clip names. Every
 * clip in the Animator's runtime controller whose name matches gets an event at its full length,
 * and that event calls OnDanceEnd. Static flags mean each name registers its events only once for
 * all instances of the component.
 */
using UnityEngine;
using UnityEngine.Events;

public class DanceEvent : MonoBehaviour {

    /// <summary>
    /// These flags are static, so they are shared by every DanceEvent: once one object with a given
    /// name has added its events, later objects with that name return early.
    /// </summary>
    private static bool animalLeaderAdded = false;
    private static bool animalRedAdded = false;
    private static bool animalDarkAdded = false;

    /// <summary>
    /// Public, so listeners can be wired in the Inspector; OnDanceEnd invokes it.
    /// </summary>
    public UnityEvent onEnd = new UnityEvent ();
    public UnityEvent OnEnd
    {
        get
        {
            return onEnd;        
        }
    }
	// Use this for initialization
	void Start () {
        AddAnimationEvent();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void AddAnimationEvent()
    {

        // Only these three names do anything; any other name falls through the switch and adds no
        // events.
        switch (this.gameObject.name)
        {
            case "meangirl_lead":
                if (animalLeaderAdded)
                {
                    return;
                }
                animalLeaderAdded = true;

                // 6 hairstyles times 12 dances gives 72 names; for example, i=0 and j=1 gives
                // "meangirl_lead_dancing_001_hairstyle2", because D3 pads the number to three
                // digits.
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        string animationName = "meangirl_lead_dancing_" + string.Format("{0}", (i+1).ToString("D3")) +"_hairstyle"+(j+1);
                        Debug.Log("animationName: " + animationName);
                        // A time of -1 tells the helper to put the event at the clip's end.
                        AddAnimationEvent(this.GetComponent<Animator>(), animationName, -1, "OnDanceEnd");
                    }
                }
                break;
            case "meangirl_lead_dark":
                if (animalDarkAdded)
                {
                    return;
                }
                animalDarkAdded = true;

                for (int i = 0; i < 12; i++)
                {
                    string animationName = "meangirl_dark_dancing_" + string.Format("{0}", (i+1).ToString("D3"));
                    Debug.Log("animationName: " + animationName);
                    AddAnimationEvent(this.GetComponent<Animator>(), animationName, -1, "OnDanceEnd");
                }
                break;
            case "meangirl_lead_red":
                if (animalRedAdded)
                {
                    return;
                }
                animalRedAdded = true;
                for (int i = 0; i < 12; i++)
                {
                    string animationName = "meangirl_dark_dancing_" + string.Format("{0}", (i+1).ToString("D3"));
                    Debug.Log("animationName: " + animationName);
                    AddAnimationEvent(this.GetComponent<Animator>(), animationName, -1, "OnDanceEnd");
                }
                break;
        }
    }

    /// <summary>
    /// Scans every clip in the controller and adds an event to each clip whose name equals name, so
    /// a name with no match adds nothing. A negative time puts the event at the clip length, and
    /// any other time is seconds from the start. The Animator calls functionName as a method on
    /// this GameObject.
    /// </summary>
    void AddAnimationEvent(Animator animator, string name, float time, string animalEvent)
    {
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            if (animator.runtimeAnimatorController.animationClips[i].name == name)
            {
                AnimationClip curAnimation = animator.runtimeAnimatorController.animationClips[i];

                AnimationEvent animationEvent = new AnimationEvent();
                if (time < 0)
                {
                    animationEvent.time = curAnimation.length;
                }
                else
                {
                    animationEvent.time = time;
                }
                animationEvent.functionName = animalEvent;
                curAnimation.AddEvent(animationEvent);
            }
        }
    }

    /// <summary>
    /// This is the target of the events added above, and it relays each one to onEnd.
    /// </summary>
    public void OnDanceEnd()
    {
        Debug.Log("OnDanceEnd: ");
        if (onEnd != null)
        {
            onEnd.Invoke();
        }
    }

}
