using System;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The IAP popup and unlock flags, rate us, and the ad on returning to the app.</summary>
public class IapRateAdTests : GameTest
{
    public IapRateAdTests()
    {
        PluginManager.netAvailable = false;
        UnlockManager.currentLv = 1;
    }

    static Transform TaggedCanvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.tag = "Canvas";
        return canvas.transform;
    }

    /// <summary>A side icon as a scene sets it in the inspector.</summary>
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

    static void Click(ToolIconButton icon)
    {
        icon.OnPointerClick(new PointerEventData(null));
    }

    /// <summary>Wires a popup button to its handler, as the popup's inspector does, and returns it.</summary>
    static Button Wire(IapPopUp pop, string name, UnityAction handler)
    {
        Button button = pop.transform.Find("Container/" + name).GetComponent<Button>();
        button.onClick.AddListener(handler);
        return button;
    }

    static void Press(Button button)
    {
        button.OnPointerClick(new PointerEventData(null));
    }

    static bool Greyed(Button button)
    {
        return !button.enabled && button.GetComponent<Image>().color.Equals(Color.gray);
    }

    [Fact]
    public void TheIapPopUpAsksTheStoreAndABoughtPackSavesItsFlagSendsItsEventAndGreysItsButton()
    {
        Transform canvas = TaggedCanvas();
        ToolIconButton icon = Icon(canvas, ToolIconButton.LockType.Iap, "");
        Host.Step();
        Click(icon);
        Host.Run(2f);
        IapPopUp pop = canvas.GetComponentInChildren<IapPopUp>();
        Button full = Wire(pop, "BtnFullVersion", pop.OnClickGetFullVersion);
        Button content = Wire(pop, "BtnAllContent", pop.OnClickGetAllContent);
        Button level = Wire(pop, "BtnAllLevel", pop.OnClickGetAllLevel);
        Button noAds = Wire(pop, "BtnNoAds", pop.OnClickGetNoAds);
        Button restore = Wire(pop, "BtnRestore", pop.OnClickRestore);
        PluginManager plugin = PluginManager.Instance;

        Press(full);
        Assert.Equal("Network is NOT available.", plugin.internalSDk.alerts[^1]);
        Assert.Empty(plugin.purchaseRequests);
        PluginManager.netAvailable = true;
        Press(full);
        Press(content);
        Press(level);
        Press(noAds);
        Press(restore);
        Assert.Equal(new[] { "full_version", "all_content", "all_level", "no_ads" }, plugin.purchaseRequests);
        Assert.Equal(1, plugin.restoreRequests);
        Assert.False(UnlockManager.instance.GetUnlockAllContent());

        int contentEvents = 0, levelEvents = 0;
        UnityAction onContent = () => contentEvents++, onLevel = () => levelEvents++;
        Messenger.AddListener("EVENT_UNLOCK_CONTENT", onContent);
        Messenger.AddListener("EVENT_UNLOCK_LEVEL", onLevel);
        plugin.ReportPurchase("all_content");
        Assert.Equal(1, PlayerPrefs.GetInt("all_content"));
        Assert.Equal((1, 0), (contentEvents, levelEvents));
        Assert.True(Greyed(content));
        Assert.False(Greyed(level) || Greyed(full));
        Press(content);
        Assert.Equal(4, plugin.purchaseRequests.Count);

        plugin.ReportPurchase("all_level");
        plugin.ReportPurchase("no_ads");
        Assert.Equal((1, 1), (contentEvents, levelEvents));
        Assert.True(plugin.IsAdRemovedByIAP);
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
        Assert.True(Greyed(level) && Greyed(noAds) && Greyed(full));
        Press(restore);
        Assert.Equal("You've already purchased all items.", plugin.internalSDk.alerts[^1]);
        Assert.Equal(1, plugin.restoreRequests);
        Messenger.RemoveListener("EVENT_UNLOCK_CONTENT", onContent);
        Messenger.RemoveListener("EVENT_UNLOCK_LEVEL", onLevel);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void TheVideoButtonUnlocksTheIconForADayOnlyAfterARewardedAd()
    {
        Transform canvas = TaggedCanvas();
        ToolIconButton icon = Icon(canvas, ToolIconButton.LockType.Video, "side_icon_3");
        Host.Step();
        Assert.NotNull(icon.transform.Find("lockImg"));
        Click(icon);
        Host.Run(2f);
        IapPopUp pop = canvas.GetComponentInChildren<IapPopUp>();
        Assert.Equal("MiniIapPopup(Clone)", pop.name);
        Button video = Wire(pop, "BtnVideo", pop.OnClickVideo);
        PluginManager plugin = PluginManager.Instance;

        Press(video);
        Assert.StartsWith("The rewarding ads is not avaliable", plugin.internalSDk.alerts[^1]);
        PluginManager.netAvailable = true;
        Press(video);
        plugin.rewardAdReady = true;
        Press(video);
        Assert.Equal(0f, AudioManager.Instance.volume);
        plugin.FinishAd(false);
        Assert.Equal(1f, AudioManager.Instance.volume);
        Host.Run(2f);
        Assert.True(pop != null);
        Assert.False(PlayerPrefs.HasKey("side_icon_3"));

        Press(video);
        plugin.FinishAd(true);
        Host.Run(2f);
        Assert.True(pop == null);
        Assert.Null(icon.transform.Find("lockImg"));
        Assert.NotNull(icon.transform.Find("IconParticle(Clone)"));
        long saved = long.Parse(PlayerPrefs.GetString("side_icon_3"));
        Assert.InRange(DateTime.Now.Ticks - saved, 0, TimeSpan.TicksPerMinute);
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));

        // a day later the icon is locked again
        PlayerPrefs.SetString("side_icon_3", (saved - TimeSpan.FromHours(23).Ticks).ToString());
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));
        PlayerPrefs.SetString("side_icon_3", (saved - TimeSpan.FromHours(25).Ticks).ToString());
        Assert.False(UnlockManager.instance.GetSideIconUnlockStatus(icon));
        ToolIconButton again = Icon(canvas, ToolIconButton.LockType.Video, "side_icon_3");
        Host.Step();
        Assert.NotNull(again.transform.Find("lockImg"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void APackUnlocksOnlyItsOwnIconsAndAMapResetSticks()
    {
        Transform canvas = TaggedCanvas();
        ToolIconButton deco = Icon(canvas, ToolIconButton.LockType.Iap, "");
        ToolIconButton level = Icon(canvas, ToolIconButton.LockType.Iap, "");
        level.iapShopType = IapPopUp.IapShopType.Full_Level;
        Host.Step();
        Click(deco);
        Host.Run(2f);
        PluginManager.Instance.ReportPurchase("all_content");
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(deco));
        Assert.False(UnlockManager.instance.GetSideIconUnlockStatus(level));
        Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));
        PluginManager.Instance.ReportPurchase("all_level");
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(level));
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("Level3"));
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());

        UnlockManager.currentLv = 4;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SetMapLevel(4);
        UnlockManager.instance.SetMapLevel(2);
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        UnlockManager.instance.ResetMapLevel();
        UnlockManager.instance.Init();
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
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
        Assert.Equal(0.9f, rate.transform.Find("Container").localScale.x, 3);
        rate.OnClickRateUs();
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        Assert.Equal(1, PluginManager.Instance.internalSDk.rateCalls);
        Host.Run(2f);
        Assert.True(rate == null);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BlockLayer>());
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void WhyOpensTheSecondPopUpWhoseYesRatesAndWhoseNoResetsTheLevelCount()
    {
        Transform shop = new GameObject("ShopCanvas", typeof(RectTransform)).transform;
        UnlockManager.instance.SaveLvCompleteCount();
        UnlockManager.instance.SaveLvCompleteCount();
        foreach (bool yes in new[] { false, true })
        {
            RateUsPopUp rate = OpenRateUs(shop);
            rate.OnClickWhy();
            Host.Run(0.6f);
            Assert.True(rate == null);
            ConfirmPopUpController second = shop.GetComponentInChildren<ConfirmPopUpController>();
            Assert.StartsWith("Your suggestion", second.txtInfo.text);
            Host.Run(1.5f);
            Assert.Equal(Vector3.one, second.container.localScale);
            if (yes) second.OnClickYES(); else second.OnClickNO();
            Host.Run(1.5f);
            Assert.True(second == null);
            Assert.Equal(yes ? 1 : 0, PlayerPrefs.GetInt("rate_us"));
            Assert.Equal(yes ? 1 : 0, PluginManager.Instance.internalSDk.rateCalls);
            Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
        }
        Assert.Empty(Debug.errors);
    }

    static bool AdAsked(GameObject manager)
    {
        // the device's message to the object named "[GlobalManager]"; an asked ad shows a block layer
        manager.SendMessage("OnApplicationWillEnterForeground");
        bool asked = UnityEngine.Object.FindObjectOfType<BlockLayer>() != null;
        Host.Run(1.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BlockLayer>());
        return asked;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ResumingRunsTheListenersAndAsksForAnInterstitialOnlyWhereAllowed(bool taldalia)
    {
        GameObject manager = taldalia ? TALDALIA.MyGlobalManager.Instance.gameObject : MeldaBex.GlobalManager.Instance.gameObject;
        int resumes = 0;
        (taldalia ? manager.GetComponent<TALDALIA.MyGlobalManager>().onAppResume : manager.GetComponent<MeldaBex.GlobalManager>().onAppResume).AddListener(() => resumes++);
        PluginManager plugin = PluginManager.Instance;
        plugin.showBannerSceneIdx = 1;
        Host.Step();

        Assert.False(AdAsked(manager));
        SceneManager.LoadScene("Home");
        Host.Step();
        SceneManager.LoadScene("Map");
        Host.Step();
        Assert.True(AdAsked(manager));
        Assert.False(plugin.CheckScreenAdIsShowed());

        plugin.adReady = true;
        Assert.True(AdAsked(manager));
        Assert.True(plugin.CheckScreenAdIsShowed());
        Assert.False(AdAsked(manager));
        plugin.FinishAd(false);
        plugin.isIap = true;
        Assert.False(AdAsked(manager));
        plugin.isIap = false;

        new GameObject().AddComponent<PayMonoBehaviour>();
        AndroidJavaObject.ReportPurchase("IAPID_NO_ADS");
        Assert.False(AdAsked(manager));
        Assert.Equal(6, resumes);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AShownInterstitialClosesOnATapOnlyAfterItsDelay()
    {
        TALDALIA.MyGlobalManager manager = TALDALIA.MyGlobalManager.Instance;
        Host.Step();
        PluginManager plugin = PluginManager.Instance;
        plugin.adReady = true;
        manager.SendMessage("OnApplicationWillEnterForeground");
        Assert.True(plugin.CheckScreenAdIsShowed());

        Host.Run(1f);
        Tap(Vector3.zero);
        Assert.True(plugin.CheckScreenAdIsShowed());
        Host.Run(5f);
        // the SDK pauses the game while its ad shows
        Time.timeScale = 0f;
        AudioListener.pause = true;
        Tap(Vector3.zero);
        Assert.False(plugin.CheckScreenAdIsShowed());
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);

        // an ad the SDK closes itself is counted off: later taps leave the game's pause alone
        manager.SendMessage("OnApplicationWillEnterForeground");
        plugin.FinishAd(false);
        Host.Run(6f);
        AudioListener.pause = true;
        Tap(Vector3.zero);
        Assert.True(AudioListener.pause);
        AudioListener.pause = false;
        Assert.Empty(Debug.errors);
    }
}
