/*
 * Adds an end-of-clip animation event to dance clips chosen by this object's name, and turns each
 * such event into the onEnd UnityEvent. The object name selects a set of clip names, and a static
 * flag lets each set be added only once, however many instances start.
 */
using UnityEngine;
using UnityEngine.Events;

public class FlyingADEvent : MonoBehaviour
{
	/// <summary>
	/// Static, so the guard holds across every instance and scene load in the process; AddEvent
	/// changes the clip itself, so a second pass would append a second event to the same clip.
	/// </summary>
	static bool animalLeaderAdded = false;
	static bool animalRedAdded = false;
	static bool animalDarkAdded = false;

    public UnityEvent onEnd = new UnityEvent();
    public UnityEvent OnEnd
    {
        get { return onEnd; }
    }

    void Start()
    {
        AddAnimationEvent();
    }

    void Update()
    {

    }



    void AddAnimationEvent()
    {
		string name = this.gameObject.name;

		switch (name) {
			case "meangirl_lead":
				if(!FlyingADEvent.animalLeaderAdded) {
					FlyingADEvent.animalLeaderAdded = true;
					//add leader event
					for(int hairIndex=0; hairIndex<6; hairIndex++) {
						// Builds 6 × 12 = 72 names; hairIndex 0 and index 0 give
						// "meangirl_lead_dancing_001_hairstyle1", since D3 pads the number to
						// three digits.
						for(int index=0; index<12; index++){
							string fixedDanceName = "meangirl_lead_dancing_"+ string.Format("{0}", (index+1).ToString("D3"))+"_hairstyle"+(hairIndex+1);
							Debug.Log("animationName: " + fixedDanceName);
							AddAnimationEvent(this.GetComponent<Animator>(), fixedDanceName, -1, "OnDanceEnd");
						}
					}
				}
			break;
			case "meangirl_lead_dark":
			if(!FlyingADEvent.animalDarkAdded) {
				FlyingADEvent.animalDarkAdded = true;
				for(int index=0; index<12; index++){
					string fixedDanceName = "meangirl_dark_dancing_"+ string.Format("{0}", (index+1).ToString("D3"));
					Debug.Log("animationName: " + fixedDanceName);
					AddAnimationEvent(this.GetComponent<Animator>(), fixedDanceName, -1, "OnDanceEnd");
				}
			} 
			break;

			case "meangirl_lead_red":
			if(!FlyingADEvent.animalRedAdded) {
				FlyingADEvent.animalRedAdded = true;
				for(int index=0; index<12; index++){
					string fixedDanceName = "meangirl_dark_dancing_"+ string.Format("{0}", (index+1).ToString("D3"));
					Debug.Log("animationName: " + fixedDanceName);
					AddAnimationEvent(this.GetComponent<Animator>(), fixedDanceName, -1, "OnDanceEnd");
				}
			} 
			break;
		}
    }

    /// <summary>
    /// Scans every clip of the Animator's controller and adds the event to each clip whose name
    /// matches exactly; with no match nothing is added. A negative time puts the event at the
    /// clip's length, its last moment.
    /// </summary>
    private void AddAnimationEvent(Animator animator, string name, float time, string animalEvent)
    {
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; ++i)
        {
            if (animator.runtimeAnimatorController.animationClips[i].name == name)
            {
                AnimationClip ac = animator.runtimeAnimatorController.animationClips[i];
                AnimationEvent ae = new AnimationEvent();

                if (time < 0)
                {
                    ae.time = ac.length;
                }
                else
                {
                    ae.time = time;
                }

                ae.functionName = animalEvent;
                ac.AddEvent(ae);
            }
        }
    }

    /// <summary>
    /// Called by name from the clip events added above, since their functionName is "OnDanceEnd";
    /// renaming this method breaks that link.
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
