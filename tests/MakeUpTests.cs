/*
 * Drives the MakeUp level end to end in a hosted runtime. BuildScene creates the canvas, the sort
 * and item boxes, the rivals, the lead armature and the tools, and wires them into fields of
 * MakeUp and MakeupPlayer. Each test then advances time with Host.Step or Host.Run and taps
 * through Click, OpenCategory, Pick and Ok. GameData.instance is shared across tests, so the
 * constructor resets it, and xUnit creates a new test instance for every test. Most tests end with
 * Clean, which fails if any error was logged during the run.
 */
using System;
using System.Linq;
using Bones2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The MakeUp level, played through the pointer and UI taps on the objects of its scene that
/// MakeUp, MakeupPlayer and MakeupShow look up or bind, built here as the scene holds them.
/// </summary>
public class MakeUpTests : GameTest
{
    /// <summary>
    /// These are the eight category names, in the order BuildScene creates the sort toggles. Tools
    /// are built only for the first six, so pupil and hair apply without a pen.
    /// </summary>
    static readonly string[] sorts = { "brow", "eyeline", "eyeshadow", "eyelash", "blusher", "mouth", "pupil", "hair" };
    /// <summary>
    /// Each entry lines up by index with sorts, and OpenCategory pairs them through Array.IndexOf.
    /// For example, lines[3] is the line expected when eyelash is tapped.
    /// </summary>
    static readonly string[] lines = { "New eyebrow shape", "Cool eyeliners", "Which eye shadow should I pick", "This one looks good",
        "Some blush will light up your face", "Is this a new lipstick", "I like this one", "Change my makeup style" };

    /// <summary>
    /// These references into the built scene are set by BuildScene, so helpers such as Items, Slot
    /// and Painter need BuildScene (or OpenLevel) to have run first.
    /// </summary>
    Camera cam;
    MakeUp level;
    MakeupPlayer player;
    Animator lead;
    GameObject darkGirl, redGirl, eventSystem;
    Transform topItems, sortBox, sortParent, itemBox, itemsParent, tool;
    Button btnSortOk, btnLevelOk;

    /// <summary>
    /// GameData.instance outlives each test instance, so saved makeup and the star flag are cleared
    /// here. Setting hairstyle "1" matches the animation names ending in hairstyle1 that the tests
    /// expect.
    /// </summary>
    public MakeUpTests()
    {
        GameData.instance.ResetMakeup();
        GameData.instance.DisableStar();
        GameData.instance.hairStyle = "1";
    }

    [Fact]
    public void TheLevelOpensWithTheLoadingThenOneRivalSpeaksAndTheBoxesAndTheLeadComeIn()
    {
        // BuildScene is used without OpenLevel so the loading phase and the intro can be checked
        // step by step.
        BuildScene();
        Animator red = redGirl.GetComponent<Animator>();
        Host.Step();
        Assert.Equal("dailycare1.0_core_makeup", ModuleManager.Instance.currentModule);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip.name == "4 - makeup" && s.loop && s.isPlaying);
        Assert.NotNull(Object.FindObjectOfType<Loading>());

        // By 1.1 s the loading object is gone and exactly one rival has played the talking clip.
        // The other rival's object has been destroyed, which Unity's overloaded == reports as
        // null.
        Host.Run(1.1f);
        Assert.Null(Object.FindObjectOfType<Loading>());
        // Either rival is accepted as the speaker. Whichever animator played the clip decides
        // which object must hold the dialog text and whether key "makeup 1" or "makeup 2" is shown
        // and playing.
        bool redSpeaks = red.played.Contains("meangirl_dark_makeup");
        GameObject speaker = redSpeaks ? redGirl : darkGirl;
        string line = redSpeaks ? "makeup 1" : "makeup 2";
        Assert.Contains("meangirl_dark_makeup", speaker.GetComponent<Animator>().played);
        Assert.True(redSpeaks ? darkGirl == null : redGirl == null);
        Assert.Equal(DialogTextData.Instance.GetText(line), speaker.GetComponentInChildren<Text>().text);
        Assert.True(Playing(line));
        // Waiting 2.3 s and then 0.3 s puts the sort box's activation between those two marks.
        Host.Run(2.3f);
        Assert.False(sortBox.gameObject.activeSelf);

