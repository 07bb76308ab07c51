using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The story intro: three stories in turn, each skippable, then the Map.</summary>
public class StoryTests : GameTest
{
    /// <summary>
    /// Set by OpenStory and read by the helpers and asserts.
    /// </summary>
    Story story;
    Story1 story1;
    Story2 story2;
    Story3 story3;
    Camera cam;

    public StoryTests()
    {
        // Sound is on so that the voice clips actually play and Playing can see them.
        GameData.instance.soundOn = true;
    }

    [Fact]
    public void StoryIntroPlaysTheThreeStoriesThenLoadsTheMap()
    {
        OpenStory();
        // One step starts the intro module, plays "2 - story" and shows the loading overlay.
        Host.Step();
        Assert.Equal("dailycare1.0_core_story_intro", ModuleManager.Instance.currentModule);
        Assert.True(Playing("2 - story"));
        Assert.NotNull(GameObject.Find("loading"));

        // The loading overlay hides after 2 s and ends 1 s later: story 1 speaks its two lines.
        Host.Run(3.1f);
        Assert.Null(GameObject.Find("loading"));
        Assert.Equal(Vector3.zero, story1.transform.position);
        Assert.True(Playing("story 1"));
        // "story 1" and "story 2" are Story1's two lines; 4.5 s in, the second has begun.
        Host.Run(4.5f);
        Assert.False(Playing("story 1"));
        Assert.True(Playing("story 2"));

        Host.Run(2.5f);
        Assert.False(story1.gameObject.activeSelf);
        // Make places story i at x = 20·i, so a story at the origin is the one being shown.
        Assert.Equal(Vector3.zero, story2.transform.position);
        Assert.True(Playing("story 3"));

        Host.Run(5f);
        Assert.False(story2.gameObject.activeSelf);
        Assert.True(story3.dialog1.activeSelf);
        Assert.True(Playing("story 4"));

        // After the camera pans up the newspaper flies; the camera follows it down.
        Host.Run(4.5f);
        Assert.True(story3.animatorNewspapper.gameObject.activeSelf);
        Assert.Contains("newAnimation", story3.animatorNewspapper.played);
        Assert.Contains("meangirl_lead_stop", story3.animatorLead.played);
        Assert.True(Playing("ads fly"));
        Host.Run(4f);
        // The camera ends at y = -6, the height of the paper on the ground set in OpenStory.
        Assert.Equal(-6f, cam.transform.position.y, 3);

        FlyNewspaperAndTapIt();
        Assert.False(story3.newsPapperInGround.activeSelf);
        Host.Run(1.2f);
        Assert.True(story3.newsPapper.activeSelf);
        Assert.True(Playing("ads show up"));
        Host.Run(2.1f);
        Assert.True(story3.dialog3.activeSelf);
        Assert.True(Playing("story 5"));

        Host.Run(4.5f);
        Assert.False(story3.newsPapper.activeSelf);
        Assert.True(story3.dialog2.activeSelf);
        Assert.Contains("meangirl_lead_takelook", story3.animatorLead.played);
        Assert.True(Playing("story conversation"));
        Assert.Equal("Story", SceneManager.GetActiveScene().name);

        Host.Run(5.1f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void SkipGoesOnToTheNextStoryAtOnce()
    {
        OpenStory();
        Host.Run(3.1f);
        Assert.True(Playing("story 1"));

        // Skipping Story1 cuts both of its lines and starts Story2's "story 3" at once.
        Skip(story1);
        Assert.False(story1.gameObject.activeSelf);
        Assert.False(Playing("story 1"));
        Assert.False(Playing("story 2"));
        Assert.True(Playing("story 3"));

        Skip(story2);
        Assert.False(Playing("story 3"));
        Assert.True(Playing("story 4"));

        // the fourth story, which names no voice-over, still ends
        bool ended = false;
        // Story4 has no voice-over but must still raise onStoryEnd after one step.
        story.story4.onStoryEnd += t => ended = true;
        story.story4.Play();
        Host.Step();
        Assert.True(ended);

        Skip(story3);
        Host.Step();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void SkippingDuringTheNewspaperStopsItsLaterSteps()
    {
        OpenStory();
        Host.Run(3.1f);
        Skip(story1);
        Skip(story2);
        // 8.5 s brings Story3 to the point where the newspaper has flown.
        Host.Run(8.5f);
        FlyNewspaperAndTapIt();
        Host.Run(1.5f);
        Assert.True(story3.newsPapper.activeSelf);

        Skip(story3);
        Host.Step();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        // The Map scene's own objects.
        MakeMainCamera();
        GameObject map = new GameObject("Map");

        // The newspaper's later steps (its narration, then the girls' talk) must not run in the Map.
        for (int i = 0; i < 12; i++)
        {
            Host.Run(1f);
            Assert.False(Playing("story 5"));
            Assert.False(Playing("story conversation"));
        }
        Assert.True(map != null);
        Assert.Empty(Debug.errors);
    }

    // The newspaper animation's end event, then the player's tap on the paper on the ground.
    void FlyNewspaperAndTapIt()
    {
        story3.OnFlyingADEnd();
        Assert.True(story3.newsPapperInGround.activeSelf);
        // The paper's world position is turned into a screen point so the tap hits its collider
        // through the main camera.
        Tap(cam.WorldToScreenPoint(story3.newsPapperInGround.transform.position));
    }

    void Skip(StoryBase s)
    {
        Button btn = s.ui.GetComponentInChildren<Button>();
        Click(btn);
        // A used skip button is left non-interactable.
        Assert.False(btn.interactable);
    }

    // The objects of the Story scene that the code looks up or binds: the scene deserializes the
    // fields before the objects wake, so the root is activated last.
    void OpenStory()
    {
        SceneManager.LoadScene("Story");
        Host.Step();
        cam = MakeMainCamera();
        GameObject root = new GameObject("Story");
        root.SetActive(false);
        story = root.AddComponent<Story>();
        story.story1 = story1 = Make<Story1>("Story1", 1);
        story.story2 = story2 = Make<Story2>("Story2", 2);
        story.story3 = story3 = Make<Story3>("Story3", 3);
        story.story4 = Make<Story4>("Story4", 4);

        story3.dialog1 = Hidden("dialog1");
        story3.dialog2 = Hidden("dialog2");
        story3.dialog3 = Hidden("dialog3");
        story3.newsPapper = Hidden("newspaper");
        story3.animatorNewspapper = Hidden("newspaperFly").AddComponent<Animator>();
        story3.newsPapperInAni = new GameObject("paper");
        story3.newsPapperInAni.transform.SetParent(story3.animatorNewspapper.transform);
        story3.animatorLead = new GameObject("lead").AddComponent<Animator>();
        story3.animatorRed = new GameObject("red").AddComponent<Animator>();
        story3.animatorDark = new GameObject("dark").AddComponent<Animator>();
        GameObject ground = Hidden("newspaperGround");
        ground.transform.position = new Vector3(0, -6f, 0);
        ground.AddComponent<SpriteRenderer>();
        // The collider and SpriteTouch start disabled, as the tap handler is wired below.
        ground.AddComponent<BoxCollider2D>().enabled = false;
        SpriteTouch touch = ground.AddComponent<SpriteTouch>();
        touch.enabled = false;
        // A tap on the ground paper calls Story3.OnClickSingle with that object.
        touch.onClick.AddListener(() => story3.OnClickSingle(ground));
        story3.newsPapperInGround = ground;
        root.SetActive(true);
    }

    static T Make<T>(string name, int i) where T : StoryBase
    {
        GameObject go = new GameObject(name);
        // Each story sits 20 units apart on x, with its UI 3 units higher.
        go.transform.position = new Vector3(20 * i, 0, 0);
        T s = go.AddComponent<T>();
        s.ui = new GameObject(name + "UI", typeof(RectTransform));
        s.ui.transform.position = new Vector3(20 * i, 3, 0);
        GameObject skip = new GameObject("BtnSkip", typeof(RectTransform));
        skip.transform.SetParent(s.ui.transform);
        Button btn = skip.AddComponent<Button>();
        // The skip button passes itself to OnSkip.
        btn.onClick.AddListener(() => s.OnSkip(btn));
        return s;
    }

    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

}
