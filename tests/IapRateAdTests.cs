/*
 * Tests the in-app purchase popup, the unlock flags, the rate-us popups and the interstitial shown
 * on resume. Purchases are driven through PluginManager.ReportPurchase and ads through FinishAd
 * and the adReady and rewardAdReady flags. The constructor starts every test with the network off,
 * and tests turn it on where they need it. Unlock state is read back through UnlockManager from
 * PlayerPrefs. An ad request is detected by a BlockLayer appearing, and Host.Run gives popups time
 * to animate open or closed.
 */
using System;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The IAP popup and unlock flags, rate us, and the ad on returning to the app.</summary>
public class IapRateAdTests : GameTest
{
    public IapRateAdTests()
    {
        // netAvailable is static, so each test resets it, because an earlier test may have left it
        // true.
        PluginManager.netAvailable = false;
    }

    static PluginManager Plugin { get { return PluginManager.Instance; } }
    static UnlockManager Unlocks { get { return UnlockManager.instance; } }

    static Transform TaggedCanvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        // The popups opened by icon clicks end up under this tagged canvas, where the tests look
        // them up.
        canvas.tag = "Canvas";
        return canvas.transform;
    }

    /// <summary>A side icon as the inspector sets it.</summary>
    static ToolIconButton Icon(Transform canvas, ToolIconButton.LockType lockType, string id)
    {
        ToolIconButton icon = new GameObject("icon", typeof(RectTransform)).AddComponent<ToolIconButton>();
        icon.transform.SetParent(canvas);
        icon.lockType = lockType;
        icon.id = id;
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        icon.iapUnlockSprite = sprite;
        icon.adUnlockSprite = sprite;
        return icon;
    }

    static bool Greyed(Button button)
    {
        // A bought pack's button counts as greyed only when it is both disabled and tinted exactly
        // Color.gray.
        return !button.enabled && button.GetComponent<Image>().color.Equals(Color.gray);
    }

    [Fact]
    public void TheIapPopUpAsksTheStoreAndABoughtPackSavesItsFlagAndGreysItsButton()
    {
        Transform canvas = TaggedCanvas();
        // Two Iap icons differ only in shop type, so an all_content purchase can unlock the
        // default icon but not the Full_Level one.
        ToolIconButton icon = Icon(canvas, ToolIconButton.LockType.Iap, "");
        ToolIconButton levelIcon = Icon(canvas, ToolIconButton.LockType.Iap, "");
        levelIcon.iapShopType = IapPopUp.IapShopType.Full_Level;
        Host.Step();
        Click(icon);
        Host.Run(2f);
        IapPopUp pop = canvas.GetComponentInChildren<IapPopUp>();
        Button full = pop.btnFullVersion, content = pop.btnAllContent, level = pop.btnAllLevel;
        Button noAds = pop.btnNoAds, restore = pop.btnRestore;

        Click(full);
        // The index ^1 reads the latest alert. While offline, a click alerts and sends no purchase
        // request.
        Assert.Equal("Network is NOT available.", Plugin.internalSDk.alerts[^1]);
        Assert.Empty(Plugin.purchaseRequests);
        PluginManager.netAvailable = true;
        Click(full);
        Click(content);
        Click(level);
        Click(noAds);
        Click(restore);
        // There is one request per pack in click order, and restore is counted apart. A request
        // alone grants nothing until a purchase is reported.
        Assert.Equal(new[] { "full_version", "all_content", "all_level", "no_ads" }, Plugin.purchaseRequests);
        Assert.Equal(1, Plugin.restoreRequests);
        Assert.False(Unlocks.GetUnlockAllContent());

        int contentEvents = 0, levelEvents = 0;
        UnityAction onContent = () => contentEvents++, onLevel = () => levelEvents++;
        Messenger.AddListener("EVENT_UNLOCK_CONTENT", onContent);
        Messenger.AddListener("EVENT_UNLOCK_LEVEL", onLevel);
        // The reported all_content saves its pref as 1 and fires only the content event. It
        // unlocks only the default icon and greys only its own button.
        Plugin.ReportPurchase("all_content");
        Assert.Equal(1, PlayerPrefs.GetInt("all_content"));
        Assert.Equal((1, 0), (contentEvents, levelEvents));
        Assert.True(Unlocks.GetSideIconUnlockStatus(icon));
        Assert.False(Unlocks.GetSideIconUnlockStatus(levelIcon));
        Assert.True(Greyed(content));
        Assert.False(Greyed(level) || Greyed(full));

        Plugin.ReportPurchase("all_level");
        Plugin.ReportPurchase("no_ads");
        Assert.Equal((1, 1), (contentEvents, levelEvents));
        Assert.True(Unlocks.GetSideIconUnlockStatus(levelIcon));
        Assert.True(Plugin.IsAdRemovedByIAP);
        // After all_level and no_ads, the full version counts as unlocked and its button greys,
        // though full_version itself was never reported.
        Assert.True(Unlocks.GetUnlockFullVersion());
        Assert.True(Greyed(level) && Greyed(noAds) && Greyed(full));
        // With every pack owned, restore only alerts, so the restore count stays at 1.
        Click(restore);
        Assert.Equal("You've already purchased all items.", Plugin.internalSDk.alerts[^1]);
        Assert.Equal(1, Plugin.restoreRequests);
        Messenger.RemoveListener("EVENT_UNLOCK_CONTENT", onContent);
        Messenger.RemoveListener("EVENT_UNLOCK_LEVEL", onLevel);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheVideoButtonUnlocksTheIconForADayOnlyAfterARewardedAd()
    {
        Transform canvas = TaggedCanvas();
        // The id side_icon_3 is also the PlayerPrefs key under which the unlock time is saved.
        ToolIconButton icon = Icon(canvas, ToolIconButton.LockType.Video, "side_icon_3");
        Host.Step();
        Assert.NotNull(icon.transform.Find("lockImg"));
        Click(icon);
        IapPopUp pop = canvas.GetComponentInChildren<IapPopUp>();
        // preloads that count as loaded, the project's own assets left alive once it closes
        pop.preLoadTextures = FrameworkRuleTests.Preloads();
        // These are loaded while the popup is open so the end of the test can check they survive
        // the popup's texture cleanup.
        Texture2D blank = Resources.Load<Texture2D>("blank");
        Sprite glass = Resources.LoadAll<Sprite>("hourglass")[0];
        Host.Run(2f);
        Assert.Equal("MiniIapPopup(Clone)", pop.name);
        Assert.Equal(1f, pop.container.localScale.x, 3);
        // A texture the popup loaded itself. After closing, Unity's bool check must find it
        // destroyed.
        Texture2D made = pop.loadedTexture2D["game/Stage1/pupil_02.png"];
        Button video = pop.btnVideo;

        // Offline, the first click alerts. Once a rewarded ad is ready, the audio is muted while
        // it plays. An unrewarded finish restores the volume, keeps the popup and saves no unlock.
        Click(video);
        Assert.StartsWith("The rewarding ads is not avaliable", Plugin.internalSDk.alerts[^1]);
        PluginManager.netAvailable = true;
        Click(video);
        Plugin.rewardAdReady = true;
        Click(video);
        Assert.Equal(0f, AudioManager.Instance.volume);
        Plugin.FinishAd(false);
        Assert.Equal(1f, AudioManager.Instance.volume);
        Host.Run(2f);
        Assert.True(pop != null);
        Assert.False(PlayerPrefs.HasKey("side_icon_3"));

        Click(video);
        // A rewarded finish closes the popup, destroys its own textures and removes lockImg. It
        // also saves the current time in ticks under the icon's id.
        Plugin.FinishAd(true);
        Host.Run(2f);
        Assert.True(pop == null);
        Assert.False(made);
        Assert.True(blank && Resources.Load<Sprite>("blank") && glass && glass.texture);
        Assert.Null(icon.transform.Find("lockImg"));
        long saved = long.Parse(PlayerPrefs.GetString("side_icon_3"));
        // The saved time must fall within one minute before now.
        Assert.InRange(DateTime.Now.Ticks - saved, 0, TimeSpan.TicksPerMinute);
        Assert.True(Unlocks.GetSideIconUnlockStatus(icon));

        // a day later the icon is locked again
        PlayerPrefs.SetString("side_icon_3", (saved - TimeSpan.FromHours(25).Ticks).ToString());
        Assert.False(Unlocks.GetSideIconUnlockStatus(icon));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AMapResetSticks()
    {
        // Level 4 is saved, and SetMapLevel(2) after SetMapLevel(4) leaves 4, so the level never
        // drops. ResetMapLevel and then Init bring the map level and currentLv back to 1.
        UnlockManager.currentLv = 4;
        Unlocks.SaveCurrentlv();
        Unlocks.SetMapLevel(4);
        Unlocks.SetMapLevel(2);
        Assert.Equal(4, Unlocks.GetUnlockMapLevel());
        Unlocks.ResetMapLevel();
        Unlocks.Init();
        Assert.Equal(1, Unlocks.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.currentLv);
    }

    static RateUsPopUp OpenRateUs(Transform shop)
    {
        UIManager.ShowRateus(shop);
        Host.Run(1f);
        return shop.GetComponentInChildren<RateUsPopUp>();
    }

    [Fact]
    public void RateUsSavesTheRatingAsksTheStoreAndCloses()
    {
        Transform shop = new GameObject("ShopCanvas", typeof(RectTransform)).transform;
        RateUsPopUp rate = OpenRateUs(shop);
        // The rate popup opens with its container at 0.9 scale, not 1.
        Assert.Equal(0.9f, rate.transform.Find("Container").localScale.x, 3);
        // Rating saves rate_us as 1, calls the store once and destroys the popup within 2 s.
        Click(rate, "Container/BtnRateUs");
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        Assert.Equal(1, Plugin.internalSDk.rateCalls);
        Host.Run(2f);
        Assert.True(rate == null);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void WhyOpensTheSecondPopUpWhoseYesRatesAndWhoseNoResetsTheLevelCount()
    {
        Transform shop = new GameObject("ShopCanvas", typeof(RectTransform)).transform;
        // Two completed levels are recorded so that the reset to 0 can be seen.
        Unlocks.SaveLvCompleteCount();
        Unlocks.SaveLvCompleteCount();
        // No runs first and Yes second in one test, so the values carry over: after No the rating
        // and store calls are 0, after Yes both are 1.
        foreach (bool yes in new[] { false, true })
        {
            RateUsPopUp rate = OpenRateUs(shop);
            Click(rate, "Container/BtnWhy");
            Host.Run(0.6f);
            // Why destroys the first popup within 0.6 s and opens the confirm popup under the same
            // shop transform.
            Assert.True(rate == null);
            ConfirmPopUpController second = shop.GetComponentInChildren<ConfirmPopUpController>();
            Assert.StartsWith("Your suggestion", second.txtInfo.text);
            Click(second, yes ? "Content/BtnYes" : "Content/BtnNo");
            Host.Run(1.5f);
            Assert.True(second == null);
            Assert.Equal(yes ? 1 : 0, PlayerPrefs.GetInt("rate_us"));
            Assert.Equal(yes ? 1 : 0, Plugin.internalSDk.rateCalls);
            Assert.Equal(0, Unlocks.GetLvCompleteCount());
        }
        Assert.Empty(Debug.errors);
    }

    static bool AdAsked(GameObject manager)
    {
        // as the device sends it; an asked ad shows a block layer
        manager.SendMessage("OnApplicationWillEnterForeground");
        bool asked = UnityEngine.Object.FindObjectOfType<BlockLayer>() != null;
        // The block layer removes itself within 1.1 s, so none is left to affect the next call.
        Host.Run(1.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BlockLayer>());
        return asked;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ResumingRunsTheListenersAndAsksForAnInterstitialOnlyWhereAllowed(bool my)
    {
        // The theory runs once for each global manager and expects both to behave the same.
        GameObject manager = my ? TALDALIA.MyGlobalManager.Instance.gameObject : MeldaBex.GlobalManager.Instance.gameObject;
        int resumes = 0;
        UnityEvent onAppResume = my ? manager.GetComponent<TALDALIA.MyGlobalManager>().onAppResume : manager.GetComponent<MeldaBex.GlobalManager>().onAppResume;
        onAppResume.AddListener(() => resumes++);
        Plugin.showBannerSceneIdx = 1;
        Host.Step();

        // The first resume asks for nothing. After Home and then Map it asks even with no ad
        // ready, but nothing shows. With adReady an ad shows. No ad is asked while one is shown,
        // while isIap is set, or after a no-ads purchase.
        Assert.False(AdAsked(manager));
        SceneManager.LoadScene("Home");
        Host.Step();
        SceneManager.LoadScene("Map");
        Host.Step();
        Assert.True(AdAsked(manager));
        Assert.False(Plugin.CheckScreenAdIsShowed());

        Plugin.adReady = true;
        Assert.True(AdAsked(manager));
        Assert.True(Plugin.CheckScreenAdIsShowed());
        Assert.False(AdAsked(manager));
        Plugin.FinishAd(false);
        Plugin.isIap = true;
        Assert.False(AdAsked(manager));
        Plugin.isIap = false;

        // This receives the purchase reported through the Java bridge.
        new GameObject().AddComponent<PayMonoBehaviour>();
        AndroidJavaObject.ReportPurchase("IAPID_NO_ADS");
        Assert.False(AdAsked(manager));
        // All six AdAsked calls run the resume listeners, whether or not an ad was asked.
        Assert.Equal(6, resumes);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AShownInterstitialClosesOnATapOnlyAfterItsDelay()
    {
        TALDALIA.MyGlobalManager manager = TALDALIA.MyGlobalManager.Instance;
        Host.Step();
        Plugin.adReady = true;
        manager.SendMessage("OnApplicationWillEnterForeground");
        Assert.True(Plugin.CheckScreenAdIsShowed());

        // A tap at 1 s leaves the ad open. After 6 s in total a tap closes it and clears the audio
        // pause set just before.
        Host.Run(1f);
        Tap(Vector3.zero);
        Assert.True(Plugin.CheckScreenAdIsShowed());
        Host.Run(5f);
        AudioListener.pause = true;
        Tap(Vector3.zero);
        Assert.False(Plugin.CheckScreenAdIsShowed());
        Assert.False(AudioListener.pause);

        // an ad the SDK closes itself is counted off: later taps leave the game's pause alone
        manager.SendMessage("OnApplicationWillEnterForeground");
        Plugin.FinishAd(false);
        Host.Run(6f);
        AudioListener.pause = true;
        Tap(Vector3.zero);
        Assert.True(AudioListener.pause);
        AudioListener.pause = false;
        Assert.Empty(Debug.errors);
    }
}