        Host.Run(0.3f);
        Assert.True(sortBox.gameObject.activeSelf);
        // After another 1.1 s (4.8 s in all) the speaker is destroyed. The sort box has slid from
        // x -1000 to -10, the top bar from y 200 to 0, and the lead stands at x 1.06.
        Host.Run(1.1f);
        Assert.True(speaker == null);
        Assert.Equal(-10f, ((RectTransform)sortBox).anchoredPosition.x, 3);
        Assert.Equal(0f, ((RectTransform)topItems).anchoredPosition.y, 3);
        Assert.Equal(1.06f, lead.transform.localPosition.x, 3);
        Clean();
    }

    [Fact]
    public void AFreeItemPreparesItsMakeupBringsItsToolAndIsSavedEveryThirdPickScoresUpToTheStar()
    {
        // Index 0 of the mouth list is the RESET item, and the other items are named by their
        // position.
        OpenLevel();
        Assert.True(OpenCategory("mouth"));
        Assert.Equal(new[] { "0", "1", "2" }, Items().Select(t => t.name));
        Assert.Equal(new[] { "RESET", "mouth_01", "mouth_02" }, Items().Select(t => t.Find("Icon").GetComponent<Image>().sprite.name));

        // Picking item 2 saves 2 under "mouth" and loads the upper and lower lip textures into
        // their two painters. It also switches the lipstick tool's url from the mouth_01 path that
        // BuildScene set to mouth_02.
        Pick(2);
        Assert.Equal(2, GameData.instance.GetMakeupData()["mouth"]);
        Assert.Equal("mouth_u_02", Painter("mouth_up").sourceTexture.name);
        Assert.Equal("mouth_d_02", Painter("mouth_down").sourceTexture.name);
        Transform lipstick = tool.Find("mouth");
        Assert.Equal("game/Stage1/tools/mouth_02.png", lipstick.GetComponent<DynamicAsset>().url);
        // After 0.6 s the tool has moved from its parked local x of 7.68 to 2 and become
        // draggable.
        Host.Run(0.6f);
        Assert.Equal(2f, lipstick.localPosition.x, 3);
        Assert.True(lipstick.GetComponent<SpriteDrag>().enabled);

        // Feedback follows every third pick: two picks play none, and the third plays one of the
        // two feedback clips.
        Pick(2);
        Assert.DoesNotContain(lead.played, s => s.StartsWith("meangirl_lead_feedback"));
        Pick(2);
        Assert.Contains(lead.played, s => s == "meangirl_lead_feedback1_hairstyle1" || s == "meangirl_lead_feedback2_hairstyle1");
        Host.Run(1.1f);
        // Each scoring pick adds 10 points, so three picks show 10/100.
        Assert.Equal("10/100", Score());

        // Picks 4 to 29 bring the total to 29 picks, which is nine scoring ones, or 90/100. The
        // star is not earned yet.
        for (int i = 4; i < 30; i++)
        {
            Pick(2);
        }
        Host.Run(1.1f);
        Assert.Equal("90/100", Score());
        Assert.False(GameData.instance.ShouleAddStar());
        // The thirtieth pick is the tenth scoring one, which gives 100/100, fills the slider to 1
        // and sets the star flag.
        Pick(2);
        Host.Run(1.1f);
        Assert.Equal("100/100", Score());
        Assert.Equal(1f, level.scoreSlider.GetComponent<Slider>().value);
        Assert.True(GameData.instance.ShouleAddStar());
        Clean();
    }

    [Fact]
    public void ALockedItemShowsItsLockAndIsNotApplied()
    {
        OpenLevel();
        OpenCategory("brow");
        // In the brow list, item 1 carries a [LOCK] child and item 2 does not.
        Transform locked = Items()[1];
        Assert.NotNull(locked.Find("[LOCK]"));
        Assert.Null(Items()[2].Find("[LOCK]"));

        // A tap on the locked item only marks its click handler as clicked. Nothing is saved, the
        // brow painter stays empty and the pen stays undraggable.
        Click(locked.GetComponent<Toggle>());
        Host.Step();
        Assert.False(GameData.instance.GetMakeupData().ContainsKey("brow"));
        Assert.Null(Painter("brow").sourceTexture);
        Assert.False(tool.Find("brow").GetComponent<SpriteDrag>().enabled);
        Assert.True(locked.GetComponent<ScrollRectItemClickHandle>().clicked);
    }

    [Fact]
    public void ScribblingTheBrowAppliesItToTheFaceOnceHalfIsCovered()
    {
        OpenLevel();
        OpenCategory("brow");
        // The test picks, then waits for the pen to slide in before drawing over the brow painter.
        Pick(2);
        Host.Run(0.6f);
        RenderTexturePainter painter = Painter("brow");
        SpriteRenderer brow = Slot("brow");
        GameObject pen = tool.Find("brow").gameObject;
        Sprite applied = null;
        // On every frame of the scribble, the pen must be the one being handled, with its light
        // off. The first frame that gives the brow slot a sprite must show paint progress between
        // 0.5 and 1.
        Scribble(pen, painter.transform.position, () =>
        {
            Assert.Same(pen, player.handlePen);
            Assert.False(pen.transform.Find("light").gameObject.activeSelf);
            if (applied == null && brow.sprite != null)
            {
                applied = brow.sprite;
                Assert.InRange(painter.GetComponent<PaintCompleteChecker>().Progress, 0.5f, 1f);
            }
        });
        // Once the brow is applied, its painter overlay is hidden and the slot keeps the brow_02
        // sprite.
        Assert.Equal("brow_02", applied.texture.name);
        Assert.Same(applied, brow.sprite);
        Assert.False(painter.gameObject.activeSelf);

        // Releasing the button clears handlePen and turns the pen's light back on.
        Release();
        Assert.Null(player.handlePen);
        Assert.True(pen.transform.Find("light").gameObject.activeSelf);
        Clean();
    }

    [Fact]
    public void EyeshadowClosesTheEyesWhileDrawnAndShowsTheFinishedShadowAfter()
    {
        OpenLevel();
        OpenCategory("eyeshadow");
        Pick(2);
        Host.Run(0.6f);
        RenderTexturePainter canvas = Painter("eyelid");
        SpriteRenderer shadow = lead.transform.Find("slots/eyelash_front/eyelash_front/eyeshadow(Clone)").GetComponent<SpriteRenderer>();
        Sprite first = null;
        // While the button is down, the lead plays the closed-eye breath, the eyelid canvas is
        // shown and the front shadow is hidden, although it already holds the eyeshadow_02 sprite.
        Scribble(tool.Find("eyeshadow").gameObject, canvas.transform.position, () =>
        {
            Assert.Equal("meangirl_lead_breath_closeeye_hairstyle1", lead.played.Last());
            Assert.True(canvas.gameObject.activeSelf);
            Assert.False(shadow.gameObject.activeSelf);
            first = first ?? shadow.sprite;
        });
        Assert.Equal("eyeshadow_02", first.texture.name);
        Assert.Same(first, shadow.sprite);

        // Release brings back the open-eye breath and shows the front shadow.
        Release();
        Assert.Equal("meangirl_lead_breath_hairstyle1", lead.played.Last());
        Assert.True(shadow.gameObject.activeSelf);
    }

    [Fact]
    public void TheResetItemPutsTheBlankBrowLipsAndLashesBack()
    {
        OpenLevel();
        OpenCategory("brow");
        Pick(2);
        Host.Run(0.6f);
        // The scribble here has no per-frame check; it only gets the brow applied before the reset
        // is tested.
        Scribble(tool.Find("brow").gameObject, Painter("brow").transform.position);
        Release();
        Assert.Equal("brow_02", Slot("brow").sprite.texture.name);

        // The reset item puts brow_00 back and reactivates the painter. It saves 0 rather than
        // removing the key, and within 1 s the brow pen has left.
        Pick(0);
        Assert.Equal("brow_00", Slot("brow").sprite.texture.name);
        Assert.True(Painter("brow").gameObject.activeSelf);
        Assert.Equal(0, GameData.instance.GetMakeupData()["brow"]);
        Host.Run(1f);
        Assert.False(tool.Find("brow").gameObject.activeSelf);

        // Ok closes the item box so the next category can be opened.
        Ok();
        OpenCategory("mouth");
        Pick(0);
        Assert.Equal("mouth_u_00", Slot("mouth_up").sprite.texture.name);
        Assert.Equal("mouth_d_00", Slot("mouth_down").sprite.texture.name);
        Ok();
        OpenCategory("eyelash");
        Pick(0);
        Assert.Equal("eyelash_00", Slot("eyelash_front").sprite.texture.name);
        Clean();
    }

    [Fact]
    public void APupilChangesAtOnceAndAHairItemChangesTheHairstyleAndItsBreath()
    {
        OpenLevel();
        OpenCategory("pupil");
        // A pupil applies at once, with no drawing, and starts the particle effect.
        Pick(2);
        Assert.Equal("pupil_02", Slot("pupils").sprite.texture.name);
        Assert.True(Object.FindObjectOfType<Particle2DSystem>().isPlaying);
        Pick(0);
        Assert.Equal("pupil_00", Slot("pupils").sprite.texture.name);

        Ok();
        OpenCategory("hair");
        Assert.Equal("hair2", Items()[2].Find("Icon").GetComponent<Image>().sprite.name);
        // Hair item 2 sets hairStyle to "2", shows hair2_front instead of hair1_front, and
        // switches to the matching breath clip.
        Pick(2);
        Assert.Equal("2", GameData.instance.hairStyle);
        Assert.True(Slot("hair2_front").gameObject.activeSelf);
        Assert.False(Slot("hair1_front").gameObject.activeSelf);
        Assert.Equal("meangirl_lead_breath_hairstyle2", lead.played.Last());
        Clean();
    }

    [Fact]
    public void OkTicksTheTriedCategoriesAndShowsTheLevelOkOnceAllAreTried()
    {
        OpenLevel();
        OpenCategory("brow");
        Pick(2);
        Host.Run(0.6f);
        // OK stays non-interactable through the 1.1 s close. Afterwards the item box and the brow
        // pen are gone, and only the brow toggle has an ImgOK tick.
        Click(btnSortOk);
        Assert.False(btnSortOk.interactable);
        Host.Run(1.1f);
        Assert.True(btnSortOk.interactable);
        Assert.False(itemBox.gameObject.activeSelf);
        Assert.False(tool.Find("brow").gameObject.activeSelf);
        Assert.NotNull(sortParent.Find("brow/ImgOK"));
        Assert.Null(sortParent.Find("mouth/ImgOK"));
        // The level OK button is still parked at x 160 because not every category has been tried.
        Assert.Equal(160f, ((RectTransform)btnLevelOk.transform).anchoredPosition.x);

        // The other seven categories are ticked by opening each one and pressing OK, without
        // picking anything. A second later the level OK button has slid to x -1.
        foreach (string sort in sorts.Skip(1))
        {
            Assert.True(OpenCategory(sort));
            Ok();
        }
        Assert.All(sorts, s => Assert.NotNull(sortParent.Find(s + "/ImgOK")));
        Host.Run(1f);
        Assert.Equal(-1f, ((RectTransform)btnLevelOk.transform).anchoredPosition.x, 3);
        Clean();
    }

    [Fact]
    public void TheScrollButtonsMoveTheirListAndTheMapButtonLoadsTheMap()
    {
        OpenLevel();
        RectTransform sortList = (RectTransform)sortParent;
        float y = sortList.anchoredPosition.y;
        // The sort box's BtnBottom moves its list down by more than 100 units within 1.6 s, and
        // the item box's BtnTop moves the items up by the same margin.
        Click(sortBox.Find("BtnBottom").GetComponent<Button>());
        Host.Run(1.6f);
        Assert.True(sortList.anchoredPosition.y < y - 100);

        OpenCategory("brow");
        RectTransform items = (RectTransform)itemsParent;
        y = items.anchoredPosition.y;
        Click(itemBox.Find("BtnTop").GetComponent<Button>());
        Host.Run(1.6f);
        Assert.True(items.anchoredPosition.y > y + 100);

        // BtnMap makes Map the active scene within one step.
        Click(topItems.Find("BtnMap").GetComponent<Button>());
        Host.Step();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThePhotoPreviewCanBeClosedOnceItIsShown()
    {
        OpenLevel();
        // BuildScene does not create the capturer, its corner markers or the photo preview with
        // its five buttons, so they are made here.
        new GameObject("LeftBottom").transform.position = new Vector3(-1, -1, 0);
        new GameObject("RightTop").transform.position = new Vector3(1, 1, 0);
        level.capturer = new GameObject("Capturer").AddComponent<Capturer>();
        level.capturer.captureCamera = cam;
        level.capturer.gameObject.SetActive(false);
        GameObject preview = level.photoPreView = UI("PhotoPreview", topItems.parent).gameObject;
        preview.SetActive(false);
        foreach (string b in new[] { "BtnFaceBook", "BtnSave", "BtnTwitter", "BtnEmail", "BtnClose" })
        {
            Add<Button>(b, preview.transform);
        }
        Image photo = Add<Image>("photo", UI("bg", preview.transform));
        // The photo starts with a sprite loaded from Resources, and its texture is kept so the
        // test can check it survives.
        Texture2D placeholder = (photo.sprite = Resources.Load<Sprite>("ui/UIBar/RESET")).texture;
        ShareUI share = preview.AddComponent<ShareUI>();
        Button close = preview.transform.Find("BtnClose").GetComponent<Button>();
        close.onClick.AddListener(share.OnClose);

        // Within 1.1 s the preview is shown and the share image exists on disk. Closing it scales
        // it to 0 within 0.6 s.
        level.OnBtnTakePhoto();
        Host.Run(1.1f);
        Assert.True(preview.activeSelf);
        Assert.True(System.IO.File.Exists(share.shareImgPath));
        Assert.True(Click(close));
        Host.Run(0.6f);
        Assert.Equal(0f, preview.transform.localScale.x);

        // the preview's own sprite is a project asset: kept; a second photo releases the first
        Assert.True(placeholder);
        // Unity's overloaded == and its bool conversion treat a destroyed texture as null or
        // false, and both checks rely on that.
        Texture2D first = photo.sprite.texture;
        level.OnBtnTakePhoto();
        Assert.True(first == null);
        Assert.True(photo.sprite.texture);
        Clean();
    }

    [Fact]
    public void TheSavedLookIsShownAgainOnTheArmature()
    {
        MakeMainCamera();
        // Item 2 is saved for all eight categories and then shown by MakeupShow on a bare
        // armature, with no level scene.
        foreach (string sort in sorts)
        {
            GameData.instance.SetMakeup(sort, 2);
        }
        GameObject girl = Girl("meangirl_lead");
        MakeupShow show = girl.AddComponent<MakeupShow>();
        show.armature = girl.GetComponent<Armature>();
        show.eyelinePrefab = SpritePrefab("eyeline");
        show.eyeshadowPrefab = SpritePrefab("eyeshadow");
        show.eyeshadowClosePrefab = SpritePrefab("eyeshadowClose");
        // At 0.05 s the brow slot is still empty, and by 0.15 s the six slot sprites and the three
        // overlays are set.
        Host.Step();
        Host.Run(0.05f);
        Transform slots = girl.transform.Find("slots");
        Assert.Null(slots.Find("brow/brow").GetComponent<SpriteRenderer>().sprite);

        Host.Run(0.1f);
        string[] shown = { "brow", "eyelash_front", "blusher", "mouth_up", "mouth_down", "pupils" };
        Assert.Equal(new[] { "brow_02", "eyelash_02", "blusher_02", "mouth_u_02", "mouth_d_02", "pupil_02" },
            shown.Select(slot => slots.Find(slot + "/" + slot).GetComponent<SpriteRenderer>().sprite.texture.name));
        // The overlays are clones placed under the slots: the eyeline and front shadow under
        // eyelash_front, and the closed-eye shadow under eyelid. Both shadows share the
        // eyeshadow_02 url.
        Func<string, DynamicAsset> overlay = path => slots.Find(path + "(Clone)").GetComponent<DynamicAsset>();
        Assert.Equal("game/Stage1/eyeline_02.png", overlay("eyelash_front/eyelash_front/eyeline").url);
        Assert.Equal("eyeline_02", overlay("eyelash_front/eyelash_front/eyeline").GetComponent<SpriteRenderer>().sprite.texture.name);
        Assert.Equal("game/Stage1/eyeshadow_02.png", overlay("eyelash_front/eyelash_front/eyeshadow").url);
        Assert.Equal("game/Stage1/eyeshadow_02.png", overlay("eyelid/eyelid/eyeshadowClose").url);
        Clean();
    }

    [Fact]
    public void TheMakeupPlayerReplaysTheSavedChoicesWhenTheLevelOpens()
    {
        // These choices are saved before BuildScene so they are already there when the player
        // starts.
        GameData.instance.SetMakeup("mouth", 2);
        GameData.instance.SetMakeup("pupil", 2);
        BuildScene();
        player.canDraw = false;
        // A step, 0.1 s and another step come before the replayed choices are checked.
        Host.Step();
        Host.Run(0.1f);
        Host.Step();
        Assert.Equal("pupil_02", Slot("pupils").sprite.texture.name);
        Assert.Equal("mouth_u_02", Painter("mouth_up").sourceTexture.name);
        Assert.Equal("mouth_d_02", Painter("mouth_down").sourceTexture.name);

        // without draw mode a shadow is shown at once, and its reset item clears it for a new pick
        SpriteRenderer shadow = Slot("eyelash_front").transform.Find("eyeshadow(Clone)").GetComponent<SpriteRenderer>();
        // The 5 s run lets the intro finish before the eyeshadow category is opened.
        Host.Run(5f);
        OpenCategory("eyeshadow");
        Pick(2);
        Assert.Equal("eyeshadow_02", shadow.sprite.texture.name);
        Pick(0);
        Assert.Equal("blank", shadow.sprite.texture.name);
        Pick(2);
        Assert.Equal("eyeshadow_02", shadow.sprite.texture.name);
        Clean();
    }

    static void Clean()
    {
        // Asserts that Debug.errors is empty, using its entries joined by newlines as the failure
        // message.
        Assert.True(Debug.errors.Count == 0, string.Join("\n", Debug.errors));
    }

    // ---- the player's part

    void OpenLevel()
    {
        // One step starts the level, and 5 s covers the loading and the intro, which the first
        // test shows are finished by 4.8 s.
        BuildScene();
        Host.Step();
        Host.Run(5f);
    }

    /// <summary>Taps a category on (tapping it off first when it is on) and waits until its item list
    /// has scrolled in; true when the category's line was said on the tap.</summary>
    bool OpenCategory(string sort)
    {
        Toggle toggle = sortParent.Find(sort).GetComponent<Toggle>();
        // An already-on toggle is tapped off first, so the second tap is always a fresh selection.
        if (toggle.isOn)
        {
            Click(toggle);
        }
        Click(toggle);
        // The category's line is checked right after the tap, before the 3 s wait for the list to
        // scroll in.
        bool said = Playing(lines[Array.IndexOf(sorts, sort)]);
        Host.Run(3f);
        return said;
    }

    /// <summary>Taps OK in the item box and waits until the sort box is back.</summary>
    void Ok()
    {
        Click(btnSortOk);
        Host.Run(1.1f);
    }

    /// <summary>Taps an item on (tapping it off first when it is on).</summary>
    void Pick(int index)
    {
        // As in OpenCategory, a toggle that is already on is tapped off first. Host.Step then
        // gives the handlers a frame to run.
        Toggle toggle = Items()[index].GetComponent<Toggle>();
        if (toggle.isOn)
        {
            Click(toggle);
        }
        Click(toggle);
        Host.Step();
    }

    Transform[] Items()
    {
        // Only active children are counted, so index 0 is the first shown item, which is RESET in
        // the lists tested.
        return itemsParent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    string Score()
    {
        return level.scoreLabel.GetComponent<Text>().text;
    }

    /// <summary>A tap on a UI element as the EventSystem delivers it: only while it is on, and an
    /// exception in a handler is logged.</summary>
    bool Click(Selectable target)
    {
        // The tap is not delivered and false is returned while the EventSystem is disabled, so a
        // caller can tell that a tap was blocked.
        if (!eventSystem.GetComponent<EventSystem>().enabled)
        {
            return false;
        }
        try
        {
            ((IPointerClickHandler)target).OnPointerClick(new PointerEventData(null));
        }
        catch (Exception e)
        {
            // A handler exception is logged instead of rethrown, so the test goes on.
            Debug.LogException(e);
        }
        return true;
    }

    /// <summary>Presses on a tool and drags its nib in rows over the area around a point, running
    /// the check after each frame; the button stays down.</summary>
    void Scribble(GameObject pen, Vector3 center, Action eachFrame = null)
    {
        // The press lands on the pen's own screen point, and the step registers the press before
        // any movement.
        Host.mousePosition = cam.WorldToScreenPoint(pen.transform.position);
        Host.SetMouseButton(0, true);
        Host.Step();
        // Rows run from y -0.3 to 0.3 and columns from x -0.4 to 0.4 in steps of 0.1, giving 7 × 9
        // = 63 frames. The bounds at 0.35 and 0.45 leave half a step of slack, so float drift
        // cannot add or drop a row.
        for (float y = -0.3f; y < 0.35f; y += 0.1f)
        {
            for (float x = -0.4f; x < 0.45f; x += 0.1f)
            {
                Host.mousePosition = cam.WorldToScreenPoint(center + new Vector3(x, y, 0));
                Host.Step();
                eachFrame?.Invoke();
            }
        }
    }

    static void Release()
    {
        Host.SetMouseButton(0, false);
        Host.Step();
    }

    SpriteRenderer Slot(string slot)
    {
        // Each slot holds a same-named child with the SpriteRenderer, as Girl builds it.
        return lead.transform.Find("slots/" + slot + "/" + slot).GetComponent<SpriteRenderer>();
    }

    /// <summary>The painter overlay that MakeupPlayer put on a slot.</summary>
    RenderTexturePainter Painter(string slot)
    {
        // Inactive children are included so the overlay is found even after it has been hidden.
        // Indexing [0] throws if there is none.
        return Slot(slot).GetComponentsInChildren<RenderTexturePainter>(true)[0];
    }

    // ---- the scene

    void BuildScene()
    {
        cam = MakeMainCamera();
        eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        // The dialog data is loaded so GetText can return the intro lines.
        new GameObject("DialogTextData").AddComponent<DialogTextData>().LoadData();

        Transform canvas = UI("Canvas", null, 768, 1136);
        UI("ShopCanvas", canvas);
        topItems = UI("TopItems", canvas);
        ((RectTransform)topItems).anchoredPosition = new Vector2(0, 200);
        // Both boxes start inactive at x -1000, and the intro brings the sort box in to -10.
        sortBox = UI("SortBox", canvas);
        ((RectTransform)sortBox).anchoredPosition = new Vector2(-1000, 0);
        sortBox.gameObject.SetActive(false);
        Transform sortScroll = UI("SortScroll", sortBox, 200, 2000);
        sortParent = UI("SortItems", sortScroll, 100, 800);
        foreach (string sort in sorts)
        {
            Add<Toggle>(sort, sortParent);
        }
        itemBox = UI("ItemBox", canvas);
        ((RectTransform)itemBox).anchoredPosition = new Vector2(-1000, 0);
        itemBox.gameObject.SetActive(false);
        Transform scroll = UI("Scroll", itemBox, 200, 2000);
        // Items gets a grid layout. The inactive Item toggle with its Icon is the template passed
        // in as scrollItem.
        itemsParent = Add<GridLayoutGroup>("Items", scroll).transform;
        Transform item = Add<Toggle>("Item", scroll).transform;
        Add<Image>("Icon", item);
        item.gameObject.SetActive(false);

        level = new GameObject("MakeUp").AddComponent<MakeUp>();
        level.resLoadNumber = 1;
        btnSortOk = Add<Button>("BtnOk", itemBox);
        // These handlers are lambdas because the level methods take the button that was pressed.
        btnSortOk.onClick.AddListener(() => level.OnOk(btnSortOk));
        // Each box gets its own BtnTop and BtnBottom. The locals are declared inside the loop, so
        // each closure keeps its own buttons.
        foreach (Transform box in new[] { sortBox, itemBox })
        {
            Button top = Add<Button>("BtnTop", box), bottom = Add<Button>("BtnBottom", box);
            top.onClick.AddListener(() => level.OnBtnTop(top));
            bottom.onClick.AddListener(() => level.OnBtnBottom(bottom));
        }
        Add<Button>("BtnMap", topItems).onClick.AddListener(level.OnBtnMap);
        btnLevelOk = Add<Button>("BtnLevelOk", canvas);
        ((RectTransform)btnLevelOk.transform).anchoredPosition = new Vector2(160, 0);

        // the rivals, each with her speech bubble
        darkGirl = new GameObject("meangirl_lead_dark");
        redGirl = new GameObject("meangirl_lead_red");
        foreach (GameObject rival in new[] { darkGirl, redGirl })
        {
            rival.AddComponent<Animator>();
            Add<Text>("Text", UI("Dialog", rival.transform));
        }

        GameObject girl = Girl("meangirl_lead");
        lead = girl.GetComponent<Animator>();
        player = girl.AddComponent<MakeupPlayer>();
        player.armature = girl.GetComponent<Armature>();
        // Draw mode is on here, so brow, eyeshadow and similar picks wait for a scribble; the last
        // test turns it off.
        player.canDraw = true;
        player.browCanvasPrefab = PainterPrefab("browCanvas");
        player.eyelinePrefab = PainterPrefab("eyeline");
        player.eyeshadowCanvasPrefab = PainterPrefab("eyeshadowCanvas");
        player.eyelashPrefab = PainterPrefab("eyelash");
        player.brusherPrefab = PainterPrefab("brusher");
        player.mouthTopPrefab = PainterPrefab("mouthTop");
        player.mouthBottomPrefab = PainterPrefab("mouthBottom");
        player.eyeshadowPrefab = SpritePrefab("eyeshadow");
        player.eyeshadowClosePrefab = SpritePrefab("eyeshadowClose");

        // the tools wait off screen, not draggable, until their category's item is picked
        tool = new GameObject("Tool").transform;
        tool.position = new Vector3(0, -2, 0);
        foreach (string sort in sorts.Take(6))
        {
            GameObject pen = new GameObject(sort);
            pen.transform.SetParent(tool, false);
            // Pens are parked at local x 7.68, which the second test checks slides to 2 once the
            // mouth item is picked.
            pen.transform.localPosition = new Vector3(7.68f, 0, 0);
            pen.AddComponent<BoxCollider2D>().enabled = false;
            pen.AddComponent<SpriteDrag>().enabled = false;
            new GameObject("nib").transform.SetParent(pen.transform, false);
            new GameObject("light").transform.SetParent(pen.transform, false);
        }
        // Only the mouth tool has a DynamicAsset, and its url starts at the mouth_01 path.
        tool.Find("mouth").gameObject.AddComponent<DynamicAsset>().url = "game/Stage1/tools/mouth_01.png";

        level.topItems = topItems;
        level.dialogDark = darkGirl.transform.Find("Dialog").gameObject;
        level.dialogRed = redGirl.transform.Find("Dialog").gameObject;
        level.darkGirl = darkGirl.GetComponent<Animator>();
        level.redGirl = redGirl.GetComponent<Animator>();
        level.leadGirl = lead;
        level.player = player;
        level.scrollRect = scroll;
        level.scrollItem = item;
        level.itemsParent = itemsParent;
        level.sortScrollRect = sortScroll;
        // The same transform serves as both sortItemsParent and sortParent.
        level.sortItemsParent = level.sortParent = sortParent;
        level.sortBox = sortBox;
        level.itemBox = itemBox;
        level.btnSortOk = btnSortOk;
        level.btnLevelOk = btnLevelOk;
        level.tool = tool;
        level.scoreLabel = Add<Text>("ScoreLabel", topItems).gameObject;
        level.scoreSlider = Add<Slider>("ScoreSlider", topItems).gameObject;
        level.scoreStar = UI("ScoreStar", topItems).gameObject;
    }

    /// <summary>A girl's armature with the slots the makeup code finds ("slots/X/X").</summary>
    static GameObject Girl(string name)
    {
        GameObject girl = new GameObject(name);
        girl.AddComponent<Animator>();
        girl.AddComponent<Armature>();
        Transform slots = new GameObject("slots").transform;
        slots.SetParent(girl.transform, false);
        // There are eleven slots, each nested as slots/X/X with a SpriteRenderer on the inner
        // object.
        foreach (string slot in new[] { "brow", "eyelash_front", "eyelid", "face_front", "blusher", "mouth_up", "mouth_down", "pupils", "hair1_front", "hair2_front", "hair2_front_back" })
        {
            Transform s = new GameObject(slot).transform;
            s.SetParent(slots, false);
            GameObject leaf = new GameObject(slot);
            leaf.transform.SetParent(s, false);
            leaf.AddComponent<SpriteRenderer>();
        }
        return girl;
    }

    /// <summary>A painter overlay prefab: the canvas the scribble reveals and its checker.</summary>
    static GameObject PainterPrefab(string name)
    {
        GameObject go = new GameObject(name);
        RenderTexturePainter painter = go.AddComponent<RenderTexturePainter>();
        painter.canvasWidth = 64;
        painter.canvasHeight = 64;
        go.AddComponent<PaintCompleteChecker>();
        // The prefab is inactive, so its components do not run on it.
        go.SetActive(false);
        return go;
    }

    /// <summary>A sprite overlay prefab whose image is set by url.</summary>
    static GameObject SpritePrefab(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<DynamicAsset>();
        go.SetActive(false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        // Every added component sits on its own new UI child of the given parent.
        return UI(name, parent).gameObject.AddComponent<T>();
    }

    static Transform UI(string name, Transform parent, float width = 100, float height = 100)
    {
        // Each element is a RectTransform, 100 × 100 unless given otherwise. SetParent with false
        // keeps its local values.
        RectTransform rt = new GameObject(name).AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }
}
