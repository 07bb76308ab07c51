/*
 * Tests of the Trainning level that build its scene from plain game objects, advance frames with
 * Host.Step and Host.Run, and drive the level through its public handlers (OnLevelSelect,
 * OnCloseHowToPlay, OnReplayYes, OnReplayNo, OnBtnMap). Every test calls MakeScene first, directly
 * or through PlayToAHundred, and it fills the fields the helpers read. LiveBalls, Spawned and
 * Dance read ball, clone and animation state. TapBall and HitInARow stand in for the player's
 * taps. The static Messenger table is emptied in the constructor and in Dispose, so each test's
 * level sees only its own handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Bones2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The Trainning level: the opening, playing with the balls, and finishing at a score of 100.</summary>
public class TrainningTests : GameTest, IDisposable
{
    /// <summary>
    /// Set by MakeScene; lead is the Animator on the armature object, not on leadGirl, and Dance
    /// reads its played list.
    /// </summary>
    Trainning game;
    Animator lead, darkGirl;
    Text scoreLabel;

    public TrainningTests()
    {
        // the Messenger is static and BaseLayer never removes its handlers: drop earlier tests' levels
        ClearMessenger();
        // Each test starts with the star flag and multitouch off, so later asserts that find them
        // on reflect this level's run.
        GameData.instance.DisableStar();
        Input.multiTouchEnabled = false;
    }

    public void Dispose()
    {
        // Emptied again afterwards, so this test's level handlers can't receive the next test's
        // messages.
        ClearMessenger();
    }

    [Fact]
    public void OpeningStartsTheLevelThenTheDarkGirlSpeaksTheLeadWalksInAndTheLevelsShow()
    {
        // bought before: the billing service reports the pack that holds the Trainning level
        new GameObject().AddComponent<PayMonoBehaviour>();
        // The purchase is reported before the scene exists, so the level finds it already bought
        // when it starts.
        AndroidJavaObject.ReportPurchase("IAPID_FOODS");
        MakeScene();
        // ModuleUI is built after MakeScene because its game field must point at the level just
        // made.
        new GameObject("CanvasLock");
        ModuleUI module = new GameObject("ModuleUI").AddComponent<ModuleUI>();
        module.sceneName = "Trainning";
        module.game = game;
        module.btnMap = new GameObject("btnMap");
        Host.Step();

        // After one frame, multitouch is on, the module is set, the training music plays and the
        // loading overlay is up, but the dark girl has not spoken yet.
        Assert.True(Input.multiTouchEnabled);
        Assert.Equal("dailycare1.0_core_training", ModuleManager.Instance.currentModule);
        Assert.True(Playing("6 - training"));
        Assert.NotNull(GameObject.Find("loading"));
        Assert.False(module.btnMap.activeSelf);
        Assert.Empty(darkGirl.played);

        // By 1.1 s the single awaited image (resLoadNumber = 1) has loaded, the overlay is gone,
        // and the dark girl speaks, but level select is still at scale zero.
        Host.Run(1.1f);
        Assert.Null(GameObject.Find("loading"));
        Assert.Equal(new[] { "meangirl_dark_training" }, darkGirl.played);
        Assert.Equal("Practice the moves until you get them right.", game.dialogDark.GetComponentInChildren<Text>().text);
        Assert.True(Playing("training 1"));
        Assert.Equal(Vector3.zero, game.levelSelect.transform.localScale);

        // By 5.6 s in total the dark girl object is destroyed, so the Unity == null check passes,
        // and level select has grown to full scale.
        Host.Run(4.5f);
        Assert.True(darkGirl == null);
        Assert.Equal(-0.5f, game.leadGirl.transform.localPosition.x, 3);
        Assert.Equal(Vector3.one, game.levelSelect.transform.localScale);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void BallsSpawnInTheAreaAHitScoresFiveThroughAStarAndAMissTakesOneAndPausesSpawning()
    {
        MakeScene();
        Host.Step();
        game.OnLevelSelect(1);
        // On level 1 the how-to-play box appears after a delay; closing it starts the dance at
        // stage 1_1.
        Host.Run(0.6f);
        Assert.True(game.howToPlay.activeSelf);
        game.OnCloseHowToPlay();
        Assert.Equal("meangirl_lead_dancestage1_1", Dance());

        Host.Run(2.1f);
        List<Ball> first = LiveBalls();
        Assert.NotEmpty(first);
        Vector3 lt = game.transform.Find("Game/lefttop").position, rb = game.transform.Find("Game/rightbottom").position;
        // Corners are (-3,4) and (3,-4), so every clone must have x in [-3,3] and y in [-4,4].
        foreach (Transform spawned in Spawned())
        {
            Assert.InRange(spawned.position.x, lt.x, rb.x);
            Assert.InRange(spawned.position.y, rb.y, lt.y);
        }
        // Balls left untapped count as misses: the score stays 0, the dance goes to 1_3 and the
        // miss sounds play.
        Host.Run(2f);
        Assert.Equal("0/100", scoreLabel.text);
        Assert.Equal("meangirl_lead_dancestage1_3", Dance());
        Assert.True(Playing("miss") && Playing("Woops"));
        // Two seconds later no ball is live, and a single clone lingers while spawning stays
        // paused.
        Host.Run(2f);
        Assert.Empty(LiveBalls());
        Assert.Single(Spawned());

        // Ending the miss animation resumes play: the dance goes back to 1_1 and balls spawn again
        // within 3 s.
        game.OnAnimationEnd(lead.gameObject);
        Assert.Equal("meangirl_lead_dancestage1_1", Dance());
        RunUntil(() => LiveBalls().Count > 0, 3f);
        List<Ball> hit = LiveBalls();
        // A hit shows a star and the score waits for it: for example, both balls of a pair give
        // "10/100" only after 1.1 s.
        hit.ForEach(TapBall);
        Assert.Equal("meangirl_lead_dancestage1_2", Dance());
        Assert.NotNull(GameObject.Find("star(Clone)"));
        Assert.Equal("0/100", scoreLabel.text);
        Host.Run(1.1f);
        Assert.Equal(5 * hit.Count + "/100", scoreLabel.text);
        Assert.Null(GameObject.Find("star(Clone)"));
        Host.Run(2f);
        Assert.All(hit, b => Assert.True(b == null));
        Assert.All(first, b => Assert.True(b == null));
        Assert.Empty(darkGirl.played);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void LevelThreeSpawnsEverySecondAndEveryFiveHitsInARowMoveTheDanceOn()
    {
        MakeScene();
        Host.Step();
        game.OnLevelSelect(3);
        game.OnCloseHowToPlay();
        List<float> spawns = new List<float>();
        List<string> stages = HitInARow(15, spawns);
        // Balls are tapped in the frame they appear, so each entry marks a new spawn, and the gaps
        // must be about one second.
        for (int i = 1; i < spawns.Count; i++) Assert.InRange(spawns[i] - spawns[i - 1], 0.9f, 1.1f);
        // Stages cycle 1, 2, 3, 1 on each fifth hit in a row: hits 1 to 4 are at 1_2, the 5th
        // reaches 2_2, the 10th 3_2 and the 15th 1_2.
        Assert.Equal(new[] { "1_2", "1_2", "1_2", "1_2", "2_2", "2_2", "2_2", "2_2", "2_2", "3_2", "3_2", "3_2", "3_2", "3_2", "1_2" }, stages);
    }

    [Fact]
    public void AtAHundredTheGameStopsWithTheReplayBoxAndAStarAndNoOpensTheFitnessLevelUp()
    {
        // The tagged PopCanvas is where the popup must land, as the assert on its parent checks.
        GameObject popCanvas = new GameObject("PopCanvas");
        popCanvas.tag = "PopCanvas";
        PlayToAHundred();

        // At 100 no clones are left, the lead breathes, the replay box is full size, the star flag
        // is set and the slider is full.
        Assert.Empty(Spawned());
        Assert.Equal("meangirl_lead_breath", Dance());
        Assert.Equal(Vector3.one, game.rePlay.transform.localScale);
        Assert.True(GameData.instance.ShouleAddStar());
        Assert.Equal(1f, game.scoreSlider.GetComponent<Slider>().value);

        // Answering no brings up the RoleJfController popup after 2 s, sets FitnessExe to a value
        // from 10 to 49, and leaves StyleExe unset.
        game.OnReplayNo();
        Host.Run(2f);
        RoleJfController popup = Object.FindObjectOfType<RoleJfController>();
        Assert.Equal(popCanvas.transform, popup.transform.parent);
        Assert.InRange(PlayerPrefs.GetInt("FitnessExe"), 10, 49);
        Assert.False(PlayerPrefs.HasKey("StyleExe"));

        // Closing the popup must load Map within 2 s; the Map scene then gets its own EventSystem,
        // and one frame must run without logging an error.
        Click(popup, "Container/BtnClose");
        RunUntil(() => SceneManager.GetActiveScene().name == "Map", 2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Host.Step();
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ReplayYesRestartsTheRoundFromZero()
    {
        PlayToAHundred();
        game.OnReplayYes();
        Assert.Equal("0/100", scoreLabel.text);
        Assert.Equal(0f, game.scoreSlider.GetComponent<Slider>().value);
        Assert.Equal("meangirl_lead_dancestage1_1", Dance());

        // the streak starts again too: the dance moves on at the 5th hit of the new round
        Assert.Equal(new[] { "1_2", "1_2", "1_2", "1_2", "2_2" }, HitInARow(5, new List<float>()));
        // After 1.1 s the five stars land: 5 × 5 = "25/100".
        Host.Run(1.1f);
        Assert.Equal("25/100", scoreLabel.text);
    }

    [Fact]
    public void TheMapButtonTurnsMultitouchOffAndLoadsTheMap()
    {
        MakeScene();
        Host.Step();
        // A single frame after the button is enough for multitouch to be off and Map to be the
        // active scene.
        game.OnBtnMap();
        Host.Step();
        Assert.False(Input.multiTouchEnabled);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    /// <summary>Hits balls as they show until that many are hit; returns the dance stage after each hit,
    /// and adds the times at which balls were live to spawns.</summary>
    List<string> HitInARow(int count, List<float> spawns)
    {
        List<string> stages = new List<string>();
        // Thirty seconds of game time bound the loop; if balls stop coming, fewer than count
        // stages return and the caller's Equal fails.
        for (float end = Time.time + 30f; stages.Count < count && Time.time < end;)
        {
            Host.Step();
            List<Ball> live = LiveBalls();
            // The time is recorded once per frame that has live balls, before any is tapped.
            if (live.Count > 0) spawns.Add(Time.time);
            foreach (Ball b in live)
                if (stages.Count < count)
                {
                    TapBall(b);
                    // The prefix is stripped, leaving for example "2_2".
                    stages.Add(Dance().Substring("meangirl_lead_dancestage".Length));
                }
        }
        return stages;
    }

    /// <summary>Level 3, every ball hit as it shows, until the score reaches 100; then what is in flight lands.</summary>
    void PlayToAHundred()
    {
        MakeScene();
        Host.Step();
        game.OnLevelSelect(3);
        game.OnCloseHowToPlay();
        // The bound is absolute Time.time, not time since this call; the later Host.Run(3f) lets
        // stars still in flight land before the check.
        while (scoreLabel.text != "100/100" && Time.time < 60f)
        {
            Host.Step();
            LiveBalls().ForEach(TapBall);
        }
        Host.Run(3f);
        Assert.Equal("100/100", scoreLabel.text);
    }

    /// <summary>The Trainning scene's objects that the level looks up or binds, with the fields its
    /// inspector sets; what the earlier Home scene left (the dialog texts); and one image of the level's
    /// art that the loading overlay waits for.</summary>
    void MakeScene()
    {
        // A main camera is needed because TapBall maps world positions to the screen through
        // Camera.main.
        MakeMainCamera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject().AddComponent<DialogTextData>().LoadData();
        GameObject bg = new GameObject("bg");
        bg.AddComponent<SpriteRenderer>();
        // The bg DynamicAsset is the one resource, matching resLoadNumber = 1 below.
        bg.AddComponent<DynamicAsset>().url = "game/blank.png";

        game = new GameObject("Trainning").AddComponent<Trainning>();
        game.resLoadNumber = 1;
        Transform area = new GameObject("Game").transform;
        area.SetParent(game.transform);
        new GameObject("lefttop").transform.SetParent(area);
        area.Find("lefttop").position = new Vector3(-3, 4, 0);
        new GameObject("rightbottom").transform.SetParent(area);
        area.Find("rightbottom").position = new Vector3(3, -4, 0);

        game.topItems = new GameObject("topItems").AddComponent<RectTransform>();
        game.dialogDark = Dialog("dialogDark", Vector3.one);
        game.levelSelect = Dialog("levelSelect", Vector3.zero);
        game.howToPlay = Dialog("howToPlay", Vector3.zero);
        game.rePlay = Dialog("rePlay", Vector3.zero);
        game.darkGirl = darkGirl = new GameObject("darkGirl").AddComponent<Animator>();
        game.leadGirl = new GameObject("leadGirl").AddComponent<Animator>();
        game.armture = new GameObject("armature").AddComponent<Armature>();
        lead = game.armture.gameObject.AddComponent<Animator>();
        game.scoreStar = new GameObject("scoreStar");
        game.scoreStar.transform.position = new Vector3(2, 5, 0);
        game.scoreSlider = new GameObject("scoreSlider");
        game.scoreSlider.AddComponent<Slider>();
        game.scoreLabel = new GameObject("scoreLabel");
        scoreLabel = game.scoreLabel.AddComponent<Text>();

        // prefab1 is a single ball and prefab2 is a pair at x = -1 and x = 1 joined by a line;
        // both templates are inactive, so FindObjectsOfType in LiveBalls never returns them.
        game.prefab1 = MakeBall("prefab1", null).gameObject;
        game.prefab2 = new GameObject("prefab2");
        MakeBall("left", game.prefab2.transform).localPosition = new Vector3(-1, 0, 0);
        MakeBall("right", game.prefab2.transform).localPosition = new Vector3(1, 0, 0);
        new GameObject("line").transform.SetParent(game.prefab2.transform);
        game.prefab1.SetActive(false);
        game.prefab2.SetActive(false);
    }

    static GameObject Dialog(string name, Vector3 scale)
    {
        GameObject dialog = new GameObject(name);
        // Scale stands for visibility, one shown and zero hidden; the Text child is what
        // GetComponentInChildren finds.
        dialog.transform.localScale = scale;
        new GameObject("Text").AddComponent<Text>().transform.SetParent(dialog.transform);
        return dialog;
    }

    /// <summary>A ball of the ball prefabs: tappable (collider and SpriteTouch), with its "ball", "circle" and "Dec" children.</summary>
    static Transform MakeBall(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(BoxCollider2D), typeof(SpriteTouch), typeof(Ball));
        go.transform.SetParent(parent);
        new GameObject("ball").transform.SetParent(go.transform);
        new GameObject("circle").transform.SetParent(go.transform);
        new GameObject("Dec").AddComponent<Particle2DSystem>().transform.SetParent(go.transform);
        return go.transform;
    }

    /// <summary>A player's tap on a ball; the prefab binds its SpriteTouch's onClick to Ball.OnSingleClick with the ball.</summary>
    void TapBall(Ball b)
    {
        // onClick is bound here as the prefab would bind it, then the tap lands on the ball's
        // screen point.
        b.GetComponent<SpriteTouch>().onClick.AddListener(() => b.OnSingleClick(b.gameObject));
        Tap(Camera.main.WorldToScreenPoint(b.transform.position));
    }

    static List<Ball> LiveBalls()
    {
        List<Ball> live = new List<Ball>();
        foreach (Ball b in Object.FindObjectsOfType<Ball>())
            if (b.GetComponent<SpriteTouch>().enabled && b.transform.Find("ball").gameObject.activeSelf) live.Add(b);
        return live;
    }

    List<Transform> Spawned()
    {
        List<Transform> spawned = new List<Transform>();
        // Only direct children of the level named like a prefab clone count, so the unparented
        // templates are never included.
        foreach (Transform t in game.transform)
            if (t.name.EndsWith("(Clone)") && t.name.StartsWith("prefab")) spawned.Add(t);
        return spawned;
    }

    string Dance()
    {
        // This is the lead's most recent animation; it throws if the lead has played nothing yet.
        return lead.played[lead.played.Count - 1];
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // It returns as soon as done holds or the game time runs out; callers assert the outcome
        // themselves.
        for (float end = Time.time + seconds; !done() && Time.time < end;) Host.Step();
    }

    /// <summary>
    /// The Messenger's private static eventTable is reached by reflection and cleared as an
    /// IDictionary.
    /// </summary>
    static void ClearMessenger()
    {
        ((IDictionary)typeof(Messenger).GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }
}
