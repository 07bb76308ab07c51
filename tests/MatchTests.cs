/*
 * Tests of the Match level, from the rehearsal through stage decoration and the show to the
 * recorded video. Build binds Match to its Rehearse, Stage, MatchPlayer and VCR parts and to the
 * UI and dancers they use. The tests then step frames through Host, pick list items and call the
 * handlers. The six moves chosen in the rehearsal are kept in GameData.danceList, which the show
 * plays back. The VCR writes JPEG frames into GameData's video save dir, and saving moves them
 * with an AVI into a numbered slot, so the constructor empties those folders before each test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Plugin_Ext;
using TALDALIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Match level: the test builds the scene's objects that Match, Rehearse, Stage, MatchPlayer
/// and VCR bind (the inspector's fields, the toggles' and dance clips' events), then plays it.
/// </summary>
public class MatchTests : GameTest
{
    Match match;
    Rehearse rehearse;
    Stage stage;
    MatchPlayer player;
    VCR vcr;
    /// <summary>
    /// The show's three dancers, kept so tests can end their clips through DanceEvent.
    /// </summary>
    GameObject lead, red, dark;

    /// <summary>
    /// A UI node with a RectTransform; inactive ones serve as the item template and as boxes that
    /// start hidden.
    /// </summary>
    static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, Transform parent = null) where T : Component { return Ui(name, parent).AddComponent<T>(); }

    // A scroll list: a viewport the items fit in, an item template with its icon child, the items' parent.
    static void List(string icon, out Transform scroll, out Transform item, out Transform items)
    {
        scroll = Ui("Scroll").transform;
        ((RectTransform)scroll).sizeDelta = new Vector2(5000, 5000);
        // The item template starts inactive.
        GameObject t = Ui("Item", null, false);
        t.AddComponent<Toggle>();
        Ui<Image>(icon, t.transform);
        item = t.transform;
        items = Ui<GridLayoutGroup>("Items").transform;
    }

    // A dancer whose clips end with DanceEvent, handed on to the performance as the scene wires it.
    static GameObject Dancer(string name, Performance p, float x)
    {
        GameObject d = new GameObject(name);
        d.transform.position = new Vector3(x, 0, 0);
        d.AddComponent<Animator>();
        Transform slots = new GameObject("slots").transform;
        slots.SetParent(d.transform, false);
        new GameObject("body_1").transform.SetParent(slots, false);
        // Tests call OnDanceEnd on DanceEvent themselves to end a clip, which reaches the
        // performance through this listener.
        d.AddComponent<DanceEvent>().onEnd.AddListener(() => p.OnDanceEnd(d));
        return d;
    }

    GameObject Toggles(Transform parent, params string[] names)
    {
        // One Toggle child per name, for the category tabs; the parent is returned for sortParent.
        foreach (string n in names) Ui<Toggle>(n, parent);
        return parent.gameObject;
    }

    // A player's tap on a list item or a category toggle: it turns on.
    static void Pick(Transform item)
    {
        Toggle t = item.GetComponent<Toggle>();
        // Off first, because a Toggle fires onValueChanged only when isOn changes, so the tap
        // fires even on an item already on.
        t.isOn = false;
        t.isOn = true;
    }

    /// <summary>
    /// The latest clip the dancer's Animator was told to play.
    /// </summary>
    static string Played(GameObject g) { return g.GetComponent<Animator>().played.Last(); }

    static readonly Color Red = new Color(1, 0, 0), Green = new Color(0, 1, 0);

    static void AssertColor(Color expected, Color c)
    {
        // JPEG is lossy, so each RGB channel may differ by up to 0.1; alpha is not compared.
        Assert.True(System.Math.Abs(expected.r - c.r) < 0.1f && System.Math.Abs(expected.g - c.g) < 0.1f && System.Math.Abs(expected.b - c.b) < 0.1f, expected + " != " + c);
    }

    // About 1 s of recording: 4 frames.
    void Take()
    {
        vcr.Record();
        Host.Run(1f);
        vcr.Stop();
        // The recorder test likewise waits 0.4 s after Stop before counting files.
        Host.Run(0.4f);
    }

    public MatchTests()
    {
        // The working video dir and slots 0 and 1 are deleted, so frame counts and slot contents
        // start empty.
        foreach (string d in new[] { GameData.instance.getVideoSaveDir(), GameData.instance.getVideoSaveDir(0), GameData.instance.getVideoSaveDir(1) })
            if (Directory.Exists(d)) Directory.Delete(d, true);
    }

    [Fact]
    public void TheLevelEntersItsModuleWithMusicAndOpensTheRehearsalOnceLoaded()
    {
        GameData.instance.AddStar(3);
        Build();
        Host.Step();
        Assert.Equal("dailycare1.0_core_competition", ModuleManager.Instance.currentModule);
        Assert.True(Playing("1 - home, rehearsal,stage decoration"));
        // Three stars were saved, and entering the level sets the count to 0.
        Assert.Equal(0, GameData.instance.GetStar());
        Assert.NotNull(GameObject.Find("loading"));
        // The rehearsal sits 20 units down until loading ends, then moves into place.
        Assert.Equal(-20, rehearse.transform.localPosition.y);
        Host.Run(1.1f);
        Assert.Null(GameObject.Find("loading"));
        Assert.Equal(Vector3.zero, rehearse.transform.localPosition);
        Assert.Equal(Vector3.zero, match.rehearseUI.transform.localPosition);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheRehearsalFillsTheCardsWithFreeMovesAndPlaysTheRoutine()
    {
        Build();
        Host.Run(1.2f);
        Transform items = rehearse.itemsParent;
        // Four moves, the second locked; picking it adds no card.
        Assert.Equal(4, items.childCount);
        Assert.NotNull(items.GetChild(1).Find("[LOCK]"));
        Pick(items.GetChild(1));
        Assert.Equal(0, rehearse.cardList.transform.childCount);
        // Move m is item m - 1. Each pick plays its clip at once and fills the next of the six
        // slots, so danceList ends equal to moves.
        int[] moves = { 1, 3, 3, 1, 1, 3 };
        foreach (int m in moves)
        {
            Pick(items.GetChild(m - 1));
            Assert.Equal("meangirl_lead_dancing_00" + m + "_hairstyle1", Played(rehearse.leader));
        }
        Assert.Equal(moves, GameData.instance.danceList);
        Host.Run(1.1f);
        // With all six slots full, the Ok button has slid in from 200 to x -1.
        Assert.Equal(-1, rehearse.btnOk.GetComponent<RectTransform>().anchoredPosition.x);

        List<string> played = rehearse.leader.GetComponent<Animator>().played;
        int before = played.Count;
        rehearse.OnBtnPlay();
        Assert.False(rehearse.btnPlay.interactable);
        // Six clip ends play the routine in order and finish in the breath clip, after which Play
        // is enabled again.
        for (int i = 0; i < 6; i++) rehearse.leader.GetComponent<DanceEvent>().OnDanceEnd();
        Assert.Equal(moves.Select(m => "meangirl_lead_dancing_00" + m + "_hairstyle1").Append("meangirl_lead_breath_hairstyle1"), played.Skip(before));
        Assert.True(rehearse.btnPlay.interactable);

        // Tapping the third card clears its slot to 0, leaves five cards and sends Ok back out to
        // 200.
        rehearse.cardList.transform.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, GameData.instance.danceList[2]);
        Host.Run(1.1f);
        Assert.Equal(5, rehearse.cardList.transform.childCount);
        Assert.Equal(200, rehearse.btnOk.GetComponent<RectTransform>().anchoredPosition.x);

        rehearse.OnRehearseOk(rehearse.btnOk);
        Assert.False(rehearse.gameObject.activeSelf);
        Assert.False(match.rehearseUI.activeSelf);
        Host.Run(1f);
        // After Ok the rehearsal hides and the stage starts its tour from the right.
        Assert.True(stage.transform.localPosition.x > 0.5f);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void APreviewPlaysTheMoveJustPutInAndEndsInBreath()
    {
        Build();
        Host.Run(1.2f);
        Transform items = rehearse.itemsParent;
        // Trace: the picks give [1, 3, 0, 0, 0, 0]; removing the first card gives [0, 3, 0, ...];
        // picking move 3 fills the first empty slot, giving [3, 3, 0, 0, 0, 0].
        Pick(items.GetChild(0));
        Pick(items.GetChild(2));
        rehearse.cardList.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Pick(items.GetChild(2));
        Assert.Equal(new[] { 3, 3, 0, 0, 0, 0 }, GameData.instance.danceList);
        Assert.Equal("meangirl_lead_dancing_003_hairstyle1", Played(rehearse.leader));
        rehearse.leader.GetComponent<DanceEvent>().OnDanceEnd();
        Assert.Equal("meangirl_lead_breath_hairstyle1", Played(rehearse.leader));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheStageTourLeadsToBackSideAndLightDecorationThenTheShow()
    {
        Build();
        Host.Run(1.2f);
        rehearse.OnRehearseOk(rehearse.btnOk);
        // After 10.1 s the tour ends centred, and exactly one of the two girls, either one, has
        // played meangirl_dark_stage.
        Host.Run(10.1f);
        Assert.Equal(0f, stage.transform.localPosition.x, 3);
        bool redSpeaks = match.redGirl.played.Contains("meangirl_dark_stage");
        Assert.NotEqual(redSpeaks, match.darkGirl.played.Contains("meangirl_dark_stage"));
        // Only the girl who played it shows her line; the other's Text may be null, hence ?? "".
        Assert.Equal(redSpeaks ? "The stage is ours tonight!" : "", match.dialogRed.GetComponentInChildren<Text>().text ?? "");
        Assert.Equal(redSpeaks ? "" : "Decorate it if you dare.", match.dialogDark.GetComponentInChildren<Text>().text ?? "");
        Host.Run(3.6f);
        // 3.6 s later the category box has slid in to x -10.
        Assert.Equal(-10, stage.sortBox.GetComponent<RectTransform>().anchoredPosition.x);

        // A loose button passed to OnOk as the sender.
        Button ok = Ui<Button>("ItemOk");
        foreach (string cat in new[] { "back", "side", "light" })
        {
            Pick(stage.sortParent.Find(cat));
            Host.Step();
            Transform items = stage.itemsParent;
            // Each category lists three items, the second locked.
            Assert.Equal(3, items.childCount);
            Assert.NotNull(items.GetChild(1).Find("[LOCK]"));
            Pick(items.GetChild(1));
            if (cat == "side")
            {
                Pick(items.GetChild(0));
                // Picking the first side shows side_01 at once.
                Assert.Equal("side_01", stage.side.GetComponent<SpriteRenderer>().sprite.texture.name);
            }
            if (cat == "light")
            {
                Pick(items.GetChild(0));
                // The first light turns the front light on and tilts the right spotlight to 307
                // degrees.
                Assert.True(stage.lights.transform.Find("front").gameObject.activeSelf);
                Vector3 right = stage.lights.transform.Find("right/spotlight").eulerAngles;
                Assert.Equal(new[] { 0f, 0f, 307f }, new[] { right.x, right.y, right.z }.Select(a => (float)System.Math.Round(a)));
            }
            Pick(items.GetChild(2));
            stage.OnOk(ok);
            Host.Run(1.1f);
            // Confirming a category marks it with ImgOK, while the level Ok button stays out (x >
            // 100) until all three are done.
            Assert.NotNull(stage.sortParent.Find(cat + "/ImgOK"));
            Assert.True(stage.btnLevelOk.GetComponent<RectTransform>().anchoredPosition.x > 100);
        }
        Assert.Equal("back_03", stage.back.GetComponent<SpriteRenderer>().sprite.texture.name);
        Assert.Equal("side_03", stage.side.GetComponent<SpriteRenderer>().sprite.texture.name);
        Transform front = stage.lights.transform.Find("front");
        // The third light hides the front light, still gives it the light_03 sprite and colours
        // the right spotlight's particles.
        Assert.False(front.gameObject.activeSelf);
        Assert.Equal("light_03", front.GetComponent<SpriteRenderer>().sprite.texture.name);
        Assert.Equal(new Color(90 / 255f, 240 / 255f, 0, 100f / 255f), stage.lights.transform.Find("right/spotlight").GetComponentInChildren<ParticleSystem>().startColor);
        Host.Run(1f);
        // With all three confirmed, the level Ok button slides in to x -1.
        Assert.Equal(-1, stage.btnLevelOk.GetComponent<RectTransform>().anchoredPosition.x);

        stage.OnStageDecorateOk(stage.btnLevelOk);
        Assert.False(match.stageUI.activeSelf);
        Assert.True(player.gameObject.activeSelf);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheCountdownStartsTheShowAndTheThirdDancerToFinishEndsItInThePreview()
    {
        Build();
        Host.Run(1.2f);
        Pick(stage.sortParent.Find("light"));
        Host.Step();
        Pick(stage.itemsParent.GetChild(2));
        int[] moves = { 1, 2, 3, 4, 5, 6 };
        // Moves 1 to 6 go straight into danceList, without the rehearsal.
        moves.CopyTo(GameData.instance.danceList, 0);
        stage.OnStageDecorateOk(stage.btnLevelOk);
        // Each digit grows during its second; half a second in, it is scaled above 0.9.
        foreach (string n in new[] { "3", "2", "1", "0" })
        {
            Host.Run(0.5f);
            Assert.True(match.timerBox.transform.Find(n).localScale.x > 0.9f);
            Host.Run(0.5f);
        }
        Host.Run(0.1f);
        Assert.True(Playing("7 - performance"));
        // The show opens on the leader at x -3.
        Assert.Equal(-3, Camera.main.transform.position.x);
        Transform spot = stage.lights.transform.Find("left/spotlight");
        float z = spot.eulerAngles.z;
        HashSet<float> shots = new HashSet<float>();
        // Twenty samples a second apart: the camera cuts only between the dancers at -3, 0 and 3
        // and keeps z at -10.
        for (int i = 0; i < 20; i++)
        {
            Host.Run(1f);
            shots.Add((float)System.Math.Round(Camera.main.transform.position.x));
            Assert.Equal(-10, Camera.main.transform.position.z);
        }
        Assert.Subset(shots, new HashSet<float> { -3, 0, 3 });
        Assert.NotEqual(z, spot.eulerAngles.z);
        Assert.True(match.vcrProcessBox.transform.Find("Slider").GetComponent<Slider>().value > 0.8f);

        string dir = GameData.instance.getVideoSaveDir();
        // Before each dancer finishes, the recording has passed 50 frames and still grows over 0.5
        // s. Six clip ends then stop that dancer, with Animator speed 0.
        foreach (GameObject d in new[] { lead, dark, red })
        {
            int frames = Directory.GetFiles(dir, "*.jpg").Length;
            Assert.True(frames > 50);
            Host.Run(0.5f);
            Assert.True(Directory.GetFiles(dir, "*.jpg").Length > frames);
            for (int i = 0; i < 6; i++) d.GetComponent<DanceEvent>().OnDanceEnd();
            Assert.Equal(0, d.GetComponent<Animator>().speed);
        }
        // The leader and red each danced moves 1 to 6 in order, under their own clip names.
        Assert.Equal(moves.Select(m => "meangirl_lead_dancing_00" + m + "_hairstyle1"), lead.GetComponent<Animator>().played.Where(p => p.Contains("dancing")));
        Assert.Equal(moves.Select(m => "meangirl_dark_dancing_00" + m), red.GetComponent<Animator>().played.Where(p => p.Contains("dancing")));
        // Once all three have finished, the preview opens with a texture, the progress reads 1 and
        // the dot is hidden.
        Host.Run(1.1f);
        Assert.True(match.previewBox.activeSelf);
        Assert.NotNull(match.previewBox.GetComponentInChildren<RawImage>().texture);
        Assert.Equal(1, match.vcrProcessBox.transform.Find("Slider").GetComponent<Slider>().value);
        Assert.False(match.vcrProcessBox.transform.Find("Dot").gameObject.activeSelf);
        // Recording has stopped: no new frames over 9 s, and the spotlight no longer turns.
        int taken = Directory.GetFiles(dir, "*.jpg").Length;
        Host.Run(3f);
        z = spot.eulerAngles.z;
        Host.Run(6f);
        Assert.Equal(z, spot.eulerAngles.z);
        Assert.Equal(taken, Directory.GetFiles(dir, "*.jpg").Length);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheCheerBoxPlaysItsCheersAndTheParticleTabColoursTheTrails()
    {
        Build();
        Host.Run(1.2f);
        // Goes straight to the show's setup, skipping the stage.
        match.OnShowStageEnd();
        Host.Run(1.1f);
        Transform items = player.itemsParent;
        // Three cheers, the second locked; picking a new cheer stops the one playing.
        Assert.Equal(3, items.childCount);
        Assert.NotNull(items.GetChild(1).Find("[LOCK]"));
        Pick(items.GetChild(0));
        Assert.True(Playing("CHEERS1"));
        Pick(items.GetChild(2));
        Assert.True(Playing("CHEERS3") && !Playing("CHEERS1"));
        // On the particle tab the same item shows both trails in the chosen colour instead of a
        // cheer.
        Pick(player.sortParent.Find("particle"));
        Host.Run(3f);
        Pick(items.GetChild(0));
        Assert.False(Playing("CHEERS1"));
        Assert.True(player.tr1.gameObject.activeSelf && player.tr2.gameObject.activeSelf);
        Assert.Equal(new Color(1, 132f / 255f, 0), player.tr1.startColor);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheRecorderWritesAFrameEveryThirdOfASecondAndThePreviewShowsThemInOrder()
    {
        // A VCR on its own; the RawImage named Previewer is where its preview is checked.
        vcr = new GameObject("VCR").AddComponent<VCR>();
        vcr.vcrCamera = new GameObject("VcrCamera").AddComponent<Camera>();
        RawImage previewer = Ui<RawImage>("Previewer");
        Host.Step();
        vcr.Record();
        RenderTexture target = vcr.vcrCamera.targetTexture;
        // Recording renders the camera into a 256 by 378 texture.
        Assert.Equal(new[] { 256, 378 }, new[] { target.width, target.height });
        // Frame 0 is taken at once, before this fill, so it is black. Frame 1 at about 0.33 s is
        // red and frame 2 at about 0.67 s green, so 0.75 s of recording gives three frames.
        target.Fill(Red);
        Host.Run(0.35f);
        target.Fill(Green);
        Host.Run(0.4f);
        vcr.Stop();
        Host.Run(0.4f);
        string dir = GameData.instance.getVideoSaveDir();
        Color[] shots = { Color.black, Red, Green };
        Assert.Equal(3, Directory.GetFiles(dir, "*.jpg").Length);
        for (int i = 0; i < 3; i++)
        {
            Texture2D frame = new Texture2D(2, 2);
            frame.LoadImage(File.ReadAllBytes(dir + i + ".jpg"));
            Assert.Equal(new[] { 256, 378 }, new[] { frame.width, frame.height });
            // Each file's centre pixel, at 128 and 189, is checked.
            AssertColor(shots[i], frame.GetPixel(128, 189));
        }

        vcr.PreviewVideo();
        AssertColor(Color.black, ((Texture2D)previewer.texture).GetPixel(0, 0));
        // The preview starts on black, shows red by 0.75 s, then green and black again at 0.5 s
        // steps, wrapping to the first frame.
        Host.Run(0.75f);
        foreach (Color c in new[] { Red, Green, Color.black })
        {
            AssertColor(c, ((Texture2D)previewer.texture).GetPixel(0, 0));
            Host.Run(0.5f);
        }
        // Stopping freezes the texture shown.
        vcr.StopPreviewVideo();
        Texture shown = previewer.texture;
        Host.Run(1f);
        Assert.Same(shown, previewer.texture);
        Assert.Empty(Debug.errors);
    }

    // A Motion-JPEG AVI: RIFF header with the frame count and size, frames as JPEG chunks, an index.
    static void AssertVideo(string path, int frames)
    {
        byte[] b = File.ReadAllBytes(path);
        Assert.Equal("RIFFAVI ", Encoding.ASCII.GetString(b, 0, 4) + Encoding.ASCII.GetString(b, 8, 4));
        // The RIFF size at offset 4 counts everything after the 8-byte RIFF header.
        Assert.Equal(b.Length - 8, System.BitConverter.ToInt32(b, 4));
        // In the AVI main header, offset 48 holds the total frames and offsets 64 and 68 the width
        // and height.
        Assert.Equal(new[] { frames, 256, 378 }, new[] { 48, 64, 68 }.Select(o => System.BitConverter.ToInt32(b, o)));
        // The first movie chunk, 00dc, is at 224, with its size at 228 and its JPEG data from 232.
        Assert.Equal("00dc", Encoding.ASCII.GetString(b, 224, 4));
        Texture2D frame = new Texture2D(2, 2);
        Assert.True(frame.LoadImage(b.Skip(232).Take(System.BitConverter.ToInt32(b, 228)).ToArray()));
        Assert.Equal(new[] { 256, 378 }, new[] { frame.width, frame.height });
        // The idx1 chunk ends the file: an 8-byte header plus one 16-byte entry per frame.
        Assert.Equal("idx1", Encoding.ASCII.GetString(b, b.Length - 8 - 16 * frames, 4));
    }

    [Fact]
    public void SavingMakesTheVideoKeepsTheTakeAsVideo0AndShowsTheTips()
    {
        Build();
        Host.Step();
        Take();
        match.PreviewVideo();
        Host.Run(1.1f);
        match.OnBtnSaveVideo(match.btnSave);
        Assert.False(match.btnSave.interactable || match.btnDelete.interactable);
        Slider progress = match.processBox.transform.Find("Slider").GetComponent<Slider>();
        List<float> shown = new List<float>();
        // The progress is sampled once a frame, up to 10 samples, until the tips show; each of the
        // four frames adds a quarter.
        while (!match.videoSaveTips.gameObject.activeSelf && shown.Count < 10)
        {
            shown.Add(progress.value);
            Host.Step();
        }
        Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, shown);
        Assert.Equal("视频保存中，请等待...", match.videoSaveTips.bg.Find("Info").GetComponent<Text>().text);
        // Saving into slot 0 moves the index on to 1, removes the working folder and leaves four
        // frames and one AVI in slot 0.
        Assert.Equal(1, PlayerPrefs.GetInt("VideoIndex"));
        Assert.False(Directory.Exists(GameData.instance.getVideoSaveDir()));
        string kept = GameData.instance.getVideoSaveDir(0);
        Assert.Equal(4, Directory.GetFiles(kept, "*.jpg").Length);
        AssertVideo(Directory.GetFiles(kept, "*.avi").Single(), 4);
        // Without permission, no video is passed to the share plugin.
        Assert.Empty(PluginManager.Instance.sharePlugin.savedVideos);
        Host.Run(2f);
        Assert.False(match.processBox.activeSelf);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ASaveInSlot1ReplacesTheOldTakeTurnsTheIndexBackAndGoesToTheAlbumWhenAllowed()
    {
        Build();
        Host.Step();
        // The next save goes to slot 1, which holds an old file that the save must remove.
        PlayerPrefs.SetInt("VideoIndex", 1);
        string slot = GameData.instance.getVideoSaveDir(1);
        Directory.CreateDirectory(slot);
        File.WriteAllText(slot + "9.jpg", "old");
        PluginManager.Instance.permissionGranted = true;
        Take();
        match.OnBtnSaveVideo(match.btnSave);
        Host.Run(0.2f);
        // A save in slot 1 turns the index back to 0, and with permission the AVI path is passed
        // on tagged |Video.
        Assert.Equal(0, PlayerPrefs.GetInt("VideoIndex"));
        Assert.False(File.Exists(slot + "9.jpg"));
        Assert.Equal(new[] { Directory.GetFiles(slot, "*.avi").Single() + "|Video" }, PluginManager.Instance.sharePlugin.savedVideos);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void DeleteStopsThePreviewAndClosingThePreviewLeavesForTheMap()
    {
        Build();
        Host.Step();
        Take();
        match.PreviewVideo();
        Host.Run(1.1f);
        // Delete turns both buttons off and freezes the preview on its current frame, leaving the
        // box open.
        match.OnBtnDeleteVideo(match.btnDelete);
        Assert.False(match.btnSave.interactable || match.btnDelete.interactable);
        RawImage previewer = match.previewBox.GetComponentInChildren<RawImage>();
        Texture shown = previewer.texture;
        Host.Run(1f);
        Assert.Same(shown, previewer.texture);
        Assert.True(match.previewBox.activeSelf);
        match.OnBtnClosePreviewBox(match.btnDelete);
        // Closing the preview loads the Map between 0.9 and 1.1 s later.
        Host.Run(0.9f);
        Assert.NotEqual("Map", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheMapButtonLeavesForTheMap()
    {
        Build();
        Host.Run(1.2f);
        match.OnBtnMap();
        Host.Step();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        // The loaded Map needs an EventSystem before its frames run.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Host.Run(1.1f);
        Assert.Empty(Debug.errors);
    }

    void Build()
    {
        GameData.instance.hairStyle = "1";
        MakeMainCamera();
        // Dialog lines for the stage tour.
        new GameObject().AddComponent<DialogTextData>().LoadData();
        Ui("ShopCanvas", Ui("Canvas").transform);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        match = new GameObject("Match").AddComponent<Match>();
        // One load to wait for: the back sprite's DynamicAsset set below.
        match.resLoadNumber = 1;
        match.dialogRed = Ui("DialogRed");
        match.dialogDark = Ui("DialogDark");
        Ui<Text>("Text", match.dialogRed.transform);
        Ui<Text>("Text", match.dialogDark.transform);
        match.redGirl = new GameObject("Red").AddComponent<Animator>();
        match.darkGirl = new GameObject("Dark").AddComponent<Animator>();
        match.rehearseUI = Ui("RehearseUI");
        match.stageUI = Ui("StageUI");
        match.matchPlayerUI = Ui("PlayerUI");
        match.previewBox = Ui("PreviewBox", null, false);
        Ui<RawImage>("Previewer", match.previewBox.transform);
        match.btnSave = Ui<Button>("Save");
        match.btnDelete = Ui<Button>("Delete");
        match.processBox = Ui("ProcessBox", null, false);
        Ui<Slider>("Slider", match.processBox.transform);
        match.vcrProcessBox = Ui("VcrProcess");
        Ui<Slider>("Slider", match.vcrProcessBox.transform);
        Ui<Image>("Dot", match.vcrProcessBox.transform);
        match.timerBox = Ui("Timer");
        // The countdown digits start at scale 0.
        foreach (string n in new[] { "3", "2", "1", "0" }) Ui(n, match.timerBox.transform).transform.localScale = Vector3.zero;
        // The tips box starts hidden; the save test waits for it to show.
        match.videoSaveTips = Ui("Tips", null, false).AddComponent<VideoSaveTips>();
        match.videoSaveTips.bg = Ui("bg", match.videoSaveTips.transform).transform;
        Ui<Text>("Info", match.videoSaveTips.bg);
        match.vcr = vcr = new GameObject("VCR").AddComponent<VCR>();
        vcr.vcrCamera = new GameObject("VcrCamera").AddComponent<Camera>();

        match.rehearse = rehearse = new GameObject("Rehearse").AddComponent<Rehearse>();
        rehearse.match = match;
        // Both start 20 units down, and the end of loading moves them to 0.
        rehearse.transform.localPosition = match.rehearseUI.transform.localPosition = new Vector3(0, -20, 0);
        rehearse.actionBox = Ui("ActionBox");
        List("Background", out rehearse.scrollRect, out rehearse.scrollItem, out rehearse.itemsParent);
        rehearse.leader = Dancer("meangirl_lead", rehearse, 0);
        rehearse.cardPrefab = Ui("Card");
        rehearse.cardPrefab.AddComponent<Button>();
        rehearse.cardPrefab.AddComponent<Image>().sprite = Resources.Load<Sprite>("ui/motion/1");
        rehearse.cardList = Ui("Cards");
        // Six card slots, one per entry of danceList.
        rehearse.cards = Enumerable.Range(0, 6).Select(i => Ui("Slot" + i)).ToArray();
        rehearse.btnPlay = Ui<Button>("Play");
        rehearse.btnOk = Ui<Button>("Ok");
        // Ok starts out of view at x 200.
        rehearse.btnOk.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 0);

        match.stage = stage = new GameObject("Stage").AddComponent<Stage>();
        stage.match = match;
        // Camera range from -3 to 3, the dancers' positions in the show.
        CameraRange range = stage.gameObject.AddComponent<CameraRange>();
        (range.cameraMinX = new GameObject("Min").transform).position = new Vector3(-3, 0, 0);
        (range.cameraMaxX = new GameObject("Max").transform).position = new Vector3(3, 0, 0);
        (range.cavs = Ui("Canvas2")).transform.localScale = new Vector3(0.01f, 0.01f, 1);
        stage.sortBox = Ui("SortBox");
        stage.itemBox = Ui("ItemBox");
        List("Icon", out stage.scrollRect, out stage.scrollItem, out stage.itemsParent);
        stage.sortParent = Toggles(Ui("Sorts").transform, "back", "side", "light").transform;
        stage.back = new GameObject("back");
        stage.side = new GameObject("side");
        stage.lights = new GameObject("lights");
        GameObject front = new GameObject("front");
        front.transform.SetParent(stage.lights.transform);
        // Back, side and the front light each get a SpriteRenderer and a DynamicAsset for the
        // chosen sprites.
        foreach (GameObject g in new[] { stage.back, stage.side, front }) g.AddComponent<SpriteRenderer>();
        foreach (GameObject g in new[] { stage.back, stage.side, front }) g.AddComponent<DynamicAsset>();
        // The left and right lights each hold a spotlight with a particle system.
        foreach (string s in new[] { "left", "right" })
        {
            Transform spot = new GameObject("spotlight").transform;
            spot.SetParent(new GameObject(s).transform);
            spot.parent.SetParent(stage.lights.transform);
            new GameObject("ps").AddComponent<ParticleSystem>().transform.SetParent(spot);
        }
        stage.btnLevelOk = Ui<Button>("StageOk");
        stage.btnLevelOk.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 0);
        stage.back.GetComponent<DynamicAsset>().url = "game/Stage5/back_01.png";

        GameObject mp = new GameObject("MatchPlayer");
        // Inactive until the stage is confirmed.
        mp.SetActive(false);
        match.matchPlayer = player = mp.AddComponent<MatchPlayer>();
        player.match = match;
        player.particles = new[] { new GameObject("Stars") };
        player.sortBox = Ui("PSortBox");
        player.itemBox = Ui("PItemBox");
        List("Icon", out player.scrollRect, out player.scrollItem, out player.itemsParent);
        player.sortParent = Toggles(Ui("PSorts").transform, "particle", "guzhang").transform;
        // Category toggles call OnSortToggle when changed, as the scene wires them.
        foreach (Toggle t in player.sortParent.GetComponentsInChildren<Toggle>()) t.onValueChanged.AddListener(on => player.OnSortToggle(t.gameObject));
        player.leader = lead = Dancer("meangirl_lead", player, -3);
        player.darkGirl = dark = Dancer("meangirl_lead_dark", player, 0);
        player.redGirl = red = Dancer("meangirl_lead_red", player, 3);
        player.tr1 = new GameObject("tr1").AddComponent<TrailRenderer>();
        player.tr2 = new GameObject("tr2").AddComponent<TrailRenderer>();
        // Trails start hidden, and the particle tab shows them.
        player.tr1.gameObject.SetActive(false);
        player.tr2.gameObject.SetActive(false);
    }
}
