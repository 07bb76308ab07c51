/*
 * Tests of the Map screen that drive the game frame by frame through Host. Each test builds the
 * scene's objects with BuildMap, or with OpenMap where the loading overlay must be over. It then
 * calls Map's handlers or feeds mouse input, and checks the camera's x, PlayerPrefs, GameData, the
 * sounds on the audio manager and the popups found by type. GameData, GameManager, MainRole and
 * PlayerPrefs are shared by every test, so the constructor and Dispose reset those singletons and
 * empty the active scene. Most tests end by asserting that Debug.errors stayed empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The Map screen and its popups. Each test builds the Map scene's objects that Map binds, as the
/// scene would set them, and loads the popups' prefabs through the game's own CreateAlert.
/// </summary>
public class MapTests : GameTest, IDisposable
{
    /// <summary>
    /// Main camera; its x position is how the tests see the map pan, from -2.16 at one edge to 2.16
    /// at the other.
    /// </summary>
    Camera cam;
    /// <summary>
    /// The scene's EventSystem; tests read its enabled flag to tell when Map has locked input
    /// during a tour, a star flight or a scene change.
    /// </summary>
    EventSystem events;
    Map map;
    /// <summary>
    /// Objects Map binds, kept so tests can check the lead's touch, whether the door is active, the
    /// map window that blocks panning and the dialog bubble.
    /// </summary>
    GameObject lead, door, mapWindow, dialog;
    /// <summary>
    /// Camera Map renders the role with; the first test expects exactly one render and no target
    /// texture left on it.
    /// </summary>
    Camera roleCam;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one: dragging on, stars
    /// reset and not pending, no role. The star and role-info tests then set these up themselves.
    /// </summary>
    public MapTests()
    {
        GameManager.Instance.canDrag = true;
        GameData.instance.ResetStar();
        GameData.instance.DisableStar();
        MainRole.Instance.role = null;
    }

    // The scene closes as Unity would close it: OnDisable takes the Messenger listeners away.
    public void Dispose()
    {
        // DestroyImmediate rather than Destroy, because Destroy waits for the end of a frame that
        // may never be stepped before the next test builds its own objects.
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) Object.DestroyImmediate(go);
        // MainRole lives outside the scene, so its role survives the destroy and is cleared here
        // as well.
        MainRole.Instance.role = null;
    }

    /// <summary>
    /// Parents with worldPositionStays false, so the child keeps its local position under the
    /// parent instead of its world one.
    /// </summary>
    static GameObject Node(string name, Transform parent, params Type[] comps)
    {
        GameObject go = new GameObject(name, comps);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Shorthand for a child carrying one component, returned directly so it can be bound to Map's
    /// fields.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>The objects of the Map scene that the code looks up or binds.</summary>
    void BuildMap()
    {
        cam = MakeMainCamera();
        events = new GameObject("EventSystem").AddComponent<EventSystem>();
        // Popups made by CreateAlert end up under this tagged object; the store test finds its
        // popup at Canvas/PopCanvas.
        Node("PopCanvas", new GameObject("Canvas").transform, typeof(RectTransform)).tag = "PopCanvas";
        GameObject go = new GameObject("Map");
        CameraRange range = go.AddComponent<CameraRange>();
        // The canvas is 768 by 1136 at scale 0.01, so 7.68 world units wide. With the edges at -6
        // and 6, the camera's centre is held between -2.16 and 2.16, the limits the tests assert
        // (6 - 7.68 / 2 = 2.16).
        range.cavs = Node("MapCanvas", go.transform, typeof(RectTransform));
        range.cavs.GetComponent<RectTransform>().sizeDelta = new Vector2(768, 1136);
        range.cavs.transform.localScale = Vector3.one * 0.01f;
        range.cameraMaxX = Node("right", go.transform).transform;
        range.cameraMaxX.position = new Vector3(6, 0, 0);
        range.cameraMinX = Node("left", go.transform).transform;
        range.cameraMinX.position = new Vector3(-6, 0, 0);
        // the map's background: one load that the loading overlay waits for
        Add<DynamicAsset>("bg", go.transform).url = "game/map.png";

        map = go.AddComponent<Map>();
        // One resource to wait for, matching the single bg load above.
        map.resLoadNumber = 1;
        lead = Node("meangirl_lead", go.transform, typeof(Animator), typeof(SpriteTouch), typeof(BoxCollider2D));
        lead.transform.position = new Vector3(0, -2, 0);
        // The lead starts untouchable; tests expect its SpriteTouch enabled again only once a tour
        // or star flight has ended.
        InteractionUtile.instance.DisableTouchAndCollider(lead);
        door = Node("matchDoor", go.transform, typeof(SpriteTouch), typeof(BoxCollider2D));
        door.transform.position = new Vector3(1.5f, 0, 0);
        // The match door starts hidden and appears once the third star is counted.
        door.SetActive(false);
        mapWindow = Node("mapWindow", go.transform);
        // Kept inactive; the swipe test activates it to show that an open map window stops
        // panning.
        mapWindow.SetActive(false);
        dialog = Node("dialog", go.transform);
        Add<Text>("Text", dialog.transform);
        roleCam = Add<Camera>("RoleCamera", go.transform);
        map.map = mapWindow.transform;
        map.lead = lead.transform;
        map.matchDoor = door.transform;
        map.dialog = dialog;
        map.scoreStar = Node("scoreStar", go.transform);
        map.scoreStar.transform.position = new Vector3(-3, 5, 0);
        map.scoreSlider = Node("scoreSlider", go.transform, typeof(Slider));
        map.scoreLabel = Node("scoreLabel", go.transform, typeof(Text));
        map.roleCamera = roleCam;
        map.rolePos = lead.transform;
        map.roleName = Add<Text>("roleName", go.transform);
        map.roleImg = Add<Image>("roleImg", go.transform);
        map.tempImg = Add<Image>("tempImg", go.transform);
        map.btnRank = Add<Button>("btnRank", go.transform);
        map.btnVideo = Add<Button>("btnVideo", go.transform);
        map.uiCanvas = Node("ui", go.transform, typeof(CanvasGroup));
    }

    /// <summary>Builds the map and runs it past its loading overlay (LoadEnd after about 1 s).</summary>
    void OpenMap()
    {
        BuildMap();
        Host.Run(1.2f);
    }

    static AudioSource PlayingSource(string clip)
    {
        // Returns the first playing AudioSource on the [AudioManager] object whose clip has the
        // given name, or null. Tests use it to check that a sound plays and to read its loop or
        // volume.
        foreach (AudioSource s in GameObject.Find("[AudioManager]").GetComponents<AudioSource>())
            if (s.isPlaying && s.clip != null && s.clip.name == clip) return s;
        return null;
    }

    static void Swipe(float fromX, float toX)
    {
        // Three frames: press at fromX, move to toX with the button held, release. Map thus sees a
        // down, a drag and an up, all at a height of 500 pixels.
        Host.mousePosition = new Vector3(fromX, 500, 0);
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.mousePosition = new Vector3(toX, 500, 0);
        Host.Step();
        Host.SetMouseButton(0, false);
        Host.Step();
    }

    /// <summary>Steps until the scene loads, then gives it the EventSystem that every scene holds.</summary>
    static void NextScene(string scene)
    {
        // Gives the load up to 30 frames; the assert then fails the test if the scene is still not
        // active.
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().name != scene; i++) Host.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Host.Run(0.1f);
    }

    [Fact]
    public void MapOpensWithTheSnapshotStarsAndNameAndToursTheMapWhenComingFromHome()
    {
        // Name and one star for Map to show; stars stay disabled from the constructor, so no star
        // flies in.
        PlayerPrefs.SetString("RoleName", "Mia");
        GameData.instance.AddStar(1);
        new GameObject("DialogTextData").AddComponent<DialogTextData>().LoadData();
        // Coming from Home is what makes Map tour the map once loading ends.
        UIManager.instance.preScene = "Home";
        BuildMap();
        // One frame lets Map's start-up run while the overlay is still up.
        Host.Step();

        Assert.Equal("dailycare1.0_map", ModuleManager.Instance.currentModule);
        Assert.True(PlayingSource("3 - select").loop);
        Assert.Equal(1, roleCam.renderCount);
        Assert.Null(roleCam.targetTexture);
        Assert.NotNull(map.roleImg.sprite);
        Assert.False(map.tempImg.sprite.texture.dirty);
        // One star of three gives the label 1/3 and the slider 0.333, compared to three decimals.
        Assert.Equal("1/3", map.scoreLabel.GetComponent<Text>().text);
        Assert.Equal(1 / 3f, map.scoreSlider.GetComponent<Slider>().value, 3);
        Assert.Equal("Mia", map.roleName.text);
        Assert.Contains("meangirl_lead_breath_hairstyle1", lead.GetComponent<Animator>().played);

        // Past the 1 s overlay the tour begins: the dialog shows, the entry sound plays and input
        // is off.
        Host.Run(1.2f);
        Assert.True(dialog.activeSelf);
        Assert.NotNull(PlayingSource("enter map"));
        Assert.StartsWith("Welcome to the city", dialog.GetComponentInChildren<Text>().text);
        Assert.False(events.enabled);
        Assert.False(lead.GetComponent<SpriteTouch>().enabled);
        // Both start at 0, where the camera begins. The loop samples up to 400 steps of 0.05 s, 20
        // s in all, until Map turns input back on, keeping the smallest and largest x seen.
        float lo = 0, hi = 0;
        for (int i = 0; i < 400 && !events.enabled; i++)
        {
            Host.Step(0.05f);
            lo = Math.Min(lo, cam.transform.position.x);
            hi = Math.Max(hi, cam.transform.position.x);
        }
        Assert.True(events.enabled);
        // The tour reached both edges of the range and came back to the centre before unlocking.
        Assert.Equal(-2.16f, lo, 2);
        Assert.Equal(2.16f, hi, 2);
        Assert.Equal(0f, cam.transform.position.x, 3);
        Assert.True(lead.GetComponent<SpriteTouch>().enabled);
        Assert.Equal("Pop", map.transform.Find("finger(Clone)/finger").GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Empty(Debug.errors);
    }

    [Theory]
    [InlineData("MakeUp")]
    [InlineData("DressUp")]
    [InlineData("Graffiti")]
    [InlineData("Trainning")]
    [InlineData("Home")]
    public void LevelButtonsLockBlinkAndLoadTheirScene(string scene)
    {
        OpenMap();
        // One makeup and one dressup entry are stored, so each case can show that only its own
        // level clears its data. MakeUp empties the makeup list and keeps dressup, and DressUp
        // does the reverse.
        GameData.instance.ResetMakeup();
        GameData.instance.ResetDressup();
        GameData.instance.SetMakeup("lip", 2);
        GameData.instance.SetDressup("body", 3);
        Image frame = Add<Image>("frame", map.transform);
        // A transparent frame behind the button; an alpha between 0.1 and 0.9 after 0.05 s shows
        // that it blinks.
        frame.color = new Color(1, 1, 1, 0);
        Button btn = Add<Button>("btn", frame.transform);
        switch (scene)
        {
            case "MakeUp": map.OnMakeUp(btn); break;
            case "DressUp": map.OnDressUp(btn); break;
            case "Graffiti": map.OnGraffiti(btn); break;
            case "Trainning": map.OnTrainning(btn); break;
            default: map.OnHome(btn); break;
        }
        Host.Run(0.05f);
        // Home is checked only for its disabled button and for being loaded within 0.05 s.
        if (scene == "Home")
        {
            Assert.False(btn.interactable);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            return;
        }
        Assert.False(events.enabled);
        Assert.InRange(frame.color.a, 0.1f, 0.9f);
        Assert.Equal(scene == "MakeUp" ? 0 : 1, GameData.instance.GetMakeupData().Count);
        Assert.Equal(scene == "DressUp" ? 0 : 1, GameData.instance.GetDressupData().Count);
        // At 0.25 s the scene has not changed yet, and by 0.35 s it has, which pins the load delay
        // between those times.
        Host.Run(0.2f);
        Assert.NotEqual(scene, SceneManager.GetActiveScene().name);
        Host.Run(0.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AStarEarnedInALevelFliesToTheCounterAndTheThirdOpensTheMatchDoor()
    {
        // Two stars plus EnableStar: one more star is pending and flies in when the map opens.
        GameData.instance.AddStar(2);
        GameData.instance.EnableStar();
        OpenMap();
        Assert.NotNull(GameObject.Find("star(Clone)"));
        // The count is already 3 and the pending flag cleared at opening, while the label still
        // reads 2/3 until the star lands.
        Assert.Equal(3, GameData.instance.GetStar());
        Assert.False(GameData.instance.ShouleAddStar());
        Assert.Equal("2/3", map.scoreLabel.GetComponent<Text>().text);
        Assert.False(door.activeSelf);
        Assert.False(lead.GetComponent<SpriteTouch>().enabled);

        // After 2.3 s the star has landed, the counter is full, the camera has panned to the right
        // edge and the door and finger are shown.
        Host.Run(2.3f);
        Assert.Null(GameObject.Find("star(Clone)"));
        Assert.Equal("3/3", map.scoreLabel.GetComponent<Text>().text);
        Assert.Equal(1f, map.scoreSlider.GetComponent<Slider>().value);
        Assert.Equal(2.16f, cam.transform.position.x, 2);
        Assert.True(door.activeSelf);
        Assert.True(GameObject.Find("finger(Clone)").activeSelf);
        Assert.True(lead.GetComponent<SpriteTouch>().enabled);

        // the scene binds the door's tap to OnMatch
        door.GetComponent<SpriteTouch>().onClick.AddListener(() => map.OnMatch(door));
        // A tap at the door's screen position reaches OnMatch through SpriteTouch.
        Tap(cam.WorldToScreenPoint(door.transform.position));
        Host.Step();
        Assert.True(door.GetComponentInChildren<Particle2DSystem>().isPlaying);
        Assert.True(PlayingSource("shiny").volume > 0);
        Assert.False(events.enabled);
        // 0.9 s after the tap the Match scene is loading.
        Host.Run(0.9f);
        NextScene("Match");
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void NoStarIsAddedOnceTheMatchIsOpenAndTheFlagIsCleared()
    {
        // Three stars already, with one pending: nothing is added, no star is spawned and the door
        // is open at once.
        GameData.instance.AddStar(3);
        GameData.instance.EnableStar();
        OpenMap();
        Assert.Null(GameObject.Find("star(Clone)"));
        Assert.Equal(3, GameData.instance.GetStar());
        Assert.False(GameData.instance.ShouleAddStar());
        Assert.True(door.activeSelf);
        Assert.True(lead.GetComponent<SpriteTouch>().enabled);
    }

    [Fact]
    public void ASwipeOfMoreThan20PixelsPansTheCameraUnlessTheMapWindowIsOpenOrDragIsOff()
    {
        OpenMap();
        // A 100 pixel swipe to the left pans to the right edge.
        Swipe(400, 300);
        Host.Run(1.2f);
        Assert.Equal(2.16f, cam.transform.position.x, 2);
        // 15 pixels is under the 20 pixel threshold, so the camera stays.
        Swipe(300, 315);
        Host.Run(1.2f);
        Assert.Equal(2.16f, cam.transform.position.x, 2);
        // Swiping back to the right returns the camera to the centre.
        Swipe(300, 400);
        Host.Run(1.2f);
        Assert.Equal(0f, cam.transform.position.x, 2);

        // Neither of the next two swipes may move the camera; the single assert after them covers
        // both cases.
        mapWindow.SetActive(true);
        Swipe(400, 300);
        Host.Run(1.2f);
        mapWindow.SetActive(false);
        GameManager.Instance.canDrag = false;
        Swipe(400, 300);
        Host.Run(1.2f);
        Assert.Equal(0f, cam.transform.position.x, 2);
    }

    [Fact]
    public void RoleInfoShowsTheRoleAndRenamesAndChangesTheCountry()
    {
        // Level 2 with 45 points; the style bar shows the points over 100, 0.45.
        PlayerPrefs.SetInt("StyleLv", 2);
        PlayerPrefs.SetInt("StyleExe", 45);
        MainRole.Instance.role = new Role(1, "", 5, 1200);
        OpenMap();
        map.OnRoleInfo(map.btnRank);
        Host.Run(1f);
        RoleInfoController info = Object.FindObjectOfType<RoleInfoController>();
        Assert.True(info.enabled);
        // Dragging is off while the popup is open.
        Assert.False(GameManager.Instance.canDrag);
        Assert.Equal("雪莉", info.nameTxt.text);
        Assert.Equal("1200", info.fansTxt.text);
        Assert.Equal("101", info.rankTxt.text);
        Assert.Equal("gq3", info.countryImg.sprite.name);
        Assert.Equal("等级.2", info.styleTxt.text);
        Assert.Equal(0.45f, info.styleBar.progress, 3);
        Assert.Equal("等级.1", info.FloorTxt.text);
        Assert.Same(map.roleImg.sprite, info.roleImg.sprite);

        Click(info, "Container/BtnName");
        Host.Run(1f);
        NameController rename = Object.FindObjectOfType<NameController>();
        Assert.Equal("请输入名字...", rename.txt.transform.parent.Find("Placeholder").GetComponent<Text>().text);
        rename.GetComponentInChildren<InputField>().text = "Lily";
        Click(rename, "Container/BtnYes");
        // The new name is saved and shown on the map and in the info popup on the click itself,
        // before the rename popup closes.
        Assert.Equal("Lily", PlayerPrefs.GetString("RoleName"));
        Assert.Equal("Lily", map.roleName.text);
        Assert.Equal("Lily", info.nameTxt.text);
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<NameController>());

        Click(info, "Container/BtnCountry");
        Host.Run(1f);
        CountryController country = Object.FindObjectOfType<CountryController>();
        Assert.False(GameManager.Instance.canDrag);
        Click(country, "Container/Country_2");
        // Picking a country saves it and updates the info popup's flag at once.
        Assert.Equal(2, PlayerPrefs.GetInt("RoleCountry"));
        Assert.Equal("gq4", info.countryImg.sprite.name);
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<CountryController>());

        // Turned off by hand, so the assert after closing shows that closing the info popup turns
        // dragging back on.
        GameManager.Instance.canDrag = false;
        Click(info, "Container/BtnClose");
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<RoleInfoController>());
        Assert.True(GameManager.Instance.canDrag);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AnEmptyNameIsSavedAndShownWithoutHarm()
    {
        PlayerPrefs.SetString("RoleName", "Mia");
        OpenMap();
        NameController rename = NameController.CreateAlert();
        rename.Show();
        Host.Run(1f);
        rename.GetComponentInChildren<InputField>().text = "";
        Click(rename, "Container/BtnYes");
        Host.Run(1f);
        // The default x tells an empty stored name apart from a missing key.
        Assert.Equal("", PlayerPrefs.GetString("RoleName", "x"));
        Assert.Equal("", map.roleName.text);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ALevelCompleteRaisesTheLevelOfItsSkillAndReturnsToTheMap()
    {
        // Only a camera, the EventSystem, the popup canvas and a Trainning level are built; no Map
        // is needed here.
        MakeMainCamera();
        events = new GameObject("EventSystem").AddComponent<EventSystem>();
        Node("PopCanvas", new GameObject("Canvas").transform, typeof(RectTransform)).tag = "PopCanvas";
        Trainning level = new GameObject("Trainning").AddComponent<Trainning>();
        Button ok = Node("BtnLevelOk", level.transform, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        level.btnLevelOk = ok;
        ok.onClick.AddListener(() => level.OnLevelOK(ok));
        Host.Step();

        ok.OnPointerClick(new PointerEventData(events));
        Host.Run(0.6f);
        Assert.False(events.enabled);
        Assert.True(level.GetComponentInChildren<Particle2DSystem>().isPlaying);
        // Completing the level raises OpenLv to 2 within 0.6 s.
        Assert.Equal(2, PlayerPrefs.GetInt("OpenLv"));
        Host.Run(2f);
        RoleJfController jf = Object.FindObjectOfType<RoleJfController>();
        // After the celebration the RoleJf popup is up and input is back on.
        Assert.True(events.enabled);
        Host.Run(2f);
        int exe = PlayerPrefs.GetInt("FitnessExe");
        // The points gained vary between 10 and 49, so the test checks that range and that the bar
        // shows the points over 100.
        Assert.InRange(exe, 10, 49);
        Assert.Equal(1, PlayerPrefs.GetInt("FitnessLv"));
        Assert.Equal(exe / 100f, jf.fitnessBar.progress, 0.02);
        // Only the fitness skill is raised; the style key is never written.
        Assert.False(PlayerPrefs.HasKey("StyleExe"));

        Click(jf, "Container/BtnClose");
        // 1.5 s after closing, the scene is still changing; NextScene then waits for Map.
        Host.Run(1.5f);
        Assert.NotEqual("Map", SceneManager.GetActiveScene().name);
        NextScene("Map");
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void LevelUpCarriesTheRestOnlyOnTheChosenSkillAndCallsBackOnClose()
    {
        Node("PopCanvas", new GameObject("Canvas").transform, typeof(RectTransform)).tag = "PopCanvas";
        // Beauty raises the Floor skill, here at level 2 with 95 points.
        PlayerPrefs.SetInt("FloorLv", 2);
        PlayerPrefs.SetInt("FloorExe", 95);
        PlayerPrefs.SetInt("StyleExe", 95);
        bool closed = false;
        RoleJfController jf = RoleJfController.CreateAlert();
        jf.Show(LevelupType.eBeauty, done => closed = done);
        Assert.Equal("等级.2", jf.FloorTxt.text);
        Assert.Equal(0.95f, jf.floorBar.progress, 3);

        // Adding 10 to 49 points to 95 passes 100, so the level becomes 3 and 5 to 44 points
        // remain (95 + 10 - 100 = 5, 95 + 49 - 100 = 44). The style points stay at 95.
        Host.Run(3f);
        int rest = PlayerPrefs.GetInt("FloorExe");
        Assert.Equal(3, PlayerPrefs.GetInt("FloorLv"));
        Assert.InRange(rest, 5, 44);
        Assert.Equal(95, PlayerPrefs.GetInt("StyleExe"));
        Assert.Equal("等级.3", jf.FloorTxt.text);
        Assert.Equal(rest / 100f, jf.floorBar.progress, 0.02);
        Assert.True(jf.FloorTxt.GetComponent<ParticleSystem>().isPlaying);

        Click(jf, "Container/BtnClose");
        Host.Run(0.7f);
        Assert.True(closed);
        // Unity's bool conversion is false for a destroyed object, so this checks that closing
        // destroyed the popup.
        Assert.False(jf);
    }

    [Fact]
    public void RankingShowsTheRoleRankAndClosesLikeItsSiblings()
    {
        OpenMap();
        map.OnRank(map.btnRank);
        // The button is off while the ranking is open and back on after closing.
        Assert.False(map.btnRank.interactable);
        Host.Run(1f);
        RankingController ranking = Object.FindObjectOfType<RankingController>();
        Assert.Equal("101", ranking.rankTxt.text);
        Assert.Equal("NewStar", ranking.rankNameTxt.text);
        Assert.True(ranking.enabled);
        Assert.False(GameManager.Instance.canDrag);

        Click(ranking, "Container/BtnClose");
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<RankingController>());
        Assert.True(GameManager.Instance.canDrag);
        Assert.True(map.btnRank.interactable);
        Assert.Empty(Debug.errors);
    }

    /// <summary>A saved take: frames 0..n-1, frame i (i+1) pixels wide so the test can tell them apart.</summary>
    static string WriteTake(int index, int frames)
    {
        string dir = GameData.instance.getVideoSaveDir(index);
        // Old frames are removed first, so the take holds just these; files are named by index
        // right after dir.
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        for (int i = 0; i < frames; i++)
            File.WriteAllBytes(dir + i + ".jpg", new Texture2D(i + 1, 2).EncodeToJPG());
        return dir;
    }

    [Fact]
    public void MyVideosPlayTheFramesInOrderAndADeletedTakeStaysGone()
    {
        // Two 12-frame takes in slots 0 and 1; slot 0's thumbnail is its first frame, 1 pixel
        // wide.
        string take0 = WriteTake(0, 12);
        WriteTake(1, 12);
        OpenMap();
        map.OnVideo(map.btnVideo);
        Host.Run(1f);
        VideoShowSAnimation videos = Object.FindObjectOfType<VideoShowSAnimation>();
        Assert.True(videos.playBtn1.gameObject.activeSelf);
        Assert.True(videos.deleteBtn1.gameObject.activeSelf);
        Assert.False(videos.img1.transform.Find("txt").gameObject.activeSelf);
        Assert.Equal(1, videos.img1.sprite.texture.width);

        Click(videos, "Container/Play1");
        // While take 1 plays, the other play button is hidden.
        Assert.False(videos.playBtn2.gameObject.activeSelf);
        List<int> shown = new List<int>();
        // 120 frames; each new width is recorded once, so the list gives the frame order: 1 to 12,
        // then back to the first frame as the thumbnail.
        for (int i = 0; i < 120; i++)
        {
            Host.Step();
            int w = videos.img1.sprite.texture.width;
            if (shown.Count == 0 || shown[shown.Count - 1] != w) shown.Add(w);
        }
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 1 }, shown);
        Assert.True(videos.playBtn1.gameObject.activeSelf);

        // Deleting empties slot 0's folder, hides its play button and shows its txt label.
        Click(videos, "Container/Delete1");
        Assert.Empty(Directory.GetFiles(take0));
        Assert.False(videos.playBtn1.gameObject.activeSelf);
        Assert.True(videos.img1.transform.Find("txt").gameObject.activeSelf);
        Click(videos, "Container/Play2");
        Host.Run(2f);
        Assert.True(videos.playBtn2.gameObject.activeSelf);
        Assert.False(videos.playBtn1.gameObject.activeSelf);
        // After take 2 has played, img1 again shows oldsr.
        Assert.Same(videos.oldsr, videos.img1.sprite);

        // a take of at most 10 frames is not listed, and the end of a play does not offer it either
        WriteTake(0, 10);
        Click(videos, "Container/BtnClose");
        Host.Run(1f);
        map.OnVideo(map.btnVideo);
        Host.Run(1f);
        videos = Object.FindObjectOfType<VideoShowSAnimation>();
        Assert.True(videos.img1.transform.Find("txt").gameObject.activeSelf);
        Click(videos, "Container/Play2");
        Host.Run(2f);
        Assert.True(videos.playBtn2.gameObject.activeSelf);
        Assert.False(videos.playBtn1.gameObject.activeSelf);

        // closing calls Show's callback back
        Click(videos, "Container/BtnClose");
        Host.Run(1f);
        bool closed = false;
        VideoShowController popup = VideoShowController.CreateAlert();
        popup.Show(done => closed = done);
        Host.Run(1f);
        Click(popup, "Container/BtnClose");
        Host.Run(1f);
        Assert.True(closed);
        Assert.Empty(Debug.errors);
        // Removes both takes so other tests start with no saved videos.
        Directory.Delete(take0, true);
        Directory.Delete(GameData.instance.getVideoSaveDir(1), true);
    }

    [Fact]
    public void TheStoreButtonOpensTheMainStore()
    {
        OpenMap();
        // btnRank only serves as the sender here.
        map.OnStore(map.btnRank);
        Host.Step();
        Transform store = GameObject.Find("Canvas/PopCanvas").transform.Find("MainStore(Clone)");
        Assert.NotNull(store.GetComponent<MainStoreUI>());
        Assert.Empty(Debug.errors);
    }
}
