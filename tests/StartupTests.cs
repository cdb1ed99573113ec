/*
 * Tests drive the game's startup through a simulated host. Host builds scenes and objects, Engine
 * advances frames and time, and U3dPlugin records each native call as a string and answers status
 * and id queries from its reply dictionaries. StartupTests cover PlayerPrefs seeding, the switch
 * from splash to menu with and without a fade, and the splash logos. HandshakeTests cover how SDK
 * messages "801" and "802" are parsed, and TimerTests cover banner and interstitial timing. Each
 * test calls Host.Reset first and fills the reply dictionaries before sending the SDK message that
 * reads them.
 */
using System.Collections.Generic;
using System.Linq;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// BuildSplash sets these fields and the asserts in the same test read them; because they are
    /// static, each test rebuilds them before checking.
    /// </summary>
    static GameObject splash, loading;

    /// <summary>SplashScreen as the game's scene holds it: the kept objects and InitializeManager.</summary>
    static void BuildSplash(bool fadeManager)
    {
        Host.Kept();
        // Passing false leaves the scene without a FadeScreenManager, so a test can check that the
        // menu still loads, just sooner.
        if (fadeManager)
        {
            var fade = Host.Make("FadeScreenManager", null, typeof(FadeScreenManager)).GetComponent<FadeScreenManager>();
            fade.fadeImage = Host.Make<Image>("FadeImage", fade.transform);
            fade.fadeImage.gameObject.SetActive(false);
        }
        splash = Host.Make("SplashScreen");
        loading = Host.Make("Loading");
        var init = Host.Make("InitializeManager").AddComponent<InitializeManager>();
        // Host.Set fills InitializeManager's SplashScreen and Loading members, the two objects
        // whose active flags the first test watches swap.
        Host.Set(init, "SplashScreen", splash);
        Host.Set(init, "Loading", loading);
    }

    [Fact]
    public void FirstRunSeedsSettingsAndGoesToTheMenuThroughTheFade()
    {
        Host.Reset();
        Host.Load("SplashScreen", () => BuildSplash(true));

        // With empty prefs, a first start seeds the sound state, sets the level number to -1, sets
        // empty strings for the listed keys and adds a player-stats entry.
        Assert.Equal((int)SoundManager.SoundState.FxAndMusicOn, PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
        Assert.Equal(-1, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
        // The null default makes a missing key fail the check, so only a key that was actually
        // seeded with an empty string passes.
        foreach (string key in new[] { GameSettings.LEVEL_PASS, GameSettings.SELECT_CAR_PEOPLE, GameSettings.FIRST_LEVEL_PASS, GameSettings.Watch_Car_Count })
            Assert.Equal("", PlayerPrefs.GetString(key, null));
        Assert.True(PlayerPrefs.HasKey(GameSettings.PLAYER_STATS_PP));
        Assert.True(splash.activeSelf && !loading.activeSelf);

        // At 2.9 s the 800 call has not happened yet; by 3.1 s it has, and Loading has replaced
        // SplashScreen although the scene has not changed. One more second reaches MenuScene, so
        // the fade adds a delay before the scene switch.
        Engine.Run(2.9f);
        Assert.DoesNotContain("U3dCallIOS(800,800,strNull)", U3dPlugin.calls);
        Engine.Run(0.2f);
        Assert.Contains("U3dCallIOS(800,800,strNull)", U3dPlugin.calls);
        Assert.True(loading.activeSelf && !splash.activeSelf);
        Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
        Engine.Run(1f);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutAFadeTheMenuLoadsAtOnceAndALaterStartKeepsTheSavedValues()
    {
        Host.Reset();
        // These values are saved before the scene loads to act as a later start, which must not
        // overwrite them.
        PlayerPrefs.SetInt(GameSettings.SOUND_STATE_PP, (int)SoundManager.SoundState.MusicOff);
        PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, 4);
        PlayerPrefs.SetString(GameSettings.PLAYER_STATS_PP, "kept");
        Host.Load("SplashScreen", () => BuildSplash(false));
        // Without a fade, 3.05 s is enough to reach MenuScene, against about 4.1 s in the faded
        // run.
        Engine.Run(3.05f);

        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Equal((int)SoundManager.SoundState.MusicOff, PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
        Assert.Equal(4, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
        Assert.Equal("kept", PlayerPrefs.GetString(GameSettings.PLAYER_STATS_PP));
        // Keys that were not saved before also stay absent, so the first-run seeding is skipped.
        Assert.False(PlayerPrefs.HasKey(GameSettings.LEVEL_PASS));
    }

    [Fact]
    public void SplashLogosShowInTurnAfterTheFade()
    {
        Host.Reset();
        // The logos are created inside the loader lambda and captured here so the asserts can read
        // them later.
        Image first = null, second = null;
        Host.Load("SplashScreen", () =>
        {
            BuildSplash(true);
            var canvas = Host.Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
            first = Host.Make<Image>("Logo1", canvas);
            second = Host.Make<Image>("Logo2", canvas);
            var manager = Host.Make("SplashSceneManager").AddComponent<SplashSceneManager>();
            manager.splashSceneElementsList = new List<SplashSceneUIElement>
            {
                new SplashSceneUIElement { elementImage = first, fadeDuration = 0.5f },
                new SplashSceneUIElement { elementImage = second, fadeDuration = 1f },
            };
        });

        // Timeline: at 0.5 s both logos are hidden and the first is fully transparent; at 1.2 s
        // the first is shown fully opaque; at 1.8 s both are hidden again; at 2.8 s the second is
        // shown fully opaque.
        Engine.Run(0.5f);
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
        Assert.Equal(0, first.color.a);
        Engine.Run(0.7f);
        Assert.True(first.gameObject.activeSelf && first.color.a == 1);
        Engine.Run(0.6f);
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.True(second.gameObject.activeSelf && second.color.a == 1);
    }

    [Fact]
    public void SpawnLogosRebuildsTheImagesUnderTheCanvasAndLogsWhatIsMissing()
    {
        Host.Reset();
        var manager = Host.Make("SplashSceneManager").AddComponent<SplashSceneManager>();
        var old = Host.Make<Image>("Old");
        manager.splashSceneElementsList = new List<SplashSceneUIElement>
        {
            new SplashSceneUIElement { elementImage = old, logoSprite = new Sprite { name = "Studio", size = new Vector2(300, 100) } },
            new SplashSceneUIElement(),
        };
        // No Canvas exists yet, so the call only logs the error; Host.Log returns whatever the
        // call logged.
        Assert.Contains("Error: We couldn't find the Canvas", Host.Log(manager.SpawnLogosUIImages));

        var canvas = Host.Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        string log = Host.Log(manager.SpawnLogosUIImages);

        // The second element has no sprite, which produces this error while the first element is
        // still rebuilt.
        Assert.Contains("Error: We have found a logo with a null sprite.", log);
        // Unity's overloaded equality reports a destroyed object as null, so the old image was
        // destroyed rather than reused.
        Assert.True(old == null);
        Image made = manager.splashSceneElementsList[0].elementImage;
        // The new image is named after the sprite, is parented to the canvas, and takes its 300
        // width from the sprite size.
        Assert.Equal("Logo: Studio", made.name);
        Assert.Same(canvas, made.transform.parent);
        Assert.Equal(300, ((RectTransform)made.transform).sizeDelta.x);
    }
}

public class HandshakeTests
{
    /// <summary>
    /// Loads the splash scene with only the kept objects and returns the SDK singleton, ready for a
    /// message.
    /// </summary>
    static UnityCallSDK Splash()
    {
        Host.Reset();
        Host.Load("SplashScreen", () => Host.Kept());
        return UnityCallSDK.Instance;
    }

    /// <summary>
    /// Keeps only the show calls and drops the U3dCallIOSBackString queries made while the replies
    /// are parsed.
    /// </summary>
    static string[] Shown() { return U3dPlugin.calls.Where(c => c.StartsWith("U3dCallIOS(")).ToArray(); }

    [Fact]
    public void Sdk801ReadsBannersInterstitialAndChannelThenOpensTheMenu()
    {
        UnityCallSDK sdk = Splash();
        // Both banner ids reply, and the test expects 128 to be chosen: its second field, 20,
        // becomes BannerTime30 and its fourth field, 40, becomes BannerTime60.
        U3dPlugin.statusReplies["104"] = "1,30,x,60";
        U3dPlugin.statusReplies["128"] = "3,20,x,40";
        // "1,45" turns on the 50-time flag and sets Time50 to 45, and the 600 reply becomes the
        // channel id.
        U3dPlugin.statusReplies["106"] = "1,45";
        U3dPlugin.statusReplies["600"] = "9488";
        Host.Sdk("SDKCallU3D", "801");

        Assert.Equal("128", UnityCallSDK.BannerId);
        Assert.Equal(20, sdk.BannerTime30);
        Assert.Equal(40, sdk.BannerTime60);
        Assert.True(Host.Get<bool>(sdk, "IsEnabled50Time"));
        Assert.Equal(45, Host.Get<int>(sdk, "Time50"));
        Assert.Equal("9488", sdk.ChannelID);
        Assert.True(UnityCallSDK.FinishInitialize);
        Assert.Equal(new[] { "U3dCallIOS(101,101,strNull)", "U3dCallIOS(500,500,strNull)" }, Shown());
        // The menu loads on the next frame, not during the message handler itself.
        Engine.Frame();
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ANonPositiveBannerIntervalTurnsThe30SecondCycleOffAndInterstitialZeroMeans50()
    {
        UnityCallSDK sdk = Splash();
        sdk.BannerTime30 = 30;
        UnityCallSDK.IsEnabledBanner30 = true;
        // A second field of 0 turns the 30 s cycle off but leaves BannerTime30 at its earlier 30.
        // The 60 still sets BannerTime60, and interstitial "1,0" gives Time50 the value 50.
        U3dPlugin.statusReplies["126"] = "1,0,x,60";
        U3dPlugin.statusReplies["106"] = "1,0";
        Host.Sdk("SDKCallU3D", "801");

        Assert.Equal("126", UnityCallSDK.BannerId);
        Assert.False(UnityCallSDK.IsEnabledBanner30);
        Assert.Equal(30, sdk.BannerTime30);
        Assert.Equal(60, sdk.BannerTime60);
        Assert.Equal(50, Host.Get<int>(sdk, "Time50"));
    }

    [Fact]
    public void Sdk802DoesOnlyTheChannelAndTheMenuAndUnknownMessagesAreIgnored()
    {
        UnityCallSDK sdk = Splash();
        U3dPlugin.statusReplies["600"] = "77";
        Host.Sdk("SDKCallU3D", "802");

        // "802" makes a single query (600) and the same two show calls, and FinishInitialize stays
        // false.
        Assert.Equal(new[] { "U3dCallIOSBackString(600,600,strNull)", "U3dCallIOS(101,101,strNull)", "U3dCallIOS(500,500,strNull)" }, U3dPlugin.calls);
        Assert.Equal("77", sdk.ChannelID);
        Assert.False(UnityCallSDK.FinishInitialize);
        Engine.Frame();
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

        U3dPlugin.calls.Clear();
        // Pressing X after the menu loads produces no native call and no scene change.
        Engine.Press(KeyCode.X);
        Engine.Frame();
        Assert.Empty(U3dPlugin.calls);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }
}

public class TimerTests
{
    /// <summary>"801" with banner 104 and interstitial 106, then the menu's banner request.</summary>
    static UnityCallSDK Started()
    {
        Host.Reset();
        Host.Load("SplashScreen", () => Host.Kept());
        // Registers the menu builder so the menu is built when "801" loads MenuScene; the second
        // frame lets the menu request banner 104.
        Host.OnLoad("MenuScene", () => MenuTests.BuildMenu());
        U3dPlugin.statusReplies["104"] = "1,30,x,60";
        U3dPlugin.statusReplies["106"] = "1,45";
        Host.Sdk("SDKCallU3D", "801");
        Engine.Frame();
        Engine.Frame();
        Assert.Contains("U3dCallIOS(104,104,strNull)", U3dPlugin.calls);
        // The log is cleared so the timer tests count only calls made from here on.
        U3dPlugin.calls.Clear();
        return UnityCallSDK.Instance;
    }

    static int Count(string call) { return U3dPlugin.calls.Count(c => c == call); }

    [Fact]
    public void BannerAsksAgainEvery30sOfRealTimeUntilEchoedAndTheInterstitialFollowsGameTime()
    {
        Started();
        // With the time scale at zero, only a real-time timer can fire: nothing at 29.5 s, and
        // several re-asks by 30.5 s because asking repeats until an echo arrives.
        Time.timeScale = 0;
        Engine.Run(29.5f, 0.1f);
        Assert.Equal(0, Count("getAndRe(104,104,strNull)"));
        Engine.Run(1f, 0.1f);
        Assert.True(Count("getAndRe(104,104,strNull)") > 1);
        // Echoing 104 stops the re-asks, so the next 29 s have none.
        U3dPlugin.idReplies["104"] = "104";
        Engine.Frame(0.1f);
        U3dPlugin.calls.Clear();
        Engine.Run(29f, 0.1f);
        Assert.Equal(0, Count("getAndRe(104,104,strNull)"));
        Assert.Equal(0, Count("getAndRe(106,106,strNull)"));

        // The interstitial timer follows game time and did not advance while paused; at scale 1 it
        // fires between 44.5 and 45.5 s, matching Time50 of 45.
        Time.timeScale = 1;
        Engine.Run(44.5f, 0.1f);
        Assert.Equal(0, Count("getAndRe(106,106,strNull)"));
        Engine.Run(1f, 0.1f);
        Assert.True(Count("getAndRe(106,106,strNull)") > 0);
    }

    [Fact]
    public void Sdk150ShowsTheBannerOnceAfter60sThenHandsBackToThe30sCycle()
    {
        Started();
        // "150" swaps the 30 s flag for the 60 s one; after 60.5 s the banner is shown exactly
        // once and the flags swap back.
        Host.Sdk("SDKCallU3D", "150");
        Assert.True(UnityCallSDK.IsEnabledBanner60 && !UnityCallSDK.IsEnabledBanner30);
        Engine.Run(59.5f, 0.1f);
        Assert.Equal(0, Count("U3dCallIOS(104,104,strNull)"));
        Assert.Equal(0, Count("getAndRe(104,104,strNull)"));
        Engine.Run(1f, 0.1f);
        Assert.Equal(1, Count("U3dCallIOS(104,104,strNull)"));
        Assert.True(UnityCallSDK.IsEnabledBanner30 && !UnityCallSDK.IsEnabledBanner60);
    }

    [Fact]
    public void ThreadGetStateShowsBannersAndTheInterstitialOnState1Or3()
    {
        UnityCallSDK sdk = Started();
        // State 3 for id 126 shows the configured banner 104 and sets BannerTime30 to 25. State 1
        // with interval 0 keeps 25, and state 0 shows nothing and ignores its interval of 9.
        Host.Sdk("ThreadGetState", "{\"id\":\"126\",\"state\":\"3\",\"timeInterval\":\"25\",\"act\":\"a\"}");
        Assert.Equal(new[] { "U3dCallIOS(104,104,strNull)" }, U3dPlugin.calls);
        Assert.Equal(25, sdk.BannerTime30);
        Host.Sdk("ThreadGetState", "{\"id\":\"129\",\"state\":\"1\",\"timeInterval\":\"0\",\"act\":\"a\"}");
        Assert.Equal(25, sdk.BannerTime30);
        U3dPlugin.calls.Clear();
        Host.Sdk("ThreadGetState", "{\"id\":\"104\",\"state\":\"0\",\"timeInterval\":\"9\",\"act\":\"a\"}");
        Assert.Empty(U3dPlugin.calls);
        Assert.Equal(25, sdk.BannerTime30);

        // Showing interstitial 106 pauses the game with time scale 0, and SDK message "106"
        // restores it to 1.
        Host.Sdk("ThreadGetState", "{\"id\":\"106\",\"state\":\"1\",\"timeInterval\":\"0\",\"act\":\"a\"}");
        Assert.Equal(new[] { "U3dCallIOS(106,106,strNull)" }, U3dPlugin.calls);
        Assert.Equal(0, Time.timeScale);
        Host.Sdk("SDKCallU3D", "106");
        Assert.Equal(1, Time.timeScale);
    }
}
