/*
 * Runs the story intro: Start calls ModuleManager.EnterModule, starts the story background music
 * and shows a two-second loading screen, and LoadEnd then plays story1. While this object is
 * enabled, each segment's onStoryEnd is routed to OnStoryEnd. That handler stops the finished
 * segment and plays the next one, choosing by the transform's name. After Story3 it loads the Map
 * scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Story : BaseLayer
{
    public Story1 story1;
    public Story2 story2;
    public Story3 story3;
    public Story4 story4;

	protected override void Start ()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_intro", false);
        AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("2 - story"), true, true);
        ShowLoading(2f);
    }
    /// <summary>
    /// Runs once loading ends, so the first segment starts only after the loading screen.
    /// </summary>
    protected override void LoadEnd()
    {
        story1.Play();
    }

    /// <summary>
    /// Uses +=, so these handlers are added alongside any listeners a segment already has; Stop on
    /// Story1 and Story2 later nulls their delegate.
    /// </summary>
    private void OnEnable()
    {
        story1.onStoryEnd += OnStoryEnd;
        story2.onStoryEnd += OnStoryEnd;
        story3.onStoryEnd += OnStoryEnd;
        story4.onStoryEnd += OnStoryEnd;
    }
    private void OnDisable()
    {
        story1.onStoryEnd -= OnStoryEnd;
        story2.onStoryEnd -= OnStoryEnd;
        story3.onStoryEnd -= OnStoryEnd;
        story4.onStoryEnd -= OnStoryEnd;
    }

	void Update () 
    {
        
    }

    /// <summary>
    /// Dispatches on the GameObject name, so a segment renamed in the scene matches no case and
    /// nothing happens; "Story4" is matched but neither stops nor starts anything.
    /// </summary>
    private void OnStoryEnd(Transform story)
    {
        switch(story.name)
        {
            case "Story1":
                story1.Stop();
                story2.Play();
                break;
            case "Story2":
                story2.Stop();
                story3.Play();
                break;
            case "Story3":
                story3.Stop();
                // Story3.Stop cancels every pending ScheduleManager callback before the scene
                // change.
                SceneManager.LoadScene("Map");
                break;
            case "Story4":
                break;
        }
    }
}
