using UnityEngine;
using UnityEngine.SceneManagement;

public class Story4 : StoryBase
{
	void Update ()
    {
		
	}

    protected override void PlayStory()
    {
        // Uses the clip's own length to time the end callback; no voice-over is named for this
        // story, so without a clip it ends at once.
        AudioClip clip1 = Resources.Load<AudioClip>(AudioPathManager.Instance.GetVoiceOverPath(""));
        float time1 = clip1 != null ? clip1.length : 0;
        AudioManager.Instance.PlaySoundEffect(clip1);

        ScheduleManager.Schedule(() =>
        {
            if (onStoryEnd != null)
                onStoryEnd(transform);

        }, time1);
    }
}
