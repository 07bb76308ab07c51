using System;
using System.Collections.Generic;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static ItemType;

/// <summary>Item and scene locks, the mini and main stores, and purchases the billing reports.</summary>
public class StoreLockTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance per test, so this resets the shared statics before each one:
    /// locks on, no store showing, drag and scale usable, no network and an empty Java call log.
    /// </summary>
    public StoreLockTests()
    {
        GameData.enableLock = true;
        StoreUI.showing = false;
        DragAndScale.usefull = true;
        PluginManager.netAvailable = false;
        AndroidJavaObject.calls.Clear();
    }

    /// <summary>A scene's level controller whose start the test can read.</summary>
    class SceneLayer : BaseLayer
    {
        /// <summary>
        /// True only once the level is both unlocked and started; an unlocked level that has not
        /// started still reads false.
        /// </summary>
        public bool Started { get { return gameUnlocked && gameStarted; } }
    }

    static PluginManager Plugin { get { return PluginManager.Instance; } }
    static IapManagerBase Iap { get { return IapManagerBase.instance; } }

    static Transform Canvas(string name)
    {
        return new GameObject(name, typeof(RectTransform)).transform;
    }

    static void Press(Component c)
    {
        Click(c.GetComponent<Button>());
    }

    static bool Locked(Component item)
    {
        // A lock is read from the presence of a child named "[LOCK]", not from a flag, so an
        // unlock shows up as that child being gone.
        return item.transform.Find("[LOCK]") != null;
    }

    static bool Buying(string id)
    {
        // Matches the exact recorded Java call, so the pack id must match exactly, for example
        // "IAPID_ALL".
        return AndroidJavaObject.calls.Contains("com.pay.Paymanager.gameBuy(" + id + ")");
    }

    /// <summary>A list item as the scenes make it: the handle, its pop canvas and tap, then InitLock.</summary>
    static T Item<T>(ItemType type, int idx, bool deco, Transform pop, List<GameObject> applied) where T : ClickHandle
    {
        GameObject go = new GameObject(type + "_" + idx, typeof(RectTransform));
        // Scroll-list items are driven by a Toggle and all other handles by a Button, which is why
        // the tests click the Toggle of a ScrollRectItemClickHandle.
        if (typeof(T) == typeof(ScrollRectItemClickHandle)) go.AddComponent<Toggle>(); else go.AddComponent<Button>();
        T handle = go.AddComponent<T>();
        handle.popCanvas = pop;
        // Each tap that gets through appends the item's object to applied, so applied lists
        // exactly the items that were applied.
        handle.OnClick = applied.Add;
        // popCanvas is set before InitLock because a locked tap opens the mini store under that
        // canvas.
        handle.InitLock(type, idx, deco);
        return handle;
    }

    [Fact]
    public void OddItemsAreLockedADecorationUnlocksForADayOnARewardAndOthersOpenTheMiniStore()
    {
        Transform shop = Canvas("ShopCanvas");
        List<GameObject> applied = new List<GameObject>();
        ButtonClickHandle free = Item<ButtonClickHandle>(eGraffiti, 0, true, shop, applied);
        ButtonClickHandle deco = Item<ButtonClickHandle>(eGraffiti, 1, true, shop, applied);
        ScrollRectItemClickHandle brow = Item<ScrollRectItemClickHandle>(eMakeupBrow, 1, false, shop, applied);
        // One step lets the handles put on their lock overlays; index 0 stays open while index 1
        // of both types is locked.
        Host.Step();
        Assert.False(Locked(free));
        Assert.True(Locked(deco));
        Assert.True(Locked(brow));

        Press(free);
        // Without a ready ad, pressing the locked decoration does nothing: applied keeps only the
        // free item and no unlock time is stored.
        Press(deco);
        Assert.Equal(new[] { free.gameObject }, applied);
        Assert.True(Locked(deco));
        // The unlock time is stored under the type name plus index + 1, so item 1 of eGraffiti
        // uses "eGraffiti_2".
        Assert.False(PlayerPrefs.HasKey("eGraffiti_2"));

        Plugin.rewardAdReady = true;
        Host.Run(1.1f);
        // With an ad ready, this press starts a rewarded ad, and the lock holds until
        // FinishAd(true) reports that it was watched.
        Press(deco);
        Assert.True(Locked(deco));
        Plugin.FinishAd(true);
        Host.Step();
        Assert.False(Locked(deco));
        // The key holds DateTime.Now.Ticks as a string, so an age under one minute shows it was
        // written at the moment of the reward.
        long age = DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("eGraffiti_2"));
        Assert.InRange(age, 0, TimeSpan.TicksPerMinute);
        Press(deco);
        Assert.Equal(deco.gameObject, applied[1]);
        // the next launch keeps it open until the day has passed
        UnityEngine.Object.DestroyImmediate(Iap.gameObject);
        Assert.True(Iap.CheckRights(eGraffiti, 1));
        // Backdating the stored time by 25 hours puts it past one day, so after another relaunch
        // CheckRights turns false.
        PlayerPrefs.SetString("eGraffiti_2", (DateTime.Now.Ticks - TimeSpan.FromHours(25).Ticks).ToString());
        UnityEngine.Object.DestroyImmediate(Iap.gameObject);
        Assert.False(Iap.CheckRights(eGraffiti, 1));
        Assert.Null(shop.GetComponentInChildren<MiniStoreUI>());

        // A locked non-decoration item opens the mini store under the pop canvas instead, and it
        // stays locked.
        Click(brow.GetComponent<Toggle>());
        Host.Step();
        Assert.NotNull(shop.GetComponentInChildren<MiniStoreUI>());
        Assert.True(Locked(brow));

        // With locks off, CheckRights grants any item and InitLock returns false; the flag is
        // restored afterwards.
        GameData.enableLock = false;
        Assert.True(Iap.CheckRights(eMakeupBrow, 1));
        Assert.False(Item<ButtonClickHandle>(eStageBack, 3, true, shop, applied).InitLock(eStageBack, 3));
        GameData.enableLock = true;
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TouchPressAndColliderHandlesOpenTheMiniStoreOnALockedPressEvenForDecorations()
    {
        // A main camera is needed so that screen taps are turned into hits on the 2D colliders.
        MakeMainCamera();
        Transform pop = Canvas("PopCanvas");
        List<GameObject> downs = new List<GameObject>();
        GameObject left = new GameObject("sprite", typeof(BoxCollider2D), typeof(SpriteTouch));
        SpriteTouchClickHandle touch = left.AddComponent<SpriteTouchClickHandle>();
        touch.popCanvas = pop;
        touch.onTouchDown = downs.Add;
        touch.InitLock(eGraffitiPattern, 1, true);
        GameObject right = new GameObject("switch", typeof(BoxCollider2D), typeof(PressSwitch));
        right.transform.position = new Vector3(2, 0, 0);
        // A mask of -1 lets the switch's raycast hit every layer.
        right.GetComponent<PressSwitch>().layerMask = -1;
        PressSwitchClickHandle press = right.AddComponent<PressSwitchClickHandle>();
        press.popCanvas = pop;
        press.onTouchDown = downs.Add;
        press.InitLock(eRehearse, 1, true);
        ColliderHandle shovel = Item<ColliderHandle>(eGraffitiC, 1, true, pop, downs);
        Host.Step();

        // The three locked handles in turn, namely the tap on the sprite, the tap on the switch
        // and the shovel press, must each open a mini store without the tools button, even though
        // all three are decorations.
        foreach (Action act in new Action[] { () => Tap(new Vector3(384, 568, 0)), () => Tap(new Vector3(611, 568, 0)), () => Press(shovel) })
        {
            act();
            Host.Step();
            MiniStoreUI store = pop.GetComponentInChildren<MiniStoreUI>();
            Assert.False(store.transform.Find("Container/BtnBuyTools").gameObject.activeSelf);
            Click(store, "Container/BtnClose");
            // 0.6 s lets the closed store go, so the next pass finds the newly opened store and
            // not the old one.
            Host.Run(0.6f);
        }

        // With locks off, the same three inputs reach onTouchDown in order.
        GameData.enableLock = false;
        Tap(new Vector3(384, 568, 0));
        Tap(new Vector3(611, 568, 0));
        Press(shovel);
        Assert.Equal(new[] { left, right, shovel.gameObject }, downs);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ALockedSceneShowsItsLockThenTheMiniStoreAndABoughtPackStartsTheGame()
    {
        // The EventSystem is watched because input is switched off while the scene lock is being
        // shown.
        EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
        // PayMonoBehaviour must exist for the reported purchase to reach the store and the lock.
        new GameObject().AddComponent<PayMonoBehaviour>();
        Transform canvasLock = Canvas("CanvasLock");
        GameObject btnMap = new GameObject("BtnMap");
        btnMap.SetActive(false);
        ModuleUI module = new GameObject("ModuleUI").AddComponent<ModuleUI>();
        module.sceneName = "Graffiti";
        module.btnMap = btnMap;
        SceneLayer game = new GameObject("Graffiti").AddComponent<SceneLayer>();
        module.game = game;

        // After 0.5 s the lock is the first child of CanvasLock, the map button is shown and input
        // is off, but no store is open yet.
        Host.Run(0.5f);
        Transform shopLock = canvasLock.GetChild(0);
        Assert.True(Locked(shopLock));
        Assert.True(btnMap.activeSelf);
        Assert.False(events.enabled);
        Assert.Null(canvasLock.GetComponentInChildren<MiniStoreUI>());
        // By 1.1 s input is back on and the mini store opens by itself.
        Host.Run(0.6f);
        Assert.True(events.enabled);
        MiniStoreUI store = canvasLock.GetComponentInChildren<MiniStoreUI>();
        Click(store, "Container/BtnClose");
        Host.Run(1f);
        Assert.True(store == null);
        Press(shopLock);
        Host.Run(0.6f);
        store = canvasLock.GetComponentInChildren<MiniStoreUI>();
        Assert.NotNull(store);
        Assert.False(game.Started);

        // Buying IAPID_FOODS unlocks "Graffiti". The level starts, the map button hides, the lock
        // image fades to alpha 0 and its "[LOCK]" child goes, and the store closes; a second later
        // the lock object itself is deactivated.
        AndroidJavaObject.ReportPurchase("IAPID_FOODS");
        Host.Run(0.6f);
        Assert.True(game.Started);
        Assert.False(btnMap.activeSelf);
        Assert.Equal(0f, shopLock.GetComponent<Image>().color.a);
        Assert.False(Locked(shopLock));
        Assert.True(store == null);
        Host.Run(1f);
        Assert.False(shopLock.gameObject.activeSelf);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AFreeSceneStartsAtOnceWithoutLockOrStore()
    {
        Transform canvasLock = Canvas("CanvasLock");
        GameObject btnMap = new GameObject("BtnMap");
        ModuleUI module = new GameObject("ModuleUI").AddComponent<ModuleUI>();
        module.sceneName = "MakeUp";
        module.btnMap = btnMap;
        SceneLayer game = new GameObject("MakeUp").AddComponent<SceneLayer>();
        module.game = game;

        // A free scene needs only one step to start, and it never adds a lock child or opens a
        // store.
        Host.Step();
        Assert.True(game.Started);
        Assert.False(btnMap.activeSelf);
        Host.Run(1.5f);
        Assert.Equal(0, canvasLock.childCount);
        Assert.Null(UnityEngine.Object.FindObjectOfType<MiniStoreUI>());
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheStoresOpenScaledInOnceAskTheBillingAndClose()
    {
        Transform shop = Canvas("ShopCanvas");
        UIManager.ShowMiniStoreUI(shop, null, false);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip.name == "side bar open" && s.isPlaying);
        Host.Step();
        // A second call while a store is already showing still leaves exactly one mini store.
        UIManager.ShowMiniStoreUI(shop, null, false);
        Host.Run(1f);
        MiniStoreUI mini = Assert.Single(shop.GetComponentsInChildren<MiniStoreUI>());
        // The scale-in settles at 0.9; the restore button stays hidden, and drag and scale are off
        // while the store is up.
        Assert.Equal(0.9f, mini.transform.localScale.x, 3);
        Assert.False(mini.transform.Find("Container/BtnRestore").gameObject.activeSelf);
        Assert.False(DragAndScale.usefull);

        // Each buy button calls gameBuy with its pack id. Without a billing report the store stays
        // open and no rights change.
        Click(mini, "Container/BtnBuyFull");
        Click(mini, "Container/BtnBuyTools");
        Click(mini, "Container/BtnBuyDeco");
        Assert.True(Buying("IAPID_ALL") && Buying("IAPID_FOODS") && Buying("IAPID_ITEMS"));
        Host.Run(1f);
        Assert.True(mini != null);
        Assert.False(Iap.CheckRights(eGraffiti, 1));

        // The main-shop button fires the "out" trigger, and 0.6 s later the mini store is gone and
        // the main store is open.
        Click(mini, "Container/BtnMainShop");
        Assert.Contains("out", mini.GetComponent<Animator>().triggers);
        Host.Run(0.6f);
        Assert.True(mini == null);
        MainStoreUI main = Assert.Single(shop.GetComponentsInChildren<MainStoreUI>());
        Assert.False(main.transform.Find("Container/BtnNoADs").gameObject.activeSelf);

        Click(main, "Container/BtnClose");
        Host.Run(0.6f);
        Assert.True(main == null);
        // Closing the last store turns drag and scale back on and clears StoreUI.showing.
        Assert.True(DragAndScale.usefull);
        Assert.False(StoreUI.showing);

        new GameObject().AddComponent<PayMonoBehaviour>();
        // A pack already owned makes the main store's deco button show the toast string instead of
        // calling billing, so the cleared call log stays empty.
        AndroidJavaObject.ReportPurchase("IAPID_ITEMS");
        AndroidJavaObject.calls.Clear();
        UIManager.ShowMainStoreUI(shop);
        main = shop.GetComponentInChildren<MainStoreUI>();
        // The main store's Container starts at zero scale and grows to 0.9 within a second.
        Assert.Equal(Vector3.zero, main.transform.Find("Container").localScale);
        Host.Run(1f);
        Assert.Equal(0.9f, main.transform.Find("Container").localScale.x, 3);
        Click(main, "Container/BtnBuyDeco");
        Assert.Empty(AndroidJavaObject.calls);
        Assert.Equal("你已购买该礼包", Plugin.internalSDk.toasts[^1]);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AMiniStoreRewardUnlocksTheTappedItemAndReplaysItsTap()
    {
        Transform shop = Canvas("ShopCanvas");
        List<GameObject> applied = new List<GameObject>();
        ScrollRectItemClickHandle item = Item<ScrollRectItemClickHandle>(eMakeupMouth, 3, false, shop, applied);
        // the MakeUp scene applies a tapped item only with rights, else marks the tap
        item.OnClick = go =>
        {
            if (Iap.CheckRights(eMakeupMouth, 3)) applied.Add(go); else item.clicked = true;
        };
        Host.Step();
        Click(item.GetComponent<Toggle>());
        Host.Step();
        MiniStoreUI store = shop.GetComponentInChildren<MiniStoreUI>();
        Assert.Empty(applied);

        // the store's free button, once shown, plays a rewarded ad
        store.transform.Find("Container/BtnGetitFree").gameObject.SetActive(true);
        Plugin.rewardAdReady = true;
        Click(store, "Container/BtnGetitFree");
        // The reward removes the lock and replays the tap. Because clicked was set by the first
        // tap, OnClick runs again, this time with rights, so the item is applied; the store closes
        // and drag comes back.
        Plugin.FinishAd(true);
        Host.Step();
        Assert.Empty(Debug.errors);
        Assert.False(Locked(item));
        Assert.Equal(new[] { item.gameObject }, applied);
        Assert.True(store == null);
        Assert.True(DragAndScale.usefull);
    }

    [Fact]
    public void APurchaseOrRestoreTheBillingReportsOpensThatPacksLocksAndClosesTheStore()
    {
        new GameObject().AddComponent<PayMonoBehaviour>();
        Transform shop = Canvas("ShopCanvas");
        List<GameObject> applied = new List<GameObject>();
        ButtonClickHandle brow = Item<ButtonClickHandle>(eMakeupBrow, 1, false, shop, applied);
        Host.Step();
        Press(brow);
        Host.Run(1f);
        MiniStoreUI store = shop.GetComponentInChildren<MiniStoreUI>();

        // A failed payment changes nothing: the item stays locked, the store stays open and no
        // pack key is written.
        AndroidJavaObject.ReportPayFail("cancelled");
        Host.Run(1f);
        Assert.True(Locked(brow) && store != null);
        Assert.False(PlayerPrefs.HasKey("IAPID_ITEMS"));

        // A purchase stores 1 under the pack id and toasts success; the store then closes and the
        // item opens.
        AndroidJavaObject.ReportPurchase("IAPID_ITEMS");
        Assert.Equal(1, PlayerPrefs.GetInt("IAPID_ITEMS"));
        Assert.Equal("礼包购买成功", Plugin.internalSDk.toasts[^1]);
        Host.Run(0.6f);
        Assert.False(Locked(brow));
        Assert.True(store == null);
        // IAPID_ITEMS covers eGraffitiAerosol item 9 but not eShop item 1, and it does not remove
        // ads; only IAPID_NO_ADS does.
        Assert.True(Iap.CheckRights(eGraffitiAerosol, 9));
        Assert.False(Iap.CheckRights(eShop, 1));
        Assert.False(Plugin.IsAdRemovedByIAP);
        Press(brow);
        Assert.Equal(new[] { brow.gameObject }, applied);

        AndroidJavaObject.ReportPurchase("IAPID_NO_ADS");
        Assert.True(Plugin.IsAdRemovedByIAP);

        // A restore with no ids alerts that none were found. Restoring IAPID_FOODS stores it and
        // grants eShop item 1.
        Plugin.ReportRestore();
        Assert.Equal("No purchase record has been found.", Plugin.internalSDk.alerts[^1]);
        Plugin.ReportRestore("IAPID_FOODS");
        Assert.Equal("Your content has been restored!", Plugin.internalSDk.alerts[^1]);
        Assert.Equal(1, PlayerPrefs.GetInt("IAPID_FOODS"));
        Assert.True(Iap.CheckRights(eShop, 1));
        Assert.Empty(Debug.errors);
    }
}
