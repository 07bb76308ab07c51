/*
 * Third story segment, driven by timers and DOTween tweens. PlayStory plays the opening voice-over
 * with dialog1, pans the camera up, launches the newspaper animation, switches the three
 * characters to their stop states and pans back down. OnFlyingADEnd freezes that animation and
 * shows a blinking paper on the ground. Tapping it (OnClickSingle) pans to y 0, and ShowNewspapper
 * runs a sequence: the spinning paper, then the final voice-over with dialog3, then the
 * conversation with dialog2. After that, onStoryEnd is raised.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Story3 : StoryBase
{
    public GameObject dialog1;
    public GameObject dialog2;
    public GameObject dialog3;
    public Animator animatorNewspapper;

    public Animator animatorLead;
    public Animator animatorRed;
    public Animator animatorDark;
    public GameObject newsPapper;
    public GameObject newsPapperInGround;
    public GameObject newsPapperInAni;
    /// <summary>
    /// While true, Update pins the camera's y to the animated paper every frame; OnFlyingADEnd
    /// clears it.
    /// </summary>
    bool followNewspapper = false;
    void Start ()
    {
        // Index order matters: [0] is the opening voice-over, [1] the conversation played last,
        // and [2] the one played with the spinning paper.
        storySoundPath = new string[]
        {
            AudioPathManager.Instance.GetVoiceOverPath("story 4"),
            AudioPathManager.Instance.GetVoiceOverPath("story conversation"),
            AudioPathManager.Instance.GetVoiceOverPath("story 5"),
        };

        // The animator is frozen at start so the newspaper animation does not run until PlayStory
        // sets its speed to 1.
        animatorNewspapper.speed = 0f;
	}
	
	void Update ()
    {
        if(followNewspapper)
        {
            Vector3 nowPos = newsPapperInAni.transform.position;
            // x stays 0 and z stays -10; only y tracks the paper.
            Camera.main.gameObject.transform.position = new Vector3(0, nowPos.y, -10);
        }
    }
    public void OnFlyingADEnd()
    {
        // Freezing the animator holds the flying paper on its current pose while the ground copy
        // is shown.
        animatorNewspapper.speed = 0f;
        newsPapperInGround.SetActive(true);
        followNewspapper = false;
        InteractionUtile.instance.EnableTouchAndCollider(newsPapperInGround);
        // Loops of -1 with Yoyo fade the sprite out and back forever, which serves as the tap
        // hint.
        newsPapperInGround.GetComponent<SpriteRenderer>().DOFade(0f, 1f).SetLoops(-1, LoopType.Yoyo);
    }
    /// <summary>
    /// Returns the characters to breathing loops; red and dark share one state name, while the lead
    /// uses its own.
    /// </summary>
    public void OnStopEnd()
    {
        string darkName = "meangirl_dark_breath";
        animatorLead.Play("meangirl_lead_breath");
        animatorRed.Play(darkName);
        animatorDark.Play(darkName);
    }
    protected override void PlayStory()
    {
        ShowDialog(dialog1);

        AudioClip clip1 = Resources.Load<AudioClip>(storySoundPath[0]);
        float time1 = clip1.length;
        AudioManager.Instance.PlaySoundEffect(storySoundPath[0]);
        // Hides dialog1 when the opening clip ends; this timer runs independently of the camera
        // chain below, which starts after 1 s.
        ScheduleManager.Schedule(() =>
        {
            HideDialog(dialog1);

        }, time1);

        ScheduleManager.Schedule(() =>
        {
            // The camera rises to local y 3.4 over 3 s, and only on completion does the paper
            // launch, about 4 s (1 + 3) into the segment.
            Camera.main.gameObject.transform.DOLocalMoveY(3.4f, 3f).OnComplete(()=> 
            {
                animatorNewspapper.gameObject.SetActive(true);
                animatorNewspapper.speed = 1f;
                animatorNewspapper.Play("newAnimation");
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("ads fly"));
                string darkName = "meangirl_dark_stop";
                animatorLead.Play("meangirl_lead_stop");
                animatorRed.Play(darkName);
                animatorDark.Play(darkName);
                // One second after launch, the camera pans down to y -6 over 3 s; nothing follows
                // on completion, so the story waits for OnFlyingADEnd.
                ScheduleManager.Schedule(() =>
                {
                    Camera.main.gameObject.transform.DOLocalMoveY(-6f, 3f).OnComplete(() =>
                    {

                    });
                }, 1);
            });
        }, 1);
    }

    public void OnClickSingle(GameObject go)
    {
        // Touch is disabled and the paper hidden before the 1 s pan back to y 0, and the newspaper
        // sequence begins only once that pan completes.
        InteractionUtile.instance.DisableTouchAndCollider(go);
        go.SetActive(false);
        // The tap hint's endless fade ends with the hidden paper.
        newsPapperInGround.GetComponent<SpriteRenderer>().DOKill();
        Camera.main.gameObject.transform.DOLocalMoveY(0, 1f).OnComplete(() =>
        {
            ShowNewspapper();
        });
    }

    void ShowNewspapper()
    {
        AudioClip clip3 = Resources.Load<AudioClip>(storySoundPath[2]);
        float time3 = clip3.length;
        float showTime = 1f;
        newsPapper.SetActive(true);
        // SetId(this) is what lets Stop kill this sequence with DOTween.Kill(this).
        Sequence seq = DOTween.Sequence().SetId(this);
        seq.AppendCallback(delegate ()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("ads show up"));
            float s = 0.8f;
            newsPapper.transform.DOScale(new Vector3(s, s, 1), showTime);
            newsPapper.transform.DORotate(new Vector3(0, 0, 720), showTime, RotateMode.FastBeyond360);

        });
        // Waits showTime + 1 = 2 s: a 1 s scale-in and 720-degree spin, then a 1 s hold.
        seq.AppendInterval(showTime + 1);
        seq.AppendCallback(delegate ()
        {
            ShowDialog(dialog3);
            AudioManager.Instance.PlaySoundEffect(storySoundPath[2]);
            // After the clip length, the paper shrinks to scale 0 while spinning -720 degrees over
            // showTime.
            ScheduleManager.Schedule(()=> 
            {
                HideDialog(dialog3);
                float s = 0;
                newsPapper.transform.DOScale(new Vector3(s, s, 1), showTime);
                newsPapper.transform.DORotate(new Vector3(0, 0, -720), showTime, RotateMode.FastBeyond360);
            }, time3);
        });
        // The shrink starts time3 after dialog3 opens and lasts 1 s, but this interval is 0.5 s
        // shorter; with time3 = 4 s the paper is deactivated at 4.5 s, mid-shrink, instead of 5 s.
        seq.AppendInterval(time3 + showTime - 0.5f);
        seq.AppendCallback(() => 
        {
            newsPapper.SetActive(false);
            string darkName = "meangirl_dark_takelook";
            animatorLead.Play("meangirl_lead_takelook");
            animatorRed.Play(darkName);
            animatorDark.Play(darkName);
            AudioClip clip2 = Resources.Load<AudioClip>(storySoundPath[1]);
            float time2 = clip2.length;
            // The conversation clip [1] plays last, and onStoryEnd fires after its length, which
            // lets Story load the Map scene.
            AudioManager.Instance.PlaySoundEffect(storySoundPath[1]);
            ShowDialog(dialog2);
            ScheduleManager.Schedule(() =>
            {
                if (onStoryEnd != null)
                {
                    onStoryEnd(transform);
                }
            }, time2);
        });
    }

    /// <summary>
    /// Unlike the others, this does not call base.Stop. It resets the camera to y 0, kills the
    /// newspaper sequence and cancels every scheduled callback, including ones set up by other objects.
    /// </summary>
    public override void Stop()
    {
        // Because base.Stop is skipped, the object and its ui stay active and onStoryEnd keeps its
        // listeners.
        for (int i = 0; i < storySoundPath.Length; i++)
        {
            AudioManager.Instance.StopSoundEffect(storySoundPath[i]);
        }

        Vector3 newsCaPos = Camera.main.transform.position;
        // Running camera tweens are killed before the position is set, so a pan still in progress
        // cannot move the camera afterwards; z is kept and x becomes 0.
        Camera.main.transform.DOKill();
        Camera.main.transform.position = new Vector3(0, 0, newsCaPos.z);
        
        DOTween.Kill(this);
        ScheduleManager.UnScheduleAll();
    }
}
