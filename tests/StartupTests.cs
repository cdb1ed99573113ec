using System.Collections.Generic;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartupTests
{
    static GameObject splash, loading;

    /// <summary>SplashScreen as the game's scene holds it: the kept objects and InitializeManager.</summary>
    static void BuildSplash(bool fadeManager)
    {
        Host.Kept();
        if (fadeManager)
        {
            var fade = Host.Make("FadeScreenManager", null, typeof(FadeScreenManager)).GetComponent<FadeScreenManager>();
            fade.fadeImage = Host.Make<Image>("FadeImage", fade.transform);
            fade.fadeImage.gameObject.SetActive(false);
        }
        splash = Host.Make("SplashScreen");
        loading = Host.Make("Loading");
        var init = Host.Make("InitializeManager").AddComponent<InitializeManager>();
        Host.Set(init, "SplashScreen", splash);
        Host.Set(init, "Loading", loading);
    }

    [Fact]
    public void FirstRunSeedsSettingsAndGoesToTheMenuThroughTheFade()
    {
        Host.Reset();
        Host.Load("SplashScreen", () => BuildSplash(true));

        Assert.Equal((int)SoundManager.SoundState.FxAndMusicOn, PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
        Assert.Equal(-1, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
        foreach (string key in new[] { GameSettings.LEVEL_PASS, GameSettings.SELECT_CAR_PEOPLE, GameSettings.FIRST_LEVEL_PASS, GameSettings.Watch_Car_Count })
            Assert.Equal("", PlayerPrefs.GetString(key, null));
        Assert.True(PlayerPrefs.HasKey(GameSettings.PLAYER_STATS_PP));
        Assert.True(splash.activeSelf && !loading.activeSelf);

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
        PlayerPrefs.SetInt(GameSettings.SOUND_STATE_PP, (int)SoundManager.SoundState.MusicOff);
        PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, 4);
        PlayerPrefs.SetString(GameSettings.PLAYER_STATS_PP, "kept");
        Host.Load("SplashScreen", () => BuildSplash(false));
        Engine.Run(3.05f);

        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Equal((int)SoundManager.SoundState.MusicOff, PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
        Assert.Equal(4, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
        Assert.Equal("kept", PlayerPrefs.GetString(GameSettings.PLAYER_STATS_PP));
        Assert.False(PlayerPrefs.HasKey(GameSettings.LEVEL_PASS));
    }

    [Fact]
    public void SplashLogosShowInTurnAfterTheFade()
    {
        Host.Reset();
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
        Assert.Contains("Error: We couldn't find the Canvas", Host.Log(manager.SpawnLogosUIImages));

        var canvas = Host.Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        string log = Host.Log(manager.SpawnLogosUIImages);

        Assert.Contains("Error: We have found a logo with a null sprite.", log);
        Assert.True(old == null);
        Image made = manager.splashSceneElementsList[0].elementImage;
        Assert.Equal("Logo: Studio", made.name);
        Assert.Same(canvas, made.transform.parent);
        Assert.Equal(300, ((RectTransform)made.transform).sizeDelta.x);
    }
}
