/*
 * Adds an animation event at the end of each meangirl_lead feedback clip. When such a clip
 * finishes, OnFeedbackEnd runs on this object and raises the onEnd UnityEvent for its listeners.
 */
using UnityEngine;
using UnityEngine.Events;

//动物首领反馈动画结束时触发事件
public class FeedbackEvent : MonoBehaviour {
    //是否添加动画事件
    static bool animalLeaderAdded = false;

    public UnityEvent onEnd = new UnityEvent();
    public UnityEvent OnEnd
    {
        get
        {
            return this.onEnd;
        }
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
        var go = this.gameObject;
        switch (go.name)
        {
            case "meangirl_lead":
                // The flag is static, so only the first object named meangirl_lead adds events.
                // Clips are shared assets, and adding the events again would append a second event
                // to each clip.
                if (animalLeaderAdded)
                {
                    return;
                }
                animalLeaderAdded = true;
                //两种反馈动画
                for (int i = 0; i < 2; i++)
                {
                    //12种发型
                    for (int j = 0; j < 12; j++)
                    {
                        // Covers 24 clips, from meangirl_lead_feedback1_hairstyle1 to
                        // meangirl_lead_feedback2_hairstyle12.
                        var animationName = "meangirl_lead_feedback" + string.Format("{0}", (i+1).ToString("D1")) + "_hairstyle" + (j + 1);
                        Debug.Log("animationName: " + animationName);
                        AddAnimationEvent(GetComponent<Animator>(), animationName, -1f, "OnFeedbackEnd");
                    }
                }
                break;
        }
    }
    void AddAnimationEvent(Animator animator, string name, float time, string animalEvent)
    {
        // Every clip with a matching name gets the event, and a name with no matching clip is
        // skipped without error. A negative time places the event at the clip's length, its final
        // moment.
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            if (animator.runtimeAnimatorController.animationClips[i].name == name)
            {
                AnimationClip clip = animator.runtimeAnimatorController.animationClips[i];
                AnimationEvent evt = new AnimationEvent();
                //判断是否采用结尾帧
                if (time < 0)
                {
                    evt.time = clip.length;
                }
                else
                {
                    evt.time = time;
                }
                evt.functionName = animalEvent;
                clip.AddEvent(evt);
            }
        }
    }

    public void OnFeedbackEnd()
    {
        Debug.Log("OnFeedbackEnd: ");
        if (onEnd != null)
        {
            onEnd.Invoke();
        }
    }
}
