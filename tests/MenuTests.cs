/*
 * Runs the menu scene end to end. Each test resets the host and loads MenuScene with a builder
 * that wires a MenuSceneController, About, ResetData or SuspensionIcon to freshly made panels and
 * widgets. It then advances frames and checks four things: which panels are visible, the saved
 * PlayerPrefs, the sound state and the calls recorded by U3dPlugin. The static menu and sound
 * fields are shared, so any test that reads them must call Menu() first. A small loopback HTTP
 * server lets the About test fetch its two texts over real HTTP.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>MenuScene: MenuSceneController with its four panels, buttons, music toggle and texts.</summary>
    public static MenuSceneController BuildMenu()
    {
        // Everything hangs off one Canvas, and the four panels sit directly under it so Panels()
        // can read their activeSelf in a fixed order.
        var canvas = Host.Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        var menu = Host.Make<MenuSceneController>("MenuSceneController", canvas);
        menu.mainMenuPanel = Host.Panel("MainMenuPanel", canvas);
        menu.settingsPanel = Host.Panel("SettingsPanel", canvas);
        menu.shopMenu = Host.Panel("ShopMenu", canvas);
        menu.AboutPanl = Host.Panel("AboutPanel", canvas);
        menu.startButton = Host.Make<Button>("StartButton", menu.mainMenuPanel);
        // Listeners are attached by hand, so invoking onClick in a test reaches the same handler a
        // click in the scene would.
        menu.startButton.onClick.AddListener(menu.UiButton_start);
        menu.settingsButton = Host.Make<Button>("SettingsButton", menu.mainMenuPanel);
        menu.settingsButton.onClick.AddListener(menu.UIButton_settings);
        menu.musicToggle = Host.Make<Toggle>("MusicToggle", menu.settingsPanel);
        menu.coinText = Host.Make<Text>("CoinText", menu.mainMenuPanel);
        menu.gongsiText = Host.Make<Text>("CompanyText", menu.mainMenuPanel);
        return menu;
    }

    /// <summary>
    /// Filled in by Menu()'s load callback.
    /// </summary>
    static MenuSceneController menu;
    static SoundManager sound;

    static void Menu()
    {
        // Reset comes before the load; the first test relies on starting with no saved Coins and
        // an empty U3dPlugin.calls list.
        Host.Reset();
        // The builder runs inside the load callback, so the menu's objects exist when the scene's
        // first frame runs.
        Host.Load("MenuScene", () => { sound = Host.Kept(); menu = BuildMenu(); });
    }

    static bool[] Panels()
    {
        // The order is main, settings, shop, about, and every expected array follows it; for
        // example {false, true, false, false} means only the settings panel is showing.
        return new[] { menu.mainMenuPanel, menu.settingsPanel, menu.shopMenu, menu.AboutPanl }.Select(p => p.gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void FirstMenuSeedsAndShowsTheCoinsWithTheMainPanelAloneAndAsksForTheBannerOnce()
    {
        Menu();
        // BannerId is set after the load but before the first frame, so the banner request made on
        // that frame carries 104.
        UnityCallSDK.BannerId = "104";
        Engine.Frame();

        // With no saved Coins, the first frame seeds 20000 and prints it.
        Assert.Equal(20000, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("20000", menu.coinText.text);
        Assert.Equal(new[] { true, false, false, false }, Panels());
        Assert.True(sound.musicSource.isPlaying);
        // The id goes out twice, and the unused third argument shows as strNull.
        Assert.Equal(new[] { "U3dCallIOS(104,104,strNull)" }, U3dPlugin.calls);
        Assert.True(UnityCallSDK.IsEnabledBanner30);

        // Reloading the scene with 120 saved coins shows 120 rather than reseeding, and the call
        // list still holds one entry, so the banner is requested only on the first menu load.
        PlayerPrefs.SetInt("Coins", 120);
        SceneManager.LoadScene("MenuScene");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("120", menu.coinText.text);
        Assert.Single(U3dPlugin.calls);
    }

    [Fact]
    public void EachButtonLeavesItsPanelsVisibleAndClicks()
    {
        Menu();
        Engine.Frame();
        menu.settingsButton.onClick.Invoke();
        Assert.Equal(new[] { false, true, false, false }, Panels());
        menu.UIButton_About();
        Assert.Equal(new[] { false, false, false, true }, Panels());
        menu.CloseAboutPanlBtnClick();
        Assert.Equal(new[] { true, false, false, false }, Panels());
        menu.GetCoinsButton();
        Assert.Equal(new[] { false, false, true, false }, Panels());
        menu.ShopBackButton();
        Assert.Equal(new[] { true, false, false, false }, Panels());
        menu.UIButton_settings();
        menu.UIButton_BackToMainMenu();
        Assert.Equal(new[] { true, false, false, false }, Panels());
        // Seven handler calls happened above: settings, about, close-about, get-coins, shop-back,
        // settings and back-to-main. Each one plays buttonClickSound once.
        Assert.Equal(7, sound.fxSource.oneShots.Count(c => c == sound.buttonClickSound));

        menu.UIButton_Quit();
        // Quit is seen through Engine.quitRequested, and the test carries on; Start then loads
        // PlayerSelect on the next frame.
        Assert.True(Engine.quitRequested);
        menu.startButton.onClick.Invoke();
        Engine.Frame();
        Assert.Equal("PlayerSelect", SceneManager.GetActiveScene().name);
        // Eight one-shots in all, one more than the seven clicks, across Quit and Start together.
        Assert.Equal(8, sound.fxSource.oneShots.Count);
    }

    [Fact]
    public void MusicToggleStopsAndRestartsTheMusicAndSavesTheState()
    {
        Menu();
        Engine.Frame();
        menu.musicToggle.isOn = false;
        // The toggle is set first and the handler called by hand; the handler acts on the toggle's
        // current isOn.
        menu.UIToggle_SetMusicState();
        Assert.False(sound.musicSource.isPlaying);
        Assert.Equal((int)SoundManager.SoundState.MusicOff, PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
        // Once the saved state is MusicOff, PlayBackgroundMusic stays silent, so the saved setting
        // gates later playback and doesn't just stop the current track.
        sound.PlayBackgroundMusic();
        Assert.False(sound.musicSource.isPlaying);

        menu.musicToggle.isOn = true;
        menu.UIToggle_SetMusicState();
        Assert.True(sound.musicSource.isPlaying);
        Assert.Equal(sound.backgroundMusic, sound.musicSource.clip);
        // Turning music back on restarts backgroundMusic and saves FxAndMusicOn, so effects count
        // as on too.
        Assert.Equal((int)SoundManager.SoundState.FxAndMusicOn, PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
    }

    /// <summary>A loopback HTTP server that serves the given files by path, until disposed.</summary>
    sealed class FileServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Address;

        /// <summary>
        /// Arguments alternate path and body, for example ("/a.txt", "A"); a request for /a.txt
        /// finds index 0 and gets element 1 back.
        /// </summary>
        public FileServer(params string[] pathsAndTexts)
        {
            // Binding a TcpListener to port 0 makes the OS pick a free loopback port, which is
            // released and then claimed through the HttpListener prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Address);
            listener.Start();
            // Requests are served one at a time on a background task while the listener is
            // listening.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, which ends the loop.
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    int i = Array.IndexOf(pathsAndTexts, context.Request.Url.AbsolutePath);
                    // A path that isn't listed gets 404 with an empty body.
                    context.Response.StatusCode = i < 0 ? 404 : 200;
                    byte[] body = Encoding.UTF8.GetBytes(i < 0 ? "" : pathsAndTexts[i + 1]);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        public void Dispose() { listener.Close(); }
    }

    [Fact]
    public void AboutShowsTheCompanyAndLoadsBothTextsIntoPanelsSizedToThem()
    {
        Host.Reset();
        About about = null;
        Host.Load("MenuScene", () =>
        {
            Host.Kept();
            about = Host.Make<About>("About");
            about.company = Host.Make<Text>("Company", about.transform);
            about._yhRect = Host.Panel("YhPanel", about.transform);
            about._ysRect = Host.Panel("YsPanel", about.transform);
            about.yh = Host.Make<Text>("Yh", about._yhRect);
            about.ys = Host.Make<Text>("Ys", about._ysRect);
            ((RectTransform)about.yh.transform).sizeDelta = new Vector2(600, 300);
            ((RectTransform)about.ys.transform).sizeDelta = new Vector2(600, 500);
        });
        // Host.Sdk delivers the name as the GetCompanyName callback; on the next frame About logs
        // the key it maps to, zjld, and shows the full name.
        Host.Sdk("GetCompanyName", "深圳指尖灵动科技");
        Assert.Contains("companyName========zjld", Host.Log(() => Engine.Frame()));
        Assert.Equal("深圳指尖灵动科技", about.company.text);
        // An unrecognised name maps to CompanyName.None.
        Assert.Equal(CompanyName.None, GYManager.GetName("another studio"));

        using (var server = new FileServer("/zjld/yhxy.txt", "user agreement", "/zjld/yszc.txt", "privacy policy"))
        {
            // The server is closed before Engine.Frame runs, yet both texts appear afterwards, so
            // this test depends on the requests being answered by the time Load returns.
            about.Load(server.Address, "zjld");
        }
        Engine.Frame();
        Assert.Equal("user agreement", about.yh.text);
        Assert.Equal("privacy policy", about.ys.text);
        // Each panel becomes its text's height plus 20: 300 gives 320, and 500 gives 520.
        Assert.Equal(320, about._yhRect.sizeDelta.y);
        Assert.Equal(520, about._ysRect.sizeDelta.y);
    }

    [Fact]
    public void LoadInfoReadsTheCompanyTextFromResources()
    {
        // The file is written under the test output directory as Resources/raw/hxy/yszc.txt, and
        // LoadInfo("hxy", "yszc") reads it back without being given an extension.
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "raw", "hxy");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "yszc.txt"), "privacy text");
        Assert.Equal("privacy text", GYManager.LoadInfo("hxy", "yszc"));
    }

    [Fact]
    public void ResetClicksAndDeletesEverySavedKey()
    {
        Menu();
        Engine.Frame();
        PlayerPrefs.SetInt("levelCompleted", 4);
        var reset = Host.Make("ResetButton").AddComponent<ResetData>();
        reset.Reset();
        // Coins comes from the menu load and levelCompleted is set here; after Reset none of the
        // checked keys remains, and the last one-shot is the button click.
        Assert.False(PlayerPrefs.HasKey("Coins") || PlayerPrefs.HasKey("levelCompleted") || PlayerPrefs.HasKey(GameSettings.SOUND_STATE_PP));
        Assert.Equal(sound.buttonClickSound, sound.fxSource.oneShots.Last());
    }

    [Theory]
    [InlineData(true, "200")]
    [InlineData(false, "201")]
    public void FloatingIconShowsOnlyWhenTheSdkHasIt(bool isIconIn, string id)
    {
        // Each case runs twice, with the status reply "0" and then "3". Only "3" makes the icon
        // send U3dCallIOS with an empty second argument, while the status query by id is made both
        // times.
        foreach (string status in new[] { "0", "3" })
        {
            Host.Reset();
            U3dPlugin.statusReplies[id] = status;
            // isIcon_In true pairs with id 200 and false with id 201, per the InlineData rows.
            Host.Load("MenuScene", () => { Host.Kept(); Host.Make("Icon").AddComponent<SuspensionIcon>().isIcon_In = isIconIn; });
            Engine.Frame();
            Assert.Equal(status == "3", U3dPlugin.calls.Contains("U3dCallIOS(" + id + ",,strNull)"));
            Assert.Contains("U3dCallIOSBackString(" + id + "," + id + ",strNull)", U3dPlugin.calls);
        }
    }
}
