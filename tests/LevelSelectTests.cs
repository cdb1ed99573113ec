/*
 * Checks the level select scene: which levels are unlocked and reported, the level buttons, where
 * the button strip is placed, scene loading with and without the SDK, and the car recommendation
 * before level 3. LevelSelect resets the world, clears the reported level number, optionally seeds
 * levelCompleted and counts every level scene's load. It then builds the scene and runs one more
 * frame. BuildLevelSelect adds the persistent objects only when none survive from an earlier load,
 * so reloading LevelSelect within a test reuses them and keeps sound valid.
 */
using System.Linq;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests
{
    static LevelManager levels;
    static LO_LoadScene loader;
    static GameObject recommend, loadingBG;
    static RectTransform strip;
    static SoundManager sound;

    /// <summary>LevelSelect: LevelManager with its buttons and locks, LevelSlecttCtrl on the strip,
    /// "LevelSelectCanvas", "RecommendCarPanel", "LoadingBG" and LO_LoadScene.</summary>
    static void BuildLevelSelect()
    {
        if (SceneChangeManager.Instance == null) sound = Host.Kept();
        var canvas = Host.Make("LevelSelectCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        strip = Host.Panel("LevelButtons", canvas);
        // This offsetMax of (1, 2) is a marker: if it survives, the strip was not moved.
        strip.offsetMax = new Vector2(1, 2);
        strip.gameObject.AddComponent<LevelSlecttCtrl>();
        levels = Host.Make("LevelManager").AddComponent<LevelManager>();
        // Makes 14 buttons, Level1 to Level14, each with a "Lock" child whose visibility is
        // checked against the unlocked levels.
        levels.levelButtons = Enumerable.Range(1, 14).Select(i => Host.Make<Button>("Level" + i, strip)).ToArray();
        levels.levelLocks = levels.levelButtons.Select(b => Host.Panel("Lock", b.transform).gameObject).ToArray();
        recommend = Host.Make("RecommendCarPanel", canvas, typeof(RectTransform), typeof(RecommendPanel));
        var background = Host.Panel("BackgroundImg", recommend.transform);
        Host.Make<Image>("CarIconImg", background);
        Host.Make<Button>("CloseButton", background);
        Host.Make<Button>("GetCarButton", background);
        Host.Make<Text>("TipText", background);
        loadingBG = Host.Panel("LoadingBG", canvas).gameObject;
        loader = Host.Make("LoadScene").AddComponent<LO_LoadScene>();
        // Sets a private field by reflection. The recommendation test sees the close button hidden
        // at first and shown by 1.2 seconds.
        Host.Set(loader, "closeButtonFade", 1f);
    }

    /// <summary>
    /// Counts how many level scenes were loaded, so a test can show that a level loads only once.
    /// </summary>
    static int loads;

    static void LevelSelect(int completed = -1)
    {
        Host.Reset();
        // A stored value of -1 makes any completed level count as new for the progress report.
        PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, -1);
        if (completed >= 0) PlayerPrefs.SetInt("levelCompleted", completed);
        loads = 0;
        for (int i = 1; i <= 14; i++) Host.OnLoad("Level_" + i.ToString("00"), () => loads++);
        Host.Load("LevelSelect", BuildLevelSelect);
        Engine.Frame();
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void CompletedLevelsAndTheNextAreUnlockedAndTheReachedLevelIsReportedOnce()
    {
        LevelSelect(3);
        // With 3 completed levels, the first four buttons work and the rest stay locked. Level 4,
        // one past the completed count, is reported once, and 3 is stored.
        Assert.Equal(Enumerable.Range(0, 14).Select(i => i <= 3), levels.levelButtons.Select(b => b.interactable));
        Assert.Equal(Enumerable.Range(0, 14).Select(i => i > 3), levels.levelLocks.Select(l => l.activeSelf));
        Assert.Equal(new[] { "getGameProgress(level_number,4,1)" }, U3dPlugin.calls.Where(c => c.StartsWith("getGameProgress")));
        Assert.Equal(3, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));

        // Reloading with the same stored number sends no second report.
        SceneManager.LoadScene("LevelSelect");
        Engine.Frame();
        Engine.Frame();
        Assert.Single(U3dPlugin.calls, c => c.StartsWith("getGameProgress"));

        // Removing the SDK bridge before reloading with levelCompleted 5 still updates the locks
        // and the stored number.
        Object.Destroy(UnityCallSDK.Instance.gameObject);
        UnityCallSDK.Instance = null;
        PlayerPrefs.SetInt("levelCompleted", 5);
        SceneManager.LoadScene("LevelSelect");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(Enumerable.Range(0, 14).Select(i => i > 5), levels.levelLocks.Select(l => l.activeSelf));
        Assert.Equal(5, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
    }

    [Fact]
    public void EachLevelButtonClicksAndLoadsItsLevel()
    {
        LevelSelect(13);
        for (int i = 1; i <= 14; i++)
        {
            typeof(LevelManager).GetMethod("UI_levelButton" + i.ToString("00")).Invoke(levels, null);
            Engine.Frame();
            Assert.Equal("Level_" + i.ToString("00"), Scene());
            // The build index runs 3 ahead of the level number, for example Level_05 at index 8.
            // Each click also plays the click sound, 14 in all.
            Assert.Equal(i + 3, SceneManager.GetActiveScene().buildIndex);
            SceneManager.LoadScene("LevelSelect");
            Engine.Frame();
        }
        Assert.Equal(14, sound.fxSource.oneShots.Count(c => c == sound.buttonClickSound));
    }

    [Fact]
    public void TheStripIsPlacedForLevels1To9AndLeftAsItIsOtherwise()
    {
        LevelSelect(1);
        // Every placement keeps the strip 4700 wide: 4700 - 0, 1900 - (-2800) and 200 - (-4500).
        // Levels 9 and 10 share the last position.
        Assert.Equal(new Vector2(4700, 334), strip.offsetMax);
        Assert.Equal(new Vector2(0, -334), strip.offsetMin);
        foreach (var expected in new[] { (5, 1900f, -2800f), (9, 200f, -4500f), (10, 200f, -4500f) })
        {
            // Disabling and re-enabling the strip makes it read levelCompleted again and
            // reposition.
            strip.gameObject.SetActive(false);
            PlayerPrefs.SetInt("levelCompleted", expected.Item1);
            strip.gameObject.SetActive(true);
            Assert.Equal(new Vector2(expected.Item2, 334), strip.offsetMax);
            Assert.Equal(new Vector2(expected.Item3, -334), strip.offsetMin);
        }
        LevelSelect();
        Assert.Equal(new Vector2(1, 2), strip.offsetMax);
    }

    [Fact]
    public void LoadingGoesThroughTheSdkWithA10SecondFallback()
    {
        LevelSelect(3);
        // With status "3" and no callback, the load falls back after 10 seconds: at 9.9 seconds it
        // has not happened, and by 10.1 seconds it has.
        U3dPlugin.statusReplies["113"] = "3";
        loader.ChangeToSceneLoading("Level_02");
        Assert.Equal("Level_02", UnityCallSDK.Instance.LoadSceneName);
        Assert.Contains("U3dCallIOS(113,113,strNull)", U3dPlugin.calls);
        Engine.Run(9.9f);
        Assert.Equal("LevelSelect", Scene());
        Engine.Run(0.2f);
        Assert.Equal("Level_02", Scene());

        LevelSelect(3);
        U3dPlugin.statusReplies["113"] = "1";
        loader.ChangeToSceneLoading("Level_04");
        Engine.Run(1f);
        // A callback at 1 second loads the level on the next frame. The 10-second fallback that
        // follows does not load it again.
        Host.Sdk("SDKCallU3D", "113");
        Engine.Frame();
        Assert.Equal("Level_04", Scene());
        Engine.Run(10f);
        Assert.Equal(1, loads);

        LevelSelect(3);
        // With no status primed, no SDK call is made and the level loads on the next frame.
        loader.ChangeToSceneLoading("Level_03");
        Engine.Frame();
        Assert.Equal("Level_03", Scene());
        Assert.DoesNotContain("U3dCallIOS(113,113,strNull)", U3dPlugin.calls);

        LevelSelect(3);
        loader.ChangeToScene("Level_01");
        Engine.Frame();
        Assert.Equal("Level_01", Scene());
    }

    [Fact]
    public void BeforeLevel3AnOwnerOfCar0Or1IsOfferedCar2()
    {
        LevelSelect(3);
        // Owning car 1 and heading for level 3 opens the panel with vehicles[2]'s icon. Id 118 is
        // called after 1.2 seconds and before 1.7 seconds, while the scene stays LevelSelect.
        PlayerPrefs.SetInt("OwnedCarIndex1", 1);
        U3dPlugin.statusReplies["118"] = "1";
        loader.RecommendSeceneLoad("Level_03");
        Transform close = recommend.transform.Find("BackgroundImg/CloseButton");
        Assert.True(recommend.activeSelf);
        Assert.Same(PlayerVehicles.Instance.vehicles[2].IconImage, recommend.transform.Find("BackgroundImg/CarIconImg").GetComponent<Image>().sprite);
        Assert.False(close.gameObject.activeSelf);
        Engine.Run(1.2f);
        Assert.True(close.gameObject.activeSelf);
        Assert.DoesNotContain("U3dCallIOS(118,,strNull)", U3dPlugin.calls);
        Engine.Run(0.5f);
        Assert.Contains("U3dCallIOS(118,,strNull)", U3dPlugin.calls);
        Assert.Equal("LevelSelect", Scene());

        // Closing the panel shows LoadingBG and loads the level on the next frame.
        loader.CloseRecommendPanel();
        Assert.True(loadingBG.activeSelf);
        Assert.False(recommend.activeSelf || close.gameObject.activeSelf);
        Engine.Frame();
        Assert.Equal("Level_03", Scene());
    }

    [Fact]
    public void WithoutTheOfferTheLevelLoadsAtOnce()
    {
        // With no extra cars, or with cars 0 and 2 owned, level 3 loads at once. Level 2 loads at
        // once even for an owner of car 0.
        foreach (string[] owned in new[] { new string[0], new[] { "OwnedCarIndex0", "OwnedCarIndex2" } })
        {
            LevelSelect(3);
            foreach (string key in owned) PlayerPrefs.SetInt(key, 1);
            loader.RecommendSeceneLoad("Level_03");
            Assert.False(recommend.activeSelf);
            Engine.Frame();
            Assert.Equal("Level_03", Scene());
        }
        LevelSelect(3);
        PlayerPrefs.SetInt("OwnedCarIndex0", 1);
        loader.RecommendSeceneLoad("Level_02");
        Engine.Frame();
        Assert.Equal("Level_02", Scene());
    }

    [Fact]
    public void GettingCar2ByVideoOwnsAndSelectsItAndLoadsTheLevel()
    {
        LevelSelect(3);
        PlayerPrefs.SetInt("OwnedCarIndex0", 1);
        U3dPlugin.statusReplies["56"] = "1";
        loader.RecommendSeceneLoad("Level_03");
        // Getting the car hides the panel and reports the purchase at once. The id 56 call follows
        // a frame later.
        loader.GetCar();
        Assert.False(recommend.activeSelf);
        Assert.Contains("getGameProgress(buy_car_people,米拉利,1)", U3dPlugin.calls);
        Engine.Frame();
        Assert.Contains("U3dCallIOS(56,,strNull)", U3dPlugin.calls);

        // The "56" callback owns and selects car 2, and the level loads on the next frame.
        Host.Sdk("SDKCallU3D", "56");
        Assert.True(PlayerPrefs.HasKey("OwnedCarIndex2"));
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedVehicleIndex"));
        Engine.Frame();
        Assert.Equal("Level_03", Scene());
    }

    [Fact]
    public void RecommendPanelFindsItsPartsLogsTheMissingOnesAndSetsTheIcon()
    {
        Host.Reset();
        var panel = Host.Make("RecommendCarPanel", null, typeof(RectTransform)).AddComponent<RecommendPanel>();
        var icon = Host.Make<Image>("CarIconImg", panel.transform);
        Host.Make<Button>("CloseButton", panel.transform);
        // Host.Log captures the console while the panel starts. The two missing children are
        // logged as errors, and the found icon is not.
        string log = Host.Log(() => Engine.Frame());
        Assert.Same(icon, panel.CarIconImg);
        Assert.NotNull(panel.CloseButton);
        Assert.Contains("Error: RecommendPanel预制体的GetCarButton为空或不存在", log);
        Assert.Contains("Error: RecommendPanel预制体的TipText为空或不存在", log);
        Assert.DoesNotContain("CarIconImg为空", log);
        var sprite = new Sprite { name = "Car" };
        panel.SetCarIconImage(sprite);
        Assert.Same(sprite, icon.sprite);
    }
}
