/*
 * Second story segment: it plays one voice-over and raises onStoryEnd once that clip's length has
 * passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Story2 : StoryBase
{
	void Start ()
    {
        
        storySoundPath = new string[]
        {
            AudioPathManager.Instance.GetVoiceOverPath("story 3"),
        };
	}
	
	void Update ()
    {
		
	}

    protected override void PlayStory()
    {
        AudioClip clip1 = Resources.Load<AudioClip>(storySoundPath[0]);
        float time1 = clip1.length;
        AudioManager.Instance.PlaySoundEffect(storySoundPath[0]);

        // The delay equals the clip length, so a 5 s clip ends the segment after 5 s.
        ScheduleManager.Schedule(() =>
        {
            if (onStoryEnd != null)
                onStoryEnd(transform);

        }, time1);
    }

    public override void Stop()
    {
        // Same teardown as Story1: base.Stop, then stop the single voice-over.
        base.Stop();
        for (int i = 0; i < storySoundPath.Length; i++)
        {
            AudioManager.Instance.StopSoundEffect(storySoundPath[i]);
        }
    }
}
