/*
 * Exercises the Home screen in xUnit against a simulated Unity host. Each test builds the scene by
 * hand with OpenHome, advances frames with Host.Step or Host.Run, and then checks the scene, the
 * audio, PlayerPrefs and the recorded Java calls. OpenHome wires listeners so that clicks reach
 * Home's handlers, and each reel's end event calls OnShowUIItemEnd to continue the intro chain.
 * GameData.instance is shared by every test, so the constructor and Dispose both put soundOn back
 * to true. Most tests end by asserting that Debug.errors is empty, so any logged error fails them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The Home screen: its opening, the intro chain, the sound toggle, Play, privacy and the exit box.</summary>
public class HomeTests : GameTest, IDisposable
{
    /// <summary>
    /// The clip Home should play on opening. Playing compares by name, so this must match the clip
    /// name exactly.
    /// </summary>
    const string HomeMusic = "1 - home, rehearsal,stage decoration";
    Home home;
    Toggle toggle;
    /// <summary>
    /// OpenHome fills these fields, so they always refer to the objects of the most recent build.
    /// </summary>
    GameObject wallTop, wallBottom, btnPlay, lead;
    RectTransform[] btns;
    ExitBox exitBox;
    EventSystem eventSystem;

    public HomeTests()
    {
        // GameData lives for the process; a fresh start has sound on.
        GameData.instance.soundOn = true;
        // The recorded calls are cleared here so that Contains checks only see the calls made by
        // this test.
        AndroidJavaObject.calls.Clear();
    }

    /// <summary>
    /// xUnit calls Dispose after each test. A test that mutes would otherwise leave soundOn false
    /// in the shared GameData for the next test.
    /// </summary>
    public void Dispose()
    {
        GameData.instance.soundOn = true;
    }

    [Fact]
    public void HomeOpensWithItsModuleMusicTextsAndOwnedPurchaseQuery()
    {
        OpenHome();
        Host.Step();
        Host.Step();

        Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogTextData>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PayMonoBehaviour>());
        Assert.NotNull(GameObject.Find("PayMonoBehaviour"));
        Assert.Equal("dailycare1.0_home", ModuleManager.Instance.currentModule);
        // The toggle is off while sound plays. Its isOn means muted, as the toggle test shows: a
        // click sets isOn and drops the volume to 0.
        Assert.False(toggle.isOn);
        Assert.Equal(1f, AudioManager.Instance.volume);
        Assert.True(Playing(HomeMusic));
        Assert.False(home.transform.Find("ButtonPrivacy").gameObject.activeSelf);
        Assert.False(home.transform.Find("ButtonRateUs").gameObject.activeSelf);
        Assert.Equal("Welcome to the city! Pick a place to go.", DialogTextData.Instance.GetText("enter map"));
        // The owned-purchase query goes through the Java bridge, which records it by its full
        // method name.
        Assert.Contains("com.pay.Paymanager.OwnedPurchases()", AndroidJavaObject.calls);
        // The billing stand-in answers unpaid: nothing is granted.
        Assert.Equal(0, PlayerPrefs.GetInt("IAPID_ALL"));
        Assert.Empty(Debug.errors);
    }

    /// <summary>
    /// Home, then Map, then Home again must still leave one DialogTextData and one
    /// PayMonoBehaviour, each still working after the scene change.
    /// </summary>
    [Fact]
    public void OpeningHomeAgainKeepsOneDialogDataAndOnePayReceiver()
    {
        OpenHome();
        Host.Step();
        SceneManager.LoadScene("Map");
        Host.Step();
        OpenHome();
        Host.Step();
        Host.Step();

        Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogTextData>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PayMonoBehaviour>());
        Assert.Equal("Welcome to the city! Pick a place to go.", DialogTextData.Instance.GetText("enter map"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void IntroChainRunsTheReelsSlidesTheButtonsAndPlaysTheTitle()
    {
        OpenHome();
        Host.Step();
        // The top reel stays disabled until the intro's end event, so the chain never starts by
        // itself.
        Assert.False(wallTop.GetComponent<ReelAnimation>().enabled);

        // The intro animation's end event.
        home.OnAnimationEnd(lead);
        // One call to OnAnimationEnd enables the top reel, switches the lead to its breath state,
        // moves it to (1.08, -3.92) and starts both sounds.
        Assert.True(wallTop.GetComponent<ReelAnimation>().enabled);
        Assert.Contains("meangirl_lead_breath", lead.GetComponent<Animator>().played);
        Assert.Equal(new Vector3(1.08f, -3.92f, 0), lead.transform.position);
        Assert.True(Playing("020 title"));
        Assert.True(Playing("acnecream_use"));

        // The chain is staggered. The bottom wall is enabled within 0.4 s, the Play button's reel
        // about 0.4 s later, and after a further 0.6 s the buttons have slid into place and the
        // cream sound has stopped.
        Host.Step();
        Assert.False(wallBottom.GetComponent<ReelAnimation>().enabled);
        Host.Run(0.4f);
        Assert.True(wallBottom.GetComponent<ReelAnimation>().enabled);
        Assert.False(btnPlay.GetComponent<ReelAnimationUI>().enabled);
        Host.Run(0.4f);
        Assert.True(btnPlay.GetComponent<ReelAnimationUI>().enabled);
        Assert.True(Playing("acnecream_use"));
        Host.Run(0.6f);
        for (int i = 0; i < btns.Length; i++)
        {
            // The cast drops z so the Vector3 target can be compared with the 2D anchored
            // position. Button 0, for example, goes from (0, -400) to (-200, 80).
            Assert.Equal((Vector2)home.btnPosNormal[i], btns[i].anchoredPosition);
        }
        Assert.False(Playing("acnecream_use"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void SoundToggleMutesAndUnmutes()
    {
        OpenHome();
        Host.Step();

        // Clicking goes through the listener added in OpenHome, so the OnToggle path is checked
        // rather than a direct call.
        Click(toggle);
        Assert.True(toggle.isOn);
        // The -1 default tells a missing key apart from a saved 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", -1));
        Assert.False(GameData.instance.soundOn);
        Assert.Equal(0f, AudioManager.Instance.volume);
        Assert.False(Playing(HomeMusic));

        Click(toggle);
        Assert.False(toggle.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn", -1));
        Assert.True(GameData.instance.soundOn);
        Assert.Equal(1f, AudioManager.Instance.volume);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void MutingIsKeptOnTheNextStart()
    {
        OpenHome();
        Host.Step();
        Click(toggle);
        // The player leaves; Unity saves PlayerPrefs on quit. A new process starts with GameData's defaults.
        PlayerPrefs.Save();
        // Host.Reset acts as a new process. soundOn is set back to its default so that the saved
        // SoundOn pref is the only place the muted state can come from.
        Host.Reset();
        GameData.instance.soundOn = true;

        OpenHome();
        Host.Step();
        // On the next start Home restores the toggle, the flag and the volume from the saved pref
        // alone.
        Assert.True(toggle.isOn);
        Assert.False(GameData.instance.soundOn);
        Assert.Equal(0f, AudioManager.Instance.volume);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void PlayLocksTheScreenAndLoadsTheMap()
    {
        OpenHome();
        Host.Step();

        Click(btnPlay.GetComponent<Button>());
        // Play starts the particle and sound at once. The event system is off by 0.5 s, so input
        // is ignored, and back on by 1.1 s. Map becomes active only after a further 0.2 s.
        Assert.True(btnPlay.GetComponentInChildren<Particle2DUGUI>().isPlaying);
        Assert.True(Playing("button_play"));
        Host.Run(0.5f);
        Assert.False(eventSystem.enabled);
        Host.Run(0.6f);
        Assert.True(eventSystem.enabled);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);

        Host.Run(0.2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        // preScene records the scene that was left, and Home's root object is gone with its scene.
        Assert.Equal("Home", UIManager.instance.preScene);
        Assert.Null(GameObject.Find("Home"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void PrivacyOpensThePrivacyAddress()
    {
        OpenHome();
        Host.Step();

        // Called directly because OpenHome gives the privacy button no listener. Exactly one URL
        // must be opened.
        home.OnClickPrivacy();
        Assert.Equal(new[] { "http://www.studio.example/privacy/" }, Application.openedUrls);
        Assert.True(Playing("button_common"));
    }

    [Fact]
    public void EscapeShowsTheExitBoxNoHidesItYesQuits()
    {
        OpenHome();
        Host.Step();
        Assert.False(exitBox.gameObject.activeSelf);

        // Escape is held for one frame. By 0.6 s the box's bg has scaled up to 1.
        PressEscape();
        Assert.True(exitBox.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.Equal(Vector3.one, exitBox.bg.localScale);

        // After No, the box is still active at 0.3 s while it closes and is hidden by 0.6 s, and
        // no quit is requested.
        exitBox.OnNoClick();
        Host.Run(0.3f);
        Assert.True(exitBox.gameObject.activeSelf);
        Host.Run(0.3f);
        Assert.False(exitBox.gameObject.activeSelf);
        Assert.False(Application.quitRequested);

        PressEscape();
        Assert.True(exitBox.gameObject.activeSelf);
        // Yes requests quit at once, without any frame passing.
        exitBox.OnYesClick();
        Assert.True(Application.quitRequested);
    }

    // The objects of the Home scene that the code looks up or binds, with the fields and listeners
    // the scene sets.
    void OpenHome()
    {
        // Unity replaces the scene at the end of the frame, so stepping first keeps the objects
        // built below out of the scene being unloaded.
        SceneManager.LoadScene("Home");
        Host.Step();
        MakeMainCamera();
        eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject go = new GameObject("Home");
        home = go.AddComponent<Home>();
        // These two children sit under the Home object, and the opening test expects Home to hide
        // both.
        new GameObject("ButtonPrivacy").transform.SetParent(go.transform);
        new GameObject("ButtonRateUs").transform.SetParent(go.transform);

        GameObject toggleObj = new GameObject("ToggleSound", typeof(RectTransform));
        toggle = toggleObj.AddComponent<Toggle>();
        // The listener ignores the new value and passes the toggle's object, so OnToggle must read
        // the state from that object itself.
        toggle.onValueChanged.AddListener(on => home.OnToggle(toggleObj));
        home.toggleObj = toggleObj;

        wallTop = Wall("Top");
        wallBottom = Wall("Bottom");
        btnPlay = new GameObject("BtnPlay", typeof(RectTransform));
        btnPlay.AddComponent<Image>().sprite = Blank();
        btnPlay.AddComponent<Button>().onClick.AddListener(home.PlayAction);
        ReelAnimationUI reelUI = btnPlay.AddComponent<ReelAnimationUI>();
        // The reel starts disabled, and the intro chain enables it. Its onEnd hands the button
        // back to Home so the chain moves on.
        reelUI.enabled = false;
        reelUI.onEnd.AddListener(() => home.OnShowUIItemEnd(btnPlay));
        GameObject particle = new GameObject("Particle", typeof(RectTransform));
        particle.AddComponent<Particle2DUGUI>();
        particle.transform.SetParent(btnPlay.transform);
        home.wallTop = wallTop;
        home.wallBottom = wallBottom;
        home.btnPlay = btnPlay;

        // Both normal buttons start at (0, -400), away from their targets, so the slide to
        // btnPosNormal can be seen.
        btns = new RectTransform[2];
        home.btnNormal = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            home.btnNormal[i] = new GameObject("BtnNormal" + i, typeof(RectTransform));
            btns[i] = home.btnNormal[i].GetComponent<RectTransform>();
            btns[i].anchoredPosition = new Vector2(0, -400);
        }
        home.btnPosNormal = new[] { new Vector3(-200, 80, 0), new Vector3(200, 80, 0) };

        lead = new GameObject("meangirl_lead");
        lead.AddComponent<Animator>();
        home.meangirlLead = lead;

        GameObject box = new GameObject("ExitBox");
        // The box is deactivated before ExitBox is added, so it starts hidden until the first
        // Escape.
        box.SetActive(false);
        exitBox = box.AddComponent<ExitBox>();
        exitBox.bg = new GameObject("bg").transform;
        exitBox.bg.SetParent(box.transform);
        home.exitBox = exitBox;
    }

    /// <summary>
    /// Builds a sprite wall with a disabled reel. The lambda reads the home field when the reel
    /// ends, so it reaches the Home from the latest OpenHome.
    /// </summary>
    GameObject Wall(string name)
    {
        GameObject wall = new GameObject(name);
        wall.AddComponent<SpriteRenderer>().sprite = Blank();
        ReelAnimation reel = wall.AddComponent<ReelAnimation>();
        reel.enabled = false;
        reel.onEnd.AddListener(() => home.OnShowUIItemEnd(wall));
        return wall;
    }

    static Sprite Blank()
    {
        // A 200 by 100 texture at 100 pixels per unit gives a sprite 2 by 1 units in size, pivoted
        // at its centre.
        return Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f), 100f);
    }

    static void PressEscape()
    {
        // The key is released after one step so later frames do not see Escape still held.
        Host.SetKey(KeyCode.Escape, true);
        Host.Step();
        Host.SetKey(KeyCode.Escape, false);
    }

}
