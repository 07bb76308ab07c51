/*
 * First story segment: it plays two voice-over clips and raises onStoryEnd once the combined
 * length of both clips has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Story1 : StoryBase
{

	void Start () 
    {
        // Filled in Start, and PlayStory indexes [0] and [1], so Play must come after this
        // object's Start has run.
        storySoundPath = new string[] 
        {
            AudioPathManager.Instance.GetVoiceOverPath("story 1"),
            AudioPathManager.Instance.GetVoiceOverPath("story 2"),
        };
	}
	
	void Update () 
    {
		
	}

    protected override void PlayStory()
    {
        // The clips are loaded here only to read their lengths for timing.
        AudioClip clip1 = Resources.Load<AudioClip>(storySoundPath[0]);
        AudioClip clip2 = Resources.Load<AudioClip>(storySoundPath[1]);
        float time1 = clip1.length;
        float time2 = clip2.length;
        AudioManager.Instance.PlaySoundEffect(storySoundPath[0]);
        AudioManager.Instance.PlaySoundEffect(storySoundPath[1], 1, time1);

        // The end delay is the sum of both lengths; for example, clips of 3 s and 4 s raise
        // onStoryEnd at 7 s.
        ScheduleManager.Schedule(() =>
        {
            if(onStoryEnd != null)
                onStoryEnd(transform);

        }, time1 + time2);
    }

    public override void Stop()
    {
        // base.Stop hides the segment and nulls onStoryEnd, so a timer still pending finds no
        // listener.
        base.Stop();
        for(int i = 0; i < storySoundPath.Length; i++)
        {
            AudioManager.Instance.StopSoundEffect(storySoundPath[i]);
        }
    }
}
