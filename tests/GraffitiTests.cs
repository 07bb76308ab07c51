/*
 * Tests of the Graffiti level, stage by stage, and of GraffitiShow, which shows the saved wall on
 * the Map. Build makes the scene's objects, hands them to a Graffiti component, and wires its
 * buttons and trigger events as the inspector would. Open then runs 5.3 s, past the opening, so
 * the cleaner is usable. The player helpers move the host mouse in screen space through the main
 * camera and press or release button 0. Trigger sends the physics messages by hand, and Clean runs
 * every cleaning stage in order, which the decorating, spraying and map tests need before the
 * categories open.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Graffiti level and the wall shown again on the Map. The tests build the scene's objects that
/// Graffiti and GraffitiShow look up or bind, drive the tools by pointer through SpriteDrag, and send
/// the trigger messages the physics would send.
/// </summary>
public class GraffitiTests : GameTest, IDisposable
{
    /// <summary>
    /// The category toggles under Sorts are named after these; OpenSort finds them by name, and the
    /// same names come back as keys of the saved graffiti data.
    /// </summary>
    static readonly string[] Sorts = { "c", "graffiti", "pattern", "aerosol" };
    Camera cam;
    Graffiti g;
    GameObject cleaner, towel, brush, mop, trashcan, oldGraffiti, wall, graffiti, pattern, pen, redGirl;
    GameObject[] trash, brokwall, ash;
    RenderTexturePainter spray;
    RectTransform topItems, sortParent, sortBox, itemBox, subItemBox, itemsParent, subItemsParent;
    Button ok, subOk, top, levelOk;
    Text dialogText, scoreLabel;

    public GraffitiTests()
    {
        // Graffiti choices, the star and the spray path live in GameData for the whole process, so
        // each test clears them.
        GameData.instance.ResetGraffiti();
        GameData.instance.DisableStar();
        GameData.instance.aerosolPath = null;
        // Presses count as off the UI unless the game sets this again.
        InputUtil.isOnUI = false;
    }

    /// <summary>
    /// xUnit disposes the test class after each test; these removals stop a later test's LV_FINISH
    /// or START_GAME from reaching this test's level.
    /// </summary>
    public void Dispose()
    {
        if (g != null)
        {
            Messenger.RemoveListener("LV_FINISH", g.OnLevelFinish);
            Messenger.RemoveListener("START_GAME", g.StartGame);
        }
    }

    [Fact]
    public void LevelOpensThenTheRedGirlSpeaksAndTheCleanerSlidesInWithTheFinger()
    {
        Build();
        Host.Step();
        Assert.Equal("dailycare1.0_noncore_graffiti", ModuleManager.Instance.currentModule);
        // Each tool starts with both its drag and its collider off.
        foreach (GameObject tool in new[] { cleaner, towel, mop, trash[0], trash[1] })
            Assert.False(tool.GetComponent<SpriteDrag>().enabled || tool.GetComponent<BoxCollider2D>().enabled);
        Host.Run(0.2f);
        Assert.True(spray.isInited);
        Assert.NotNull(GameObject.Find("loading"));

        // After 1.2 s the loading screen is gone, the red girl has moved from x 3 to -1, and the
        // dialog shows its text.
        Host.Run(1f);
        Assert.Null(GameObject.Find("loading"));
        Assert.Equal(-1f, redGirl.transform.position.x);
        Assert.Contains("meangirl_dark_street", redGirl.GetComponent<Animator>().played);
        Assert.Equal("This wall is a mess. Clean it up before you paint!", dialogText.text);
        // Exactly one source plays the street music.
        Assert.Equal(1, PlayingCount("street 1"));
        Assert.False(cleaner.GetComponent<SpriteDrag>().enabled);

        // By 5.2 s the red girl is destroyed, TopItems has come down from y 200 to 0, and the
        // cleaner has slid from x 6 to 2 and is usable.
        Host.Run(4f);
        Assert.True(redGirl == null);
        Assert.Equal(0f, topItems.anchoredPosition.y);
        Assert.Equal(2f, cleaner.transform.localPosition.x);
        Assert.True(cleaner.GetComponent<SpriteDrag>().enabled && cleaner.GetComponent<BoxCollider2D>().enabled);
        // The true argument includes inactive objects, so the finger is found whether or not it is
        // shown.
        Assert.True(g.GetComponentInChildren<FingerScript>(true).gameObject.activeSelf);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void CleaningWetsDriesScrubsBinsAndMopsTheWallThenOpensTheCategories()
    {
        Open();
        Press(cleaner.transform.position);
        Assert.True(cleaner.transform.Find("water").GetComponent<ParticleSystem>().isPlaying);
        MoveTo(Vector3.zero);
        // 1.5 s in contact wets the wall about halfway (alpha 0.4 to 0.6), and the value holds
        // while the cleaner is outside, so wetting takes about 3 s of contact in all.
        Trigger(oldGraffiti, cleaner, "OnTriggerEnter2D");
        Host.Run(1.5f);
        Trigger(oldGraffiti, cleaner, "OnTriggerExit2D");
        Host.Step();
        float half = Water().color.a;
        Host.Run(0.5f);
        Assert.InRange(half, 0.4f, 0.6f);
        Assert.Equal(half, Water().color.a);
        Trigger(oldGraffiti, cleaner, "OnTriggerEnter2D");
        Host.Run(2f);
        Assert.True(Water().color.a >= 0.9999f);
        // Once the wall is fully wet, the cleaner's drag turns off even though the pointer is
        // still down.
        Assert.False(cleaner.GetComponent<SpriteDrag>().enabled);
        Release();
        Host.Run(1.1f);
        Assert.True(towel.GetComponent<SpriteDrag>().enabled);

        Dry();
        Assert.False(Water().gameObject.activeSelf);
        // Drying hides the water, fades the old graffiti to alpha 0, and slides the brush in to x
        // 2.
        Assert.Equal(0f, oldGraffiti.GetComponent<SpriteRenderer>().color.a, 3);
        Assert.Equal(2f, brush.transform.localPosition.x);

        Scrub(brush, brokwall);
        Assert.All(brokwall, w => Assert.True(w.GetComponent<PaintCompleteChecker>().Progress >= 0.5f));
        Assert.False(brush.GetComponent<SpriteDrag>().enabled);
        Assert.True(trash[0].transform.Find("arrow").gameObject.activeSelf);

        // one pick-up sound a press: the trash's drag handlers run once
        Press(trash[0].transform.position);
        Assert.Equal(1, PlayingCount("comb_pick"));
        Release();
        Bin();
        // Binned trash is destroyed, which Unity's equality reports as null.
        Assert.All(trash, t => Assert.True(t == null));
        Assert.True(mop.GetComponent<SpriteDrag>().enabled);

        Scrub(mop, ash);
        Assert.All(ash, a => Assert.True(a.GetComponent<PaintCompleteChecker>().Progress >= 0.5f));
        // The category box slides in from x -1000 to -10 once the last ash patch is mopped.
        Assert.Equal(-10f, sortBox.anchoredPosition.x);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void DecoratingSavesEachChoiceScoresEveryThirdPickAndOffersLevelOkOnceAllFourAreTried()
    {
        Open();
        Clean();
        OpenSort("c");
        Assert.Equal(-10f, itemBox.anchoredPosition.x);
        // The second item carries a lock marker.
        Assert.NotNull(Item(1).Find("[LOCK]"));
        Choose(Item(0));
        Choose(Item(2));
        Choose(Item(1));
        Assert.Equal(new Color(255, 123, 0, 255) / 255, wall.GetComponent<SpriteRenderer>().color);
        // Picking 0, 2, then the locked 1 leaves 3 saved; Item(0) saves 1 below, so 3 is Item(2)'s
        // value and the locked pick changed nothing.
        Assert.Equal(3, GameData.instance.GetGraffitiData()["c"]);
        Choose(Item(0));
        Host.Run(1.1f);
        // The score label needs the 1.1 s to show 10/100 after the fourth pick.
        Assert.Equal("10/100", scoreLabel.text);
        Assert.Equal(1, GameData.instance.GetGraffitiData()["c"]);
        Close();
        // Closing a category marks its toggle with ImgOK.
        Assert.NotNull(sortParent.Find("c/ImgOK"));
        Assert.Null(sortParent.Find("graffiti/ImgOK"));

        OpenSort("graffiti");
        Choose(Item(0));
        Host.Run(2.6f);
        Assert.Equal("game/Stage3/graffiti_1.png", graffiti.GetComponent<DynamicAsset>().url);
        Assert.NotNull(graffiti.GetComponent<SpriteRenderer>().sprite);
        // Picking a graffiti raises SubItemBox from -1000 to 70 with three colour items, named by
        // index like the main items.
        Assert.Equal(70f, subItemBox.anchoredPosition.y);
        Assert.Equal(3, subItemsParent.childCount);
        Choose(subItemsParent.Find("2"));
        // Colour item "2" sets hue 25 on the graffiti's material and is saved as graffiti_color 2,
        // as checked below.
        Assert.Equal(25, graffiti.GetComponent<SpriteRenderer>().material.GetInt("_Hue"));
        Click(subOk);
        Host.Step();
        Host.Run(1.1f);
        Assert.Equal(-1000f, subItemBox.anchoredPosition.y);
        Close();

        OpenSort("pattern");
        Choose(Item(0));
        float y = itemsParent.anchoredPosition.y;
        Click(top);
        Host.Step();
        Host.Run(1.6f);
        // BtnTop scrolls the item list up.
        Assert.True(itemsParent.anchoredPosition.y > y);
        Close();
        // After three categories the level OK button is still at its hidden x 160.
        Assert.Equal(160f, levelOk.GetComponent<RectTransform>().anchoredPosition.x);

        OpenSort("aerosol");
        Close();
        Host.Run(1.1f);
        // Once the fourth category has been opened, the button slides in to x -1.
        Assert.Equal(-1f, levelOk.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal("game/Stage3/pattern_1.png", pattern.GetComponent<DynamicAsset>().url);
        // A SortedSet compares the keys regardless of dictionary order; aerosol has no key, since
        // nothing was picked in it.
        Assert.Equal("c,graffiti,graffiti_color,pattern", string.Join(",", new System.Collections.Generic.SortedSet<string>(GameData.instance.GetGraffitiData().Keys)));
        Assert.Equal(2, GameData.instance.GetGraffitiData()["graffiti_color"]);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ScoreStopsAtAHundredAndThenEnablesTheStar()
    {
        Open();
        Clean();
        OpenSort("c");
        // i % 2 * 2 alternates items 0 and 2, which are unlocked; 29 picks give 90, nine steps of
        // 10 for every three picks.
        for (int i = 0; i < 29; i++) Choose(Item(i % 2 * 2));
        Host.Run(1.1f);
        Assert.Equal("90/100", scoreLabel.text);
        Assert.False(GameData.instance.ShouleAddStar());
        // Four more picks would pass 100, but the score stops there and the slider is full.
        for (int i = 0; i < 4; i++) Choose(Item(0));
        Host.Run(1.1f);
        Assert.Equal("100/100", scoreLabel.text);
        Assert.Equal(1f, scoreSlider.value);
        Assert.True(GameData.instance.ShouleAddStar());
    }

    [Fact]
    public void SprayingPaintsTheChosenColourAboveAPressOffTheUiWithItsLoopingSound()
    {
        Open();
        Clean();
        OpenSort("aerosol");
        Choose(Item(2));
        Host.Run(1.1f);
        // Item 2 loads aerosol3.png, its index plus one.
        Assert.Equal("game/Stage3/aerosol3.png", pen.GetComponent<DynamicAsset>().url);
        Vector3 rest = pen.transform.position;

        // Assuming the canvas maps to screen pixels, it spans screen x 0 to 768, and ItemBox
        // (left-middle anchor, x -10, 200x900) covers x -10 to 190 and y 118 to 1018; (110, 600)
        // lies on it, so nothing is sprayed and no sound plays.
        PressAt(new Vector3(110, 600, 0));
        Host.SetMouseButton(0, false);
        Host.Step();
        // Paint lands 104 screen pixels above the pointer, so this is the point the press at y 600
        // would have painted.
        Assert.Equal(Color.clear, SprayedAt(new Vector3(110, 704, 0)));
        Assert.Equal(0, PlayingCount("tint_use"));

        PressAt(new Vector3(500, 500, 0));
        Assert.Equal(1, PlayingCount("tint_use"));
        Vector3 under = cam.ScreenToWorldPoint(new Vector3(500, 500, 0));
        // While pressed, the pen follows the pointer in world space at z 0.
        Assert.Equal(new Vector3(under.x, under.y, 0), pen.transform.position);
        Host.mousePosition = new Vector3(540, 500, 0);
        Host.Step();
        Host.SetMouseButton(0, false);
        Host.Step();
        Assert.Equal(0, PlayingCount("tint_use"));
        // On release the loop sound stops and the pen returns to where it rested.
        Assert.Equal(rest, pen.transform.position);
        Assert.Equal(new Color(87, 255, 0, 255) / 255, SprayedAt(new Vector3(520, 604, 0)));
        // The stroke from x 500 to 540 paints at y 604, 104 above, and nothing at the pointer's
        // own height.
        Assert.Equal(Color.clear, SprayedAt(new Vector3(520, 500, 0)));

        Choose(Item(0));
        // Picking another colour clears what was sprayed.
        Assert.Equal(Color.clear, SprayedAt(new Vector3(520, 604, 0)));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ALockedColourIsTheFirstAndSpraysOnlyOnceTheRewardAdUnlocksIt()
    {
        Open();
        Clean();
        OpenSort("aerosol");
        Choose(Item(1));
        Host.Run(1.1f);
        // A locked colour is not taken: the pen loads no image.
        Assert.True(string.IsNullOrEmpty(pen.GetComponent<DynamicAsset>().url));

        Plugin_Ext.PluginManager.Instance.rewardAdReady = true;
        Choose(Item(1));
        // With a reward ad ready, picking the locked item starts the ad, and finishing it with
        // true unlocks the item on the next frame.
        Plugin_Ext.PluginManager.Instance.FinishAd(true);
        Host.Step();
        Assert.Null(Item(1).Find("[LOCK]"));
        Choose(Item(1));
        Host.Run(1.1f);
        Assert.Equal("game/Stage3/aerosol2.png", pen.GetComponent<DynamicAsset>().url);
        PressAt(new Vector3(500, 500, 0));
        Host.SetMouseButton(0, false);
        Host.Step();
        Assert.Equal(new Color(0, 255, 235, 255) / 255, SprayedAt(new Vector3(500, 604, 0)));
    }

    [Fact]
    public void TheMapButtonSavesTheSprayAsPngAndLoadsTheMap()
    {
        Open();
        Clean();
        OpenSort("aerosol");
        Choose(Item(2));
        Host.Run(1.1f);
        PressAt(new Vector3(500, 500, 0));
        Host.SetMouseButton(0, false);
        Host.Step();

        g.OnBtnMap();
        string path = Path.Combine(Host.persistentDataPath, "Graffiti.png");
        Assert.Equal(path, Path.GetFullPath(GameData.instance.aerosolPath));
        Texture2D saved = new Texture2D(2, 2);
        Assert.True(saved.LoadImage(File.ReadAllBytes(path)));
        // 512 is the spray canvas size Build gives the painter.
        Assert.Equal(512, saved.width);
        (int x, int y) = ToCanvas(new Vector3(500, 604, 0));
        Assert.Equal(new Color(87, 255, 0, 255) / 255, saved.GetPixel(x, y));
        // 100 canvas pixels below the painted point is one world unit lower, still unpainted.
        Assert.Equal(Color.clear, saved.GetPixel(x, y - 100));
        // The Map scene is loaded on the frame after OnBtnMap.
        Host.Step();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        MapEventSystem();
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void LevelOkSavesTheSprayAndAfterTheLevelUpReturnsToTheMap()
    {
        Open();
        Clean();
        // Opening and closing every category brings in the level OK button.
        foreach (string s in Sorts)
        {
            OpenSort(s);
            Close();
        }
        Host.Run(1.1f);
        Click(levelOk);
        Assert.True(File.Exists(GameData.instance.aerosolPath));
        Host.Run(2.6f);
        // The level-up popup appears under the PopCanvas-tagged object about 2.6 s after the
        // click.
        RoleJfController levelUp = GameObject.FindGameObjectWithTag("PopCanvas").GetComponentInChildren<RoleJfController>();
        Host.Run(1f);
        Assert.InRange(PlayerPrefs.GetInt("StyleExe"), 10, 49);
        Click(levelUp, "Container/BtnClose");
        while (SceneManager.GetActiveScene().name != "Map" && Time.time < 60) Host.Step();
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        MapEventSystem();
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheMapShowsTheSavedWallGraffitiTintPatternAndSpray()
    {
        Texture2D sprayTex = new Texture2D(4, 2);
        // A new Color[8] is all clear pixels; the one red pixel at (1, 1) proves the shown sprite
        // came from this file.
        sprayTex.SetPixels(new Color[8]);
        sprayTex.SetPixel(1, 1, Red);
        File.WriteAllBytes(GameData.instance.getGraffitiSavePath(), sprayTex.EncodeToPNG());
        GameData.instance.aerosolPath = GameData.instance.getGraffitiSavePath();
        GameData.instance.SetGraffiti("c", 2);
        GameData.instance.SetGraffiti("graffiti", 1);
        GameData.instance.SetGraffiti("graffiti_color", 2);
        GameData.instance.SetGraffiti("pattern", 1);
        GraffitiShow show = new GameObject("GraffitiShow").AddComponent<GraffitiShow>();
        show.wall = new GameObject("wall", typeof(SpriteRenderer));
        show.graffiti = new GameObject("graffiti", typeof(SpriteRenderer), typeof(DynamicAsset));
        show.pattern = new GameObject("pattern", typeof(SpriteRenderer), typeof(DynamicAsset));
        show.aerosol = new GameObject("aerosol");
        Host.Step();
        // Two frames let GraffitiShow start and show the saved wall before the checks.
        Host.Step();

        Assert.Equal(new Color(203, 255, 0, 255) / 255, show.wall.GetComponent<SpriteRenderer>().color);
        Assert.NotNull(show.graffiti.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("game/Stage3/graffiti_1.png", show.graffiti.GetComponent<DynamicAsset>().url);
        Assert.Equal(25, show.graffiti.GetComponent<SpriteRenderer>().material.GetInt("_Hue"));
        Assert.Equal("game/Stage3/pattern_1.png", show.pattern.GetComponent<DynamicAsset>().url);
        SpriteRenderer shown = show.aerosol.GetComponent<SpriteRenderer>();
        Assert.Equal("Splash", shown.sortingLayerName);
        // Width 4 is the saved file's, not the 512 of a level canvas.
        Assert.Equal(4, shown.sprite.texture.width);
        Assert.Equal(Red, shown.sprite.texture.GetPixel(1, 1));
        Assert.Empty(Debug.errors);
    }

    // ---- the scene ----

    void Build()
    {
        // the scene pack bought earlier in the store (the billing service's report), Home's dialog texts
        new GameObject().AddComponent<PayMonoBehaviour>();
        AndroidJavaObject.ReportPurchase("IAPID_FOODS");
        new GameObject().AddComponent<DialogTextData>().LoadData();
        cam = MakeMainCamera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        RectTransform canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        // Centred on (384, 568) with size 768x1136, the canvas spans screen x 0 to 768 and y 0 to
        // 1136, so rects placed from its edges line up with screen pixels.
        canvas.position = new Vector3(384, 568, 0);
        canvas.sizeDelta = new Vector2(768, 1136);
        Ui("ShopCanvas", canvas);
        // Tagged so that FindGameObjectWithTag("PopCanvas") finds the level-up popup's parent.
        Ui("PopCanvas", canvas).gameObject.tag = "PopCanvas";
        Ui("CanvasLock", canvas);
        dialogText = Ui<Text>("Text", Ui("DialogRed", canvas, 0.5f, 1, 0, -300));
        topItems = Ui("TopItems", canvas, 0.5f, 1, 0, 200);
        scoreLabel = Ui<Text>("ScoreLabel", topItems);
        // Anchored at the right middle, 160 beyond the edge, with width 100: off screen until the
        // level slides it to -1.
        levelOk = Ui("BtnLevelOk", canvas, 1, 0.5f, 160).gameObject.AddComponent<Button>();
        // Off screen to the left until the categories open and it moves to -10.
        sortBox = Ui("SortBox", canvas, 0, 0.5f, -1000);
        sortParent = Ui("Sorts", sortBox);
        foreach (string s in Sorts) Ui<Toggle>(s, sortParent);
        // Same off-screen start; opening a category moves it to -10.
        itemBox = Ui("ItemBox", canvas, 0, 0.5f, -1000, 110, 200, 900);
        itemBox.gameObject.AddComponent<Image>();
        RectTransform scroll = Ui("ScrollRect", itemBox, 0.5f, 0.5f, 0, 0, 200, 900);
        itemsParent = Ui<GridLayoutGroup>("Content", scroll).GetComponent<RectTransform>();
        ok = Ui<Button>("BtnOk", itemBox);
        top = Ui<Button>("BtnTop", itemBox);
        subItemBox = Ui("SubItemBox", canvas, 0.5f, 0, 0, -1000, 600, 140);
        RectTransform subScroll = Ui("SubScrollRect", subItemBox, 0.5f, 0.5f, 0, 0, 600, 140);
        subItemsParent = Ui<GridLayoutGroup>("Content", subScroll).GetComponent<RectTransform>();
        subOk = Ui<Button>("BtnOk", subItemBox);
        // An inactive template toggle with an Icon image, given to Graffiti as both the item and
        // the sub-item template.
        RectTransform item = Ui<Toggle>("ScrollItem", canvas).GetComponent<RectTransform>();
        Ui<Image>("Icon", item);
        item.gameObject.SetActive(false);

        redGirl = new GameObject("RedGirl", typeof(Animator));
        redGirl.transform.position = new Vector3(3, -2, 0);
        wall = Sprite("wall", 0, 0);
        oldGraffiti = Sprite("oldGraffiti", 0, 0);
        Sprite("water", 0, 0).transform.SetParent(oldGraffiti.transform);
        // The water starts transparent; its alpha is the wetness the cleaning test reads.
        Water().color = new Color(1, 1, 1, 0);
        graffiti = Sprite("graffiti", 0, 0.5f, typeof(DynamicAsset));
        pattern = Sprite("pattern", 0, -0.5f, typeof(DynamicAsset));
        pen = Sprite("aerosolPen", 6, 0, typeof(DynamicAsset));
        // A 512-pixel spray canvas at the origin covers world -2.56 to 2.56, which ToCanvas relies
        // on.
        spray = Patch("aerosolCanvas", 0, 0, 512).GetComponent<RenderTexturePainter>();
        cleaner = Tool("cleaner", 6, "water");
        cleaner.transform.Find("water").gameObject.AddComponent<ParticleSystem>();
        towel = Tool("towel", 6);
        brush = Tool("brush", 6, "GriddleSugar", "left", "right", "nib");
        mop = Tool("mop", 6, "GriddleSugar", "nib");
        mop.AddComponent<DynamicAsset>().url = "game/Stage3/mop1.png";
        // Trash at x -1 and 0.5, each arrow hidden until its stage starts.
        trash = new[] { Tool("trash_1", -1, "arrow"), Tool("trash_2", 0.5f, "arrow") };
        foreach (GameObject t in trash) t.transform.Find("arrow").gameObject.SetActive(false);
        trashcan = Sprite("trashcan", -6, -3, typeof(ColliderEvent));
        // 64-pixel patches are 0.64 units wide, which Scrub's rows of ±0.3 cover.
        brokwall = new[] { Patch("brokwall_1", -1, 1.5f, 64), Patch("brokwall_2", 1, 1.5f, 64) };
        ash = new[] { Patch("ash_1", -1, -1, 64), Patch("ash_2", 1, -1, 64) };

        g = new GameObject("Graffiti").AddComponent<Graffiti>();
        g.topItems = topItems; g.dialogRed = dialogText.transform.parent.gameObject;
        g.redGirl = redGirl.GetComponent<Animator>(); g.scrollRect = scroll; g.scrollItem = item;
        g.itemsParent = itemsParent; g.subScrollRect = subScroll; g.subScrollItem = item;
        g.subItemsParent = subItemsParent; g.sortParent = sortParent; g.sortBox = sortBox;
        g.itemBox = itemBox; g.subItemBox = subItemBox; g.btnSortOk = ok; g.btnLevelOk = levelOk;
        g.oldGraffiti = oldGraffiti; g.cleaner = cleaner; g.towel = towel; g.brush = brush;
        g.trashcan = trashcan; g.mop = mop; g.brokwall = brokwall; g.trash = trash; g.ash = ash;
        g.wall = wall; g.graffiti = graffiti; g.pattern = pattern; g.aerosolPen = pen;
        g.aerosolPainter = spray;
        g.scoreStar = Ui("ScoreStar", topItems).gameObject;
        g.scoreSlider = Ui<Slider>("ScoreSlider", topItems).gameObject;
        g.scoreLabel = scoreLabel.gameObject;
        g.resLoadNumber = 1;
        // the inspector's bindings: buttons and the wall's and can's trigger events
        ok.onClick.AddListener(() => g.OnOk(ok));
        subOk.onClick.AddListener(() => g.OnSubItemOk(subOk));
        top.onClick.AddListener(() => g.OnBtnTop(top));
        levelOk.onClick.AddListener(() => g.OnLevelOK(levelOk));
        ColliderEvent wallEvents = oldGraffiti.AddComponent<ColliderEvent>();
        // Every enter and exit of the old graffiti's trigger goes to both the cleaner's and the
        // towel's handlers.
        wallEvents.onTriggerEnter.AddListener(() => { g.OnClearIn(oldGraffiti); g.OnTowelIn(oldGraffiti); });
        wallEvents.onTriggerExit.AddListener(() => { g.OnClearOut(oldGraffiti); g.OnTowelOut(oldGraffiti); });
        trashcan.GetComponent<ColliderEvent>().onTriggerEnter.AddListener(() => g.OnOpenTrahcan(trashcan));

        ModuleUI module = new GameObject("ModuleUI").AddComponent<ModuleUI>();
        module.sceneName = "Graffiti";
        module.game = g;
        module.btnMap = new GameObject("BtnMap");
    }

    static readonly Color Red = new Color(1, 0, 0, 1);

    /// <summary>A UI rect placed from its anchor (its pivot is the same point of it).</summary>
    static RectTransform Ui(string name, Transform parent, float ax = 0.5f, float ay = 0.5f, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        RectTransform rt = new GameObject(name).AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        // Anchor and pivot are the same point, so anchoredPosition is that point's offset from the
        // parent's anchor; e.g. (1, 0.5) with x 160 puts the rect's right-middle 160 right of the
        // parent's right edge.
        rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(ax, ay);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>
    /// Always a centred 100x100 rect; use the long form to place it.
    /// </summary>
    static T Ui<T>(string name, Transform parent) where T : Component { return Ui(name, parent).gameObject.AddComponent<T>(); }

    static GameObject Sprite(string name, float x, float y, params Type[] more)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer));
        foreach (Type t in more) go.AddComponent(t);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A tool waiting off screen at the bottom: a drag, its collider and its children.</summary>
    static GameObject Tool(string name, float x, params string[] children)
    {
        // Every tool starts at y -3 with a collider and a SpriteDrag; its children sit at its
        // local origin.
        GameObject go = Sprite(name, x, -3, typeof(BoxCollider2D), typeof(SpriteDrag));
        foreach (string c in children) new GameObject(c).transform.SetParent(go.transform, false);
        // The brush and the mop each get a Particle2DSystem on their GriddleSugar child.
        if (go.transform.Find("GriddleSugar") != null) go.transform.Find("GriddleSugar").gameObject.AddComponent<Particle2DSystem>();
        return go;
    }

    /// <summary>A painted area of size x size canvas pixels (100 a world unit) with its coverage checker.</summary>
    static GameObject Patch(string name, float x, float y, int size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        RenderTexturePainter p = go.AddComponent<RenderTexturePainter>();
        p.canvasWidth = p.canvasHeight = size;
        go.AddComponent<PaintCompleteChecker>();
        return go;
    }

    SpriteRenderer Water() { return oldGraffiti.transform.Find("water").GetComponent<SpriteRenderer>(); }
    Slider scoreSlider { get { return g.scoreSlider.GetComponent<Slider>(); } }
    /// <summary>
    /// Items are found by their index as the name.
    /// </summary>
    Transform Item(int i) { return itemsParent.Find(i.ToString()); }

    // ---- the player ----

    void Open()
    {
        Build();
        // 5.3 s covers the opening that the first test times at 5.2 s, so the cleaner is usable.
        Host.Run(5.3f);
    }

    void Press(Vector3 world) { PressAt(cam.WorldToScreenPoint(world)); }
    void MoveTo(Vector3 world) { Host.mousePosition = cam.WorldToScreenPoint(world); Host.Step(); }
    static void PressAt(Vector3 screen) { Host.mousePosition = screen; Host.SetMouseButton(0, true); Host.Step(); }
    static void Release() { Host.SetMouseButton(0, false); Host.Step(); }
    /// <summary>
    /// Nothing simulates contacts, so the trigger message is sent by hand with the other object's
    /// collider.
    /// </summary>
    static void Trigger(GameObject target, GameObject other, string message) { target.SendMessage(message, other.GetComponent<Collider2D>()); }

    /// <summary>A pick: the item's toggle turned on (first off, when it is on).</summary>
    static void Choose(Transform item)
    {
        Toggle t = item.GetComponent<Toggle>();
        // Toggle fires only on a change, so an item that is already on is first turned off; the
        // second click then always turns it on and fires.
        if (t.isOn) Click(t);
        Click(t);
    }

    void OpenSort(string sort)
    {
        Click(sortParent.Find(sort).GetComponent<Toggle>());
        // 2.6 s lets the item box slide in.
        Host.Run(2.6f);
    }

    void Close()
    {
        Click(ok);
        Host.Run(1.1f);
    }

    void Clean()
    {
        Press(cleaner.transform.position);
        MoveTo(Vector3.zero);
        Trigger(oldGraffiti, cleaner, "OnTriggerEnter2D");
        // 3.5 s of contact is more than the about 3 s the cleaning test shows that wetting takes.
        Host.Run(3.5f);
        Release();
        Host.Run(1.1f);
        Dry();
        Scrub(brush, brokwall);
        Bin();
        Scrub(mop, ash);
    }

    void Dry()
    {
        Press(towel.transform.position);
        MoveTo(Vector3.zero);
        Trigger(oldGraffiti, towel, "OnTriggerEnter2D");
        Host.Run(3.5f);
        Release();
        Host.Run(1.1f);
    }

    /// <summary>Rubs the tool in rows over each patch, then waits for the next stage to slide in.</summary>
    void Scrub(GameObject tool, GameObject[] patches)
    {
        // One press is held for all patches; dy takes -0.24, -0.08, 0.08 and 0.24, four rows from
        // -0.3 to 0.3 across each patch.
        Press(tool.transform.position);
        foreach (GameObject p in patches)
            for (float dy = -0.24f; dy < 0.3f; dy += 0.16f)
            {
                MoveTo(p.transform.position + new Vector3(-0.3f, dy, 0));
                MoveTo(p.transform.position + new Vector3(0.3f, dy, 0));
            }
        // One more frame before the release, so the last move is handled while still pressed.
        Host.Step();
        Release();
        Host.Run(1.1f);
    }

    void Bin()
    {
        foreach (GameObject t in trash)
        {
            Press(t.transform.position);
            MoveTo(trashcan.transform.position);
            Trigger(trashcan, t, "OnTriggerEnter2D");
            Release();
            // 1.6 s between pieces lets each bin finish before the next drag.
            Host.Run(1.6f);
        }
        Host.Run(1.1f);
    }

    static int PlayingCount(string clip)
    {
        // Counts sources rather than stopping at the first, so tests can require exactly one.
        int n = 0;
        foreach (AudioSource s in AudioManager.Instance.GetComponents<AudioSource>())
            if (s.isPlaying && s.clip != null && s.clip.name == clip) n++;
        return n;
    }

    /// <summary>The spray canvas pixel under a screen point.</summary>
    (int x, int y) ToCanvas(Vector3 screen)
    {
        Vector3 w = cam.ScreenToWorldPoint(screen);
        // World (0, 0) maps to canvas pixel (256, 256): 100 pixels a unit, with the 512-pixel
        // canvas centred on the origin.
        return ((int)((w.x + 2.56f) * 100), (int)((w.y + 2.56f) * 100));
    }

    Color SprayedAt(Vector3 screen)
    {
        (int x, int y) = ToCanvas(screen);
        return spray.renderTexture.Read(x, y);
    }

    /// <summary>The Map scene's own EventSystem, which the screen lock started in Graffiti finds.</summary>
    static void MapEventSystem()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // 1.2 s lets the screen lock started in Graffiti find this EventSystem.
        Host.Run(1.2f);
    }
}
