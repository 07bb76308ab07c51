using System;
using System.Collections.Generic;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The reusable components, placed on objects as a scene would place them.</summary>
public class SceneComponentTests : GameTest
{
    public SceneComponentTests()
    {
        Host.SetScreenSize(1000, 1000); // 100 pixels a unit, world (0, 0) at the screen's centre
        MakeMainCamera();
    }

    static Vector3 At(float x, float y) { return new Vector3(500 + 100 * x, 500 + 100 * y, 0); }
    static void Press(float x, float y) { Host.mousePosition = At(x, y); Host.SetMouseButton(0, true); Host.Step(); }
    static void MoveTo(float x, float y) { Host.mousePosition = At(x, y); Host.Step(); }
    static void Release() { Host.SetMouseButton(0, false); Host.Step(); }

    // A sprite with a unit box collider at (x, y), then the given components.
    static GameObject Body(string name, float x, float y, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.transform.position = new Vector3(x, y, 0);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }
    static Button NewButton(string name) { return new GameObject(name, typeof(Image), typeof(Button)).GetComponent<Button>(); }
    static void Click(Button b) { b.OnPointerClick(new PointerEventData(null)); }

    static Sprite Blank() { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one * 0.5f); }

    // In the open mini IAP popup the player watches the whole rewarded video; the popup closes
    // and hands the unlock on.
    static void WatchVideoInPopup()
    {
        Host.Run(2f);
        Assert.True(IapPopUp.Instance);
        PluginManager.netAvailable = true;
        PluginManager.Instance.rewardAdReady = true;
        IapPopUp.Instance.OnClickVideo();
        PluginManager.Instance.FinishAd(true);
        PluginManager.netAvailable = false;
        Host.Run(2f);
        Assert.False(IapPopUp.Instance);
    }

    // The scene controller the cooking steps report to (not in src).
    class Receiver : MonoBehaviour
    {
        public readonly List<string> got = new List<string>();
        void OnFinished() { got.Add("OnFinished"); }
        void OnRotate() { got.Add("OnRotate"); }
        void DropFinished() { got.Add("DropFinished"); }
    }

    [Fact]
    public void DragAndScaleDragsScalesRotatesAndDestroysAStickerLeftOutside()
    {
        DragAndScale.dragRect = null;
        new GameObject("Canvas").AddComponent<RectTransform>().sizeDelta = new Vector2(6, 6);
        GameObject sticker = Body("sticker", 0, 0, typeof(DragAndScale));
        SpriteRenderer sr = sticker.GetComponent<SpriteRenderer>();

        DragAndScale.usefull = false;
        Press(0, 0);
        Assert.Equal(1f, sr.color.a);
        Release();
        DragAndScale.usefull = true;
        Press(0, 0);
        Assert.Equal(0.8f, sr.color.a, 3);
        Assert.Equal(1.03f, sticker.transform.localScale.x, 3);

        // Two fingers: one turns a quarter about the other, then they spread 150 px at a time.
        Touch a = new Touch { position = new Vector2(400, 500), phase = TouchPhase.Moved };
        Touch b = new Touch { position = new Vector2(600, 500), deltaPosition = new Vector2(-200, 200), phase = TouchPhase.Moved };
        Host.SetTouches(a, b);
        Host.Step();
        Assert.Equal(90f, sticker.transform.eulerAngles.z, 1);
        b.phase = TouchPhase.Stationary;
        for (int i = 0; i < 14; i++)
        {
            b.position += new Vector2(150, 0);
            Host.SetTouches(a, b);
            Host.Step();
            Host.Step();
        }
        Assert.InRange(sticker.transform.localScale.x, 2.5f, 2.75f);
        Host.SetTouches();

        MoveTo(0.5f, 0);
        MoveTo(1, 0);
        Assert.Equal(new Vector2(1, 0), (Vector2)sticker.transform.position);
        Release();
        Assert.Equal(1f, sr.color.a);
        Assert.Equal(0f, sticker.transform.position.z);

        Press(1, 0);
        MoveTo(2, 0);
        MoveTo(4, 0);
        Assert.True(sticker == null);
        Release();
        Assert.Empty(Debug.errors);
    }
    [Fact]
    public void UITouchScaleSquashesOnPressAndClicksWithItsSoundUnlessTheButtonIsOff()
    {
        GameObject go = new GameObject("BtnPlay", typeof(Image), typeof(Button), typeof(UITouchScale));
        UITouchScale touch = go.GetComponent<UITouchScale>();
        int downs = 0, clicks = 0;
        touch.onTouchDown.AddListener(() => downs++);
        touch.onTouchClick.AddListener(() => clicks++);
        Host.Step();
        PointerEventData e = new PointerEventData(null);
        touch.OnPointerDown(e);
        Host.Run(0.12f);
        Assert.True(go.transform.localScale.x > 1.08f && go.transform.localScale.y < 0.92f);
        touch.OnPointerClick(e);
        Assert.Equal((1, 1), (downs, clicks));
        AudioSource played = GameObject.Find("[AudioManager]").GetComponent<AudioSource>();
        Assert.Equal("button_common", played.clip.name);
        Assert.True(played.isPlaying);
        Host.Run(1f);
        Assert.Equal(Vector3.one, go.transform.localScale);

        go.GetComponent<Button>().interactable = false;
        touch.OnPointerDown(e);
        touch.OnPointerClick(e);
        Assert.Equal((1, 1), (downs, clicks));
    }

    [Fact]
    public void PressSwitchPressesClicksAndReleasesOverItsColliderButNotThroughUI()
    {
        PressSwitch sw = Body("switch", 0, 0, typeof(PressSwitch)).GetComponent<PressSwitch>();
        sw.layerMask = 1;
        List<string> got = new List<string>();
        sw.onPress.AddListener(() => got.Add("press"));
        sw.onClick.AddListener(() => got.Add("click"));
        sw.onRelease.AddListener(() => got.Add("release"));
        Press(0, 0);
        Release();
        Press(0, 0);
        MoveTo(2, 0);
        Release();
        Assert.Equal(new[] { "press", "click", "release", "press", "release" }, got);

        Image overlay = new GameObject("Panel").AddComponent<Image>();
        overlay.rectTransform.sizeDelta = new Vector2(1000, 1000);
        overlay.transform.position = new Vector3(500, 500, 0);
        Press(0, 0);
        Release();
        Assert.Equal(5, got.Count);
    }
    [Fact]
    public void SpriteTouchLockOpensTheVideoUnlockWhileLockedReleasesLongPressesAndThenClicks()
    {
        new GameObject("Canvas").tag = "Canvas";
        PlayerPrefs.SetString("lock_tree", DateTime.Now.AddHours(-25).Ticks.ToString());
        GameObject tree = Body("tree", 0, 0, typeof(SpriteTouchLock));
        SpriteTouchLock lk = tree.GetComponent<SpriteTouchLock>();
        lk.lockType = SpriteTouchLock.LockType.Video;
        lk.id = "lock_tree";
        lk.layerMask = 1;
        lk.adUnlockSprite = Blank();
        int clicks = 0, ups = 0;
        lk.onClick.AddListener(() => clicks++);
        lk.onUp.AddListener(() => ups++);
        Host.Step();
        Assert.Equal(lk.adUnlockSprite, tree.transform.Find("lockSprite").GetComponent<SpriteRenderer>().sprite);

        Press(0, 0);
        Host.Run(1f);
        Release();
        Assert.Equal(1, ups);
        Assert.False(IapPopUp.Instance);

        Tap(At(0, 0));
        WatchVideoInPopup();
        Assert.Null(tree.transform.Find("lockSprite"));
        Assert.NotNull(tree.transform.Find("IconParticle(Clone)"));
        Assert.True(UnlockManager.instance.GetSpriteUnlockStatus(lk));
        Assert.Equal(0, clicks);
        Tap(At(0, 0));
        Assert.Equal((1, 3), (clicks, ups));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ToolIconButtonShowsItsLockOverlayUntilTheVideoUnlocksItsToggle()
    {
        new GameObject("Canvas").tag = "Canvas";
        GameObject icon = new GameObject("brush", typeof(Image), typeof(Toggle), typeof(ToolIconButton));
        ToolIconButton tool = icon.GetComponent<ToolIconButton>();
        tool.lockType = ToolIconButton.LockType.Video;
        tool.id = "tool_brush";
        tool.adUnlockSprite = Blank();
        int used = 0;
        tool.onClickEvent.AddListener(() => used++);
        Host.Step();
        Image overlay = icon.transform.Find("lockImg").GetComponent<Image>();
        Assert.Equal(tool.adUnlockSprite, overlay.sprite);
        Assert.False(overlay.raycastTarget);

        PointerEventData e = new PointerEventData(null);
        Toggle toggle = icon.GetComponent<Toggle>();
        toggle.OnPointerClick(e);
        tool.OnPointerClick(e);
        Assert.False(toggle.isOn);
        WatchVideoInPopup();
        Assert.Null(icon.transform.Find("lockImg"));
        Assert.Equal(0, used);
        toggle.OnPointerClick(e);
        tool.OnPointerClick(e);
        Assert.Equal(1, used);
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(tool));
        Assert.Empty(Debug.errors);
    }
    [Fact]
    public void SpriteDragLineAndRectKeepTheDraggedSpriteOnTheSegmentAndInTheRect()
    {
        SpriteDragLine line = Body("bead", 0, 0, typeof(SpriteDrag), typeof(SpriteDragLine)).GetComponent<SpriteDragLine>();
        line.dragStartPos = new GameObject("start").transform;
        line.dragEndPos = new GameObject("end").transform;
        line.dragEndPos.position = new Vector3(4, 2, 0);
        Press(0, 0);
        MoveTo(6, 3);
        Near(new Vector3(4, 2, 0), line.transform.position);
        MoveTo(2, 3);
        Near(new Vector3(2, 1, 0), line.transform.position);
        Release();

        SpriteDragRect rect = Body("card", 0, -3, typeof(SpriteDrag), typeof(SpriteDragRect)).GetComponent<SpriteDragRect>();
        (rect.leftBottom = new GameObject("lb").transform).position = new Vector3(-1, -4, 0);
        (rect.rightTop = new GameObject("rt").transform).position = new Vector3(1, -2, 0);
        Press(0, -3);
        MoveTo(0.5f, -2.5f);
        MoveTo(3, -3);
        Near(new Vector3(0.5f, -2.5f, 0), rect.transform.position);
        Release();
    }

    [Fact]
    public void ScrollHelperAndButtonsScrollTheirListsWhileTheScreenIsLocked()
    {
        EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
        RectTransform view = new GameObject("Viewport").AddComponent<RectTransform>();
        view.sizeDelta = new Vector2(800, 600);
        RectTransform content = new GameObject("Content").AddComponent<RectTransform>();
        content.SetParent(view);
        content.sizeDelta = new Vector2(2000, 1500);

        ScrollRectHelper.instance.ScrollToLeft(view, content, 1f);
        Assert.Equal(-1200f, content.anchoredPosition.x);
        Host.Run(0.5f);
        Assert.InRange(content.anchoredPosition.x, -650f, -550f);
        Assert.False(events.enabled);
        Host.Run(0.6f);
        Assert.Equal(0f, content.anchoredPosition.x);
        Assert.True(events.enabled);
        ScrollRectHelper.instance.ScrollToTop(view, content, 1f);
        Host.Run(1.1f);
        Assert.Equal(-900f, content.anchoredPosition.y);
        ScrollRectHelper.instance.ScrollOffsetY(view, content, 10, 1f);
        Host.Run(1.1f);
        Assert.InRange(content.anchoredPosition.y, -900f + 250, -900f + 350);

        ScrollRect list = new GameObject("List").AddComponent<ScrollRect>();
        ScrollButtonController[] buttons = new ScrollButtonController[3];
        ScrollButtonController.Direction[] dirs = { ScrollButtonController.Direction.UpBtn, ScrollButtonController.Direction.DownBtn, ScrollButtonController.Direction.RightBtn };
        for (int i = 0; i < 3; i++)
        {
            buttons[i] = NewButton("Btn" + i).gameObject.AddComponent<ScrollButtonController>();
            buttons[i].scrollRect = list;
            buttons[i].direction = dirs[i];
            buttons[i].disX = buttons[i].disY = 0.25f;
        }
        Host.Step();
        Click(buttons[1].GetComponent<Button>());
        Click(buttons[2].GetComponent<Button>());
        Host.Run(0.5f);
        Assert.Equal((1f, 0.25f), (list.verticalNormalizedPosition, list.horizontalNormalizedPosition));
        Click(buttons[0].GetComponent<Button>());
        Host.Run(0.5f);
        Assert.Equal(0.75f, list.verticalNormalizedPosition, 3);
    }

    [Fact]
    public void ProgressBarFillsUpToTheValueOverTheTimeAndNeverBack()
    {
        ProgressBar bar = new GameObject("Bar").AddComponent<ProgressBar>();
        bar.bar = new GameObject("Fill").AddComponent<Image>();
        Host.Step();
        Assert.Equal(Image.Type.Filled, bar.bar.type);
        bar.SetProgressValue(1f, 0.6f);
        Host.Run(0.5f);
        Assert.InRange(bar.bar.fillAmount, 0.27f, 0.33f);
        Host.Run(0.6f);
        Assert.Equal(0.6f, bar.bar.fillAmount, 1);
        bar.SetProgressValue(1f, 0.2f);
        Host.Run(1f);
        Assert.Equal(0.6f, bar.progress, 1);
    }

    [Fact]
    public void InteractionUtileSwitchesDragsTouchesCollidersAndAButtonForAWhile()
    {
        GameObject tool = Body("tool", 0, 0, typeof(SpriteDrag));
        GameObject ball = Body("ball", 0, 3, typeof(SpriteTouch));
        ball.transform.SetParent(tool.transform);
        InteractionUtile ui = InteractionUtile.instance;
        ui.DisableDragAndCollider(tool);
        ui.DisableTouches(tool);
        Press(0, 0);
        MoveTo(1, 0);
        Release();
        Near(Vector3.zero, tool.transform.position);
        Assert.False(ball.GetComponent<SpriteTouch>().enabled);

        ui.EnableDragAndCollider(tool);
        ui.EnableTouches(tool);
        Press(0, 0);
        MoveTo(1, 0);
        Release();
        Near(new Vector3(1, 0, 0), tool.transform.position);
        Assert.True(ball.GetComponent<SpriteTouch>().enabled);
        ui.DisableBoxColliders(tool);
        Assert.False(ball.GetComponent<BoxCollider2D>().enabled);
        ui.EnableBoxCollider(tool);
        Assert.True(ball.GetComponent<BoxCollider2D>().enabled);
        ui.DisableTouchAndCollider(new GameObject("plain"));

        Button btn = NewButton("BtnOk");
        ui.DisableButton(btn, 1f);
        Host.Run(0.9f);
        Assert.False(btn.interactable);
        Host.Run(0.2f);
        Assert.True(btn.interactable);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void OverlaysStackLoadingOpensAndTheHintFingerMovesHidesAndStops()
    {
        BlockLayer.Show();
        BlockLayer.Show("BlockLayer");
        BlockLayer.Remove();
        Host.Step();
        Assert.Null(GameObject.Find("BlockLayer(Clone)"));
        BlockLayer.Remove(0.5f);
        Host.Run(0.4f);
        Assert.NotNull(GameObject.Find("BlockLayer2(Clone)"));
        Host.Run(0.2f);
        Assert.Null(GameObject.Find("BlockLayer2(Clone)"));

        Loading loading = Loading.Create();
        Assert.Equal(1.2f, loading.transform.Find("Content/Bg").localScale.y, 3);

        Transform finger = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Finger/finger")).transform;
        SpriteRenderer hand = finger.GetComponentInChildren<SpriteRenderer>();
        FingerScript.doMoveFinger(finger, new Vector3(0, 0, 5), new Vector3(2, 0, 0), 1f);
        Host.Run(0.5f);
        Assert.True(hand.enabled);
        Near(new Vector3(1, 0, 0), finger.position);
        Host.Run(0.6f);
        Assert.False(hand.enabled);
        Near(Vector3.zero, finger.position);
        Host.Run(2.4f); // the hint repeats after two seconds
        Near(new Vector3(1, 0, 0), finger.position);
        FingerScript.HideFinger(finger.gameObject);
        Host.Run(1f);
        Assert.False(finger.gameObject.activeSelf);
        Near(new Vector3(1, 0, 0), finger.position);
        Assert.Empty(Debug.errors);
    }
}
