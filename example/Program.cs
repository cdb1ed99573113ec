// The start. Unity hosts this game: it loads a scene, creates its objects with their Inspector
// values and calls the scripts every frame. Here this program plays the host's part for the first
// two scenes, SplashScreen and MenuScene, through the engine stand-in; what it prints is the game's
// own log.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static MenuSceneController menu;

    static void Main()
    {
        // The handler fills each scene as it loads, and it is attached before the first LoadScene
        // so the splash scene is built too; the engine wakes the objects made here only after the
        // handler returns, so the fields set below are in place before Awake and OnEnable.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "SplashScreen") BuildSplashScreen();
            if (scene.name == "MenuScene") BuildMenuScene();
        };
        SceneManager.LoadScene("SplashScreen");
        // Steps frames of 1/30 s, at most 300 of them (10 s of game time), and stops early once
        // MenuScene is the active scene and its coin text has been filled; menu stays null until
        // BuildMenuScene runs.
        for (float t = 0; t < 10f && !(menu != null && SceneManager.GetActiveScene().name == "MenuScene" && menu.coinText.text != ""); t += 1f / 30f)
            Engine.Frame(1f / 30f);
        Console.WriteLine("MenuScene coin text: " + menu.coinText.text);
    }

    /// <summary>
    /// Passing false to SetParent keeps the new object's local position, rotation and scale as they
    /// are, instead of changing them to hold its world placement.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // Sets an Inspector field, public or [SerializeField] private.
    static void Set(object target, string field, object value)
    {
        // Private fields are found only when declared on the script's own type, not on a base
        // class, and a name that matches no field makes GetField return null, so the call throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void BuildSplashScreen()
    {
        // The managers are made in the first scene only; those whose Awake calls
        // DontDestroyOnLoad, such as SoundManager and FadeScreenManager, stay for the later
        // scenes.
        Make("UnityCallSDK", null, typeof(UnityCallSDK));
        Make("SceneChangeManager", null, typeof(SceneChangeManager));
        var sound = Make("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
        sound.backgroundMusic = new AudioClip { name = "Music" };
        sound.buttonClickSound = new AudioClip { name = "Click" };
        var fade = Make("FadeScreenManager", null, typeof(FadeScreenManager)).GetComponent<FadeScreenManager>();
        var fadeCanvas = Make("FadeCanvas", fade.transform, typeof(RectTransform), typeof(Canvas));
        fade.fadeImage = Make("FadeImage", fadeCanvas.transform, typeof(Image)).GetComponent<Image>();
        // The fade image starts hidden; FadeScreenManager shows it only while a scene change is
        // fading.
        fade.fadeImage.gameObject.SetActive(false);

        var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        var splash = Make("SplashScreen", canvas, typeof(RectTransform));
        var loading = Make("Loading", canvas, typeof(RectTransform));
        var init = Make("InitializeManager", null).AddComponent<InitializeManager>();
        Set(init, "SplashScreen", splash);
        Set(init, "Loading", loading);
        var logo = Make("Logo", splash.transform, typeof(Image)).GetComponent<Image>();
        var splashManager = Make("SplashSceneManager", null, typeof(SplashSceneManager)).GetComponent<SplashSceneManager>();
        splashManager.splashSceneElementsList = new List<SplashSceneUIElement>
        {
            new SplashSceneUIElement { elementImage = logo, logoSprite = new Sprite { name = "Logo" }, fadeDuration = 1f }
        };
    }

    static void BuildMenuScene()
    {
        var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        // Kept in a static field so that Main's frame loop can watch the coin text.
        menu = Make("MenuSceneController", canvas, typeof(RectTransform)).AddComponent<MenuSceneController>();
        menu.mainMenuPanel = (RectTransform)Make("MainMenuPanel", canvas, typeof(RectTransform)).transform;
        menu.shopMenu = (RectTransform)Make("ShopMenu", canvas, typeof(RectTransform)).transform;
        menu.settingsPanel = (RectTransform)Make("SettingsPanel", canvas, typeof(RectTransform)).transform;
        menu.AboutPanl = (RectTransform)Make("AboutPanel", canvas, typeof(RectTransform)).transform;
        menu.startButton = Make("StartButton", menu.mainMenuPanel, typeof(Button)).GetComponent<Button>();
        // Each button's click is wired to its handler here, as the OnClick list set in the
        // Inspector would do in the scene.
        menu.startButton.onClick.AddListener(menu.UiButton_start);
        menu.settingsButton = Make("SettingsButton", menu.mainMenuPanel, typeof(Button)).GetComponent<Button>();
        menu.settingsButton.onClick.AddListener(menu.UIButton_settings);
        menu.rateButton = Make("RateButton", menu.mainMenuPanel, typeof(Button)).GetComponent<Button>();
        menu.rateButton.onClick.AddListener(menu.UIButton_Rate);
        menu.moreGamesButton = Make("MoreGamesButton", menu.mainMenuPanel, typeof(Button)).GetComponent<Button>();
        menu.moreGamesButton.onClick.AddListener(menu.UIButton_MoreGames);
        menu.leaderboardButton = Make("LeaderboardButton", menu.mainMenuPanel, typeof(Button)).GetComponent<Button>();
        menu.leaderboardButton.onClick.AddListener(menu.UIButton_Leaderboard);
        menu.musicToggle = Make("MusicToggle", menu.settingsPanel, typeof(Toggle)).GetComponent<Toggle>();
        menu.coinText = Make("CoinText", menu.mainMenuPanel, typeof(Text)).GetComponent<Text>();
        menu.gongsiText = Make("CompanyText", menu.mainMenuPanel, typeof(Text)).GetComponent<Text>();
    }
}
