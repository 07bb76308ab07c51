/*
 * Tests of the framework pieces the levels build on: ScheduleManager's timed callbacks,
 * Messenger's named events, PaintCompleteChecker's coverage, and the preloading done by
 * BasePageManager and BaseView. Each test drives the host clock with Host.Run or Host.Step, then
 * checks times read from Time.time, counters, or whether loaded assets still exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The rules of the game's own framework classes that the jobs rest on.</summary>
public class FrameworkRuleTests : GameTest
{
    [Fact]
    public void ScheduleRunsOnceAfterTheDelayRepeatsEveryIntervalAndStopsOnUnSchedule()
    {
        List<float> once = new List<float>(), repeated = new List<float>();
        UnityAction tick = () => repeated.Add(Time.time);
        ScheduleManager.Schedule(() => once.Add(Time.time), 1f);
        // Delay 2, repeating every 3: it runs at about 2, 5 and 8 s, so 3 runs fit in 9.5 s; the
        // one-shot runs once near 1 s.
        ScheduleManager.Schedule(tick, 2f, true, 3f);

        Host.Run(9.5f);
        Assert.Single(once);
        // The upper bounds leave room for the host's frame step.
        Assert.InRange(once[0], 1f, 1.05f);
        Assert.Equal(3, repeated.Count);
        Assert.InRange(repeated[0], 2f, 2.05f);
        Assert.InRange(repeated[2] - repeated[1], 2.95f, 3.05f);

        // Removal goes by the same delegate instance, so tick is kept in a variable; the one-shot
        // lambda could not be removed this way.
        ScheduleManager.UnSchedule(tick);
        Host.Run(6f);
        Assert.Equal(3, repeated.Count);
    }

    [Fact]
    public void UnScheduleAllCancelsEveryPendingCallback()
    {
        int runs = 0;
        ScheduleManager.Schedule(() => runs++, 0.5f);
        ScheduleManager.Schedule(() => runs++, 1f, true, 1f);
        // Called before any time passes, so neither the one-shot nor the repeating callback may
        // run even once.
        ScheduleManager.UnScheduleAll();
        Host.Run(3f);
        Assert.Equal(0, runs);
    }

    [Fact]
    public void MessengerRunsEachHandlerOfTheNameUntilItIsRemoved()
    {
        int first = 0, second = 0;
        UnityAction a = () => first++, b = () => second++;
        Messenger.AddListener("TEST_EVENT", a);
        Messenger.AddListener("TEST_EVENT", b);
        Messenger.DispatchEvent("TEST_EVENT");
        // A name with no handlers reaches neither a nor b.
        Messenger.DispatchEvent("OTHER_EVENT");
        Assert.Equal(1, first);
        Assert.Equal(1, second);

        Messenger.RemoveListener("TEST_EVENT", a);
        Messenger.DispatchEvent("TEST_EVENT");
        Assert.Equal(1, first);
        Assert.Equal(2, second);
        // Leaves none of this test's handlers on the static Messenger.
        Messenger.RemoveListener("TEST_EVENT", b);
    }

    [Fact]
    public void CheckerProgressIsTheShareOfItsAreaTheStrokesCovered()
    {
        GameObject camGo = new GameObject("Main Camera");
        camGo.tag = "MainCamera";
        camGo.transform.position = new Vector3(0, 0, -10);
        Camera cam = camGo.AddComponent<Camera>();
        GameObject wall = new GameObject("wall");
        // 100x100 pixels at 100 per unit make one unit; scaled by 2, the sprite spans -1..1 in x
        // and y in front of the camera at z -10.
        wall.transform.localScale = new Vector3(2, 2, 1);
        Texture2D tex = new Texture2D(100, 100);
        Color[] opaque = new Color[100 * 100];
        // Opaque pixels, so the whole sprite counts as area to cover.
        for (int i = 0; i < opaque.Length; i++) opaque[i] = Color.gray;
        tex.SetPixels(opaque);
        tex.Apply();
        wall.AddComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
        PaintCompleteChecker checker = wall.AddComponent<PaintCompleteChecker>();

        // Rows from x -1 to 0 cover the left half; the range allows for the width of the strokes
        // at the middle and the edges.
        Scribble(checker, cam, -1f, 0f);
        Assert.InRange(checker.Progress, 0.45f, 0.6f);
        Scribble(checker, cam, 0f, 1f);
        Assert.True(checker.Progress > 0.98f);

        checker.Reset();
        Assert.Equal(0f, checker.Progress);
    }

    /// <summary>Preload entries: a texture, a sprite and a sprite folder from Resources, a Resources
    /// folder with no sprites, and a packaged picture.</summary>
    internal static BasePageManager.Asset[] Preloads()
    {
        BasePageManager.AssetPath res = BasePageManager.AssetPath.Resources;
        return new[]
        {
            new BasePageManager.Asset { path = "blank", folder = res, type = BasePageManager.AssetType.Texture2D },
            new BasePageManager.Asset { path = "blank", folder = res, type = BasePageManager.AssetType.Sprite },
            new BasePageManager.Asset { path = "hourglass", folder = res, type = BasePageManager.AssetType.Sprites },
            new BasePageManager.Asset { path = "Music/Vo", folder = res, type = BasePageManager.AssetType.Sprites },
            new BasePageManager.Asset { path = "game/Stage1/pupil_02.png", type = BasePageManager.AssetType.Sprite },
        };
    }

    [Fact]
    public void PagesAndViewsPreloadEveryEntryAndDestroyOnlyWhatTheyMade()
    {
        Texture2D blank = Resources.Load<Texture2D>("blank");
        Sprite[] glass = Resources.LoadAll<Sprite>("hourglass");
        BasePageManager page = new GameObject("page").AddComponent<BasePageManager>();
        BaseView view = new GameObject("view").AddComponent<BaseView>();
        page.preLoadTextures = view.preLoadTextures = Preloads();
        page.StartPreLoad();
        view.StartPreLoad();
        Host.Run(0.5f);
        Assert.True(page.preLoaded);
        Assert.True(view.isPreloaded);
        // made is the view's own texture of the packaged picture; shared is the entry in
        // BasePageManager's static table.
        Texture2D made = view.loadedTexture2D["game/Stage1/pupil_02.png"];
        Texture2D shared = BasePageManager.loadedTexture2D["game/Stage1/pupil_02.png"];

        Object.Destroy(page.gameObject);
        Object.Destroy(view.gameObject);
        Host.Step();
        // Unity's bool conversion is false for a destroyed object: the packaged textures go with
        // their owners, while Resources assets loaded earlier stay.
        Assert.False(made || shared);
        Assert.True(blank && Resources.Load<Sprite>("blank") && glass[0] && glass[0].texture);
        Assert.Empty(Debug.errors);
    }

    static void Scribble(PaintCompleteChecker checker, Camera cam, float fromX, float toX)
    {
        // y runs from -1 to 1 in steps of 0.05, about 41 rows, each a two-point stroke closed by
        // EndDraw.
        for (float y = -1f; y <= 1f; y += 0.05f)
        {
            checker.Drawing(cam.WorldToScreenPoint(new Vector3(fromX, y, 0)), null);
            checker.Drawing(cam.WorldToScreenPoint(new Vector3(toX, y, 0)), null);
            checker.EndDraw();
        }
    }
}
