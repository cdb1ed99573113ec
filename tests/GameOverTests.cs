/*
 * Checks the race scene's game-over, revive offer, treasure-chest reward, pause and scene-leaving
 * flows by driving a loaded Race through frames and elapsed time. Each test begins with Started,
 * then changes race fields directly to cause an event. SDK replies are primed in
 * U3dPlugin.statusReplies before the game asks for them, and SDK callbacks arrive through Host.Sdk
 * the way the native side sends them. Engine.Frame runs one frame and Engine.Run lets a number of
 * seconds pass, so the timing assertions depend on the order of these calls.
 */
using System.Linq;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameOverTests
{
    /// <summary>
    /// Loads and starts a race, then clears the recorded SDK calls so later Contains and
    /// DoesNotContain checks only see calls made after setup.
    /// </summary>
    static Race Started()
    {
        Race race = Race.Load();
        race.Start();
        U3dPlugin.calls.Clear();
        return race;
    }

    /// <summary>
    /// The revive offer's countdown digits are read from the Text on race.revive.
    /// </summary>
    static Text CountDownText(Race race) { return race.revive.GetComponent<Text>(); }

    [Fact]
    public void NoHealthLeftEndsTheGameWithTheReviveOffer()
    {
        Race race = Started();
        // Status "1" for id 121 is set before the death, so the game's call for that id shows up
        // among the recorded calls checked below.
        U3dPlugin.statusReplies["121"] = "1";
        race.player.currentHealth = 0;
        // One frame with zero health is enough to end the game, play the game-over clip last, take
        // control away and hide the car.
        Engine.Frame();

        Assert.True(race.gm.gameOver);
        Assert.Equal(race.sound.gameOverSound, race.sound.fxSource.oneShots.Last());
        Assert.False(race.player.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(race.player.gameObject.activeSelf);
        Assert.True(race.ui.GmaeOverADPanel.gameObject.activeSelf && !race.ui.gameHudPanel.gameObject.activeSelf);
        // The countdown starts at 10 and shows 9 after 1.1 seconds, so it counts down one step per
        // second.
        Assert.Equal("10", CountDownText(race).text);
        Engine.Run(1.1f);
        Assert.Equal("9", CountDownText(race).text);
        Assert.Contains("U3dCallIOS(121,,strNull)", U3dPlugin.calls);
        Assert.False(race.ui.gameOverPanel.gameObject.activeSelf);
    }

    [Fact]
    public void AfterTheOfferWasTakenDeathOpensTheFinalPanel()
    {
        Race race = Started();
        // With IsGameResur already true, death skips the revive offer and opens the final panel.
        // Health of -2 counts as dead just as 0 does.
        race.gm.IsGameResur = true;
        race.player.currentHealth = -2;
        Engine.Frame();
        Assert.True(race.ui.gameOverPanel.gameObject.activeSelf && !race.ui.GmaeOverADPanel.gameObject.activeSelf);
        GameObject next = race.ui.gameOverPanel.Find("NextButton").gameObject;
        // NextButton on the final panel starts hidden and is shown within 0.6 seconds.
        Assert.False(next.activeSelf);
        Engine.Run(0.6f);
        Assert.True(next.activeSelf);
    }

    [Fact]
    public void AnEmptyTankOpensTheReviveOfferButNothingEndsWithoutEnemies()
    {
        Race race = Started();
        // An empty tank opens the revive offer, but unlike a death it leaves the car active.
        race.gm.currentFuel = 0;
        Engine.Frame();
        Assert.True(race.ui.GmaeOverADPanel.gameObject.activeSelf);
        Assert.True(race.player.gameObject.activeSelf);

        race = Race.Load(enemies: 1);
        race.Start();
        // Destroying the only enemy and clearing gameWon both before and after a frame leaves a
        // race with no enemies that is not won. The asserts below show that zero health then ends
        // nothing, even after a second.
        Object.Destroy(race.enemies[0].gameObject);
        race.gm.gameWon = false;
        Engine.Frame();
        race.gm.gameWon = false;
        race.player.currentHealth = 0;
        Engine.Run(1f);
        Assert.False(race.gm.gameOver);
        Assert.False(race.ui.GmaeOverADPanel.gameObject.activeSelf);
    }

    [Fact]
    public void TheReviveAdBringsANewCarWithFullHealthAndFuel()
    {
        Race race = Started();
        Player old = race.player;
        race.player.currentHealth = 0;
        // Fuel is lowered to 3 so the refill to 10 after the revive can be seen.
        race.gm.currentFuel = 3;
        Engine.Frame();
        // Status "1" for id 51 lets PopupResurrectionAD make its call with the message text, and
        // EventID becomes "1" while the ad is pending.
        U3dPlugin.statusReplies["51"] = "1";
        race.ui.PopupResurrectionAD();
        Engine.Frame();
        Assert.Contains("U3dCallIOS(51,复活,strNull)", U3dPlugin.calls);
        Assert.Equal("1", UnityCallSDK.Instance.EventID);
        // The countdown stays frozen while the ad is out: after 2 seconds it still shows the same
        // digits.
        string shown = CountDownText(race).text;
        Engine.Run(2f);
        Assert.Equal(shown, CountDownText(race).text);

        // The "51" callback replaces the car. The old one is destroyed, and a new "Car_0(Clone)"
        // is placed at (10, 0, 20) with health 100, fuel 10 and control restored.
        Host.Sdk("SDKCallU3D", "51");
        Engine.Frame();
        // Unity's overloaded == reports a destroyed object as null, while NotSame confirms that
        // race.player now refers to a different object.
        Assert.True(old == null);
        Assert.NotSame(old, race.player);
        Assert.Equal("Car_0(Clone)", race.player.name);
        Assert.Equal(new Vector3(10, 0, 20).ToString(), race.player.transform.position.ToString());
        Assert.Equal(100, race.player.currentHealth);
        Assert.Equal(10, race.gm.currentFuel);
        Assert.False(race.gm.gameOver);
        Assert.True(race.player.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(race.ui.gameHudPanel.gameObject.activeSelf && !race.ui.GmaeOverADPanel.gameObject.activeSelf);
    }

    [Fact]
    public void TheOfferLapsesWhenTheCountdownRunsOutOrTheAdIsRefused()
    {
        Race race = Started();
        race.player.currentHealth = 0;
        Engine.Frame();
        // The offer lasts 10 seconds: at 9.9 seconds the final panel is still hidden, and by 10.1
        // seconds it replaces the offer.
        Engine.Run(9.9f);
        Assert.False(race.ui.gameOverPanel.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(race.ui.gameOverPanel.gameObject.activeSelf && !race.ui.GmaeOverADPanel.gameObject.activeSelf);

        race = Started();
        race.player.currentHealth = 0;
        Engine.Frame();
        U3dPlugin.statusReplies["51"] = "1";
        race.ui.PopupResurrectionAD();
        // A "115" callback while the ad is pending restarts the countdown at "10". The final panel
        // then opens after another 10 full seconds.
        Engine.Run(5f);
        Host.Sdk("SDKCallU3D", "115");
        Assert.Equal("10", CountDownText(race).text);
        Engine.Run(10.1f);
        Assert.True(race.ui.gameOverPanel.gameObject.activeSelf);

        race = Started();
        race.player.currentHealth = 0;
        Engine.Frame();
        race.ui.PopupResurrectionAD();
        Engine.Frame();
        // No status reply is primed here. EventID is set to "1" by hand, and the "154" callback
        // then opens the final panel and resets EventID to "0".
        UnityCallSDK.Instance.EventID = "1";
        Host.Sdk("SDKCallU3D", "154");
        Assert.True(race.ui.gameOverPanel.gameObject.activeSelf);
        Assert.Equal("0", UnityCallSDK.Instance.EventID);
    }

    /// <summary>A treasure chest of the game's own asset, touched by the player.</summary>
    static void OpenChest(Race race)
    {
        // The chest is made from the "TreasureBox" resource. A frame lets its scripts start before
        // the touch, and the hidden chest shows that the touch was taken.
        var chest = (GameObject)Object.Instantiate(Resources.Load("TreasureBox"), new Vector3(0, 0, 5), Quaternion.identity);
        Engine.Frame();
        race.Touch(chest);
        Assert.False(chest.activeSelf);
    }

    [Fact]
    public void AChestOpensTheRewardPanelAndStopsTimeAndTheSecondAsksForTheAd()
    {
        Race race = Started();
        // Id 120 is primed. The first chest makes no call even after 2.5 seconds, but a chest
        // opened after the panel is closed makes the call within 1.6 seconds.
        U3dPlugin.statusReplies["120"] = "1";
        OpenChest(race);
        GameObject no = race.gold.TriggerAdGold.transform.Find("NoButton").gameObject;
        Assert.True(race.ui.TriggerADPanel.gameObject.activeSelf);
        // Opening a chest shows the reward panel and stops time by setting Time.timeScale to 0.
        // The panel's NoButton appears after 0.5 seconds.
        Assert.Equal(0, Time.timeScale);
        Engine.Frame();
        Assert.False(no.activeSelf);
        Engine.Run(0.5f);
        Assert.True(no.activeSelf);
        Engine.Run(2f);
        Assert.DoesNotContain("U3dCallIOS(120,,strNull)", U3dPlugin.calls);

        race.gold.OnExitAdGoldYesClick();
        Assert.Equal(1, Time.timeScale);
        OpenChest(race);
        Engine.Run(1.6f);
        Assert.Contains("U3dCallIOS(120,,strNull)", U3dPlugin.calls);
    }

    [Fact]
    public void TheRewardPanelOffersTheVideoThenTheTripleReward()
    {
        Race race = Started();
        OpenChest(race);
        Engine.Frame();
        // Declining the reward panel leads to the exit panel, and declining that closes everything
        // and restarts time. Accepting without a primed id 52 also closes the panel and restarts
        // time.
        race.gold.OnTriggerAdGoldNoClick();
        Assert.True(race.gold.ExitAdGold.activeSelf && !race.gold.TriggerAdGold.activeSelf);
        race.gold.OnExitAdGoldNoClick();
        Assert.False(race.gold.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        OpenChest(race);
        race.gold.OnTriggerAdGoldYesClick();
        Assert.False(race.gold.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);

        OpenChest(race);
        // With status "3" for id 52, the video call is made and EventID is "2". The "52" callback
        // then switches to the triple-reward panel instead of paying out.
        U3dPlugin.statusReplies["52"] = "3";
        race.gold.OnTriggerAdGoldYesClick();
        Assert.Contains("U3dCallIOS(52,获取金币,strNull)", U3dPlugin.calls);
        Assert.Equal("2", UnityCallSDK.Instance.EventID);
        Host.Sdk("SDKCallU3D", "52");
        Assert.True(race.gold.TriggerAdGoldx3.activeSelf && !race.gold.TriggerAdGold.activeSelf);

        // The triple video with status "1" adds 15000 coins only after the "53" callback. It then
        // shows GetGoldPanel with sprite[1] and restarts time.
        U3dPlugin.statusReplies["53"] = "1";
        int coins = race.gm.Coin;
        race.gold.OnTriggerX3Watch();
        Assert.Contains("U3dCallIOS(53,获取3倍金币,strNull)", U3dPlugin.calls);
        Host.Sdk("SDKCallU3D", "53");
        Assert.Equal(coins + 15000, race.gm.Coin);
        Assert.Equal(1, Time.timeScale);
        Assert.True(race.ui.GetGoldPanel.gameObject.activeSelf);
        Assert.Same(race.gold.sprite[1], race.ui.GetGoldPanelImage.sprite);
        Assert.False(race.gold.gameObject.activeSelf);

        OpenChest(race);
        // The first call here, still with status "1", pays nothing because no callback follows.
        // After status "0", the same click pays the base 5000 at once, bringing the total gain to
        // 20000, and shows sprite[0].
        race.gold.OnTriggerX3Watch();
        U3dPlugin.statusReplies["53"] = "0";
        race.gold.OnTriggerX3Watch();
        Assert.Equal(coins + 20000, race.gm.Coin);
        Assert.Same(race.gold.sprite[0], race.ui.GetGoldPanelImage.sprite);
    }

    [Fact]
    public void OnChannel9488TheVideoGivesTheTripleRewardAtOnce()
    {
        Race race = Started();
        OpenChest(race);
        // With ChannelID "9488", the "52" callback pays the triple 15000 straight away and
        // restarts time, with no triple panel in between.
        UnityCallSDK.Instance.ChannelID = "9488";
        int coins = race.gm.Coin;
        Host.Sdk("SDKCallU3D", "52");
        Assert.Equal(coins + 15000, race.gm.Coin);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheSdkRefusalsReopenCloseOrGiveTheBaseReward()
    {
        Race race = Started();
        OpenChest(race);
        Engine.Frame();
        race.gold.OnTriggerX3PanelClick();
        UnityCallSDK.Instance.EventID = "2";
        // Time is stopped by hand so the assert can show that "115" with EventID "2" leaves it
        // stopped. That callback only reopens the first reward panel.
        Time.timeScale = 0;
        Host.Sdk("SDKCallU3D", "115");
        Assert.True(race.gold.TriggerAdGold.activeSelf && !race.gold.TriggerAdGoldx3.activeSelf);
        Assert.Equal(0, Time.timeScale);
        int coins = race.gm.Coin;
        // With EventID "3", either refusal callback ("115" or "154") pays the base 5000. "154"
        // with EventID "2" instead closes the panel and restarts time.
        UnityCallSDK.Instance.EventID = "3";
        Host.Sdk("SDKCallU3D", "115");
        Assert.Equal(coins + 5000, race.gm.Coin);

        OpenChest(race);
        UnityCallSDK.Instance.EventID = "2";
        Host.Sdk("SDKCallU3D", "154");
        Assert.False(race.gold.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        OpenChest(race);
        UnityCallSDK.Instance.EventID = "3";
        Host.Sdk("SDKCallU3D", "154");
        Assert.Equal(coins + 10000, race.gm.Coin);
    }

    [Fact]
    public void TheChestCountdownGivesTheBaseRewardOnlyOnceRunOut()
    {
        Race race = Started();
        OpenChest(race);
        Engine.Frame();
        int coins = race.gm.Coin;
        Image image = race.countDown.GetComponent<Image>();
        // The chest countdown image starts at ImageSprite[3], and each set5Image message steps it
        // down one sprite until [0].
        Assert.Same(race.countDown.ImageSprite[3], image.sprite);
        for (int i = 2; i >= 0; i--)
        {
            race.countDown.gameObject.SendMessage("set5Image");
            Assert.Same(race.countDown.ImageSprite[i], image.sprite);
        }
        Assert.True(race.ui.TriggerADPanel.gameObject.activeSelf);
        // The fourth message, sent after sprite [0], closes the panel, pays the base 5000 and
        // restarts time.
        race.countDown.gameObject.SendMessage("set5Image");
        Assert.False(race.ui.TriggerADPanel.gameObject.activeSelf);
        Assert.Equal(coins + 5000, race.gm.Coin);
        Assert.Equal(1, Time.timeScale);

        race = Started();
        OpenChest(race);
        Engine.Frame();
        race.countDown.gameObject.SendMessage("set5Image");
        // Declining part-way through the countdown pays nothing and restarts time. The balance is
        // compared with the first race's starting balance.
        race.gold.OnTriggerAdGoldNoClick();
        Assert.Equal(coins, race.gm.Coin);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndAsksForItsAdInRealTimeAndResumeStartsIt()
    {
        Race race = Started();
        U3dPlugin.statusReplies["105"] = "1";
        race.ui.PauseTheGame();
        Assert.True(race.ui.pausePanel.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // Id 105 is called between 1.4 and 1.6 seconds after pausing, even though Time.timeScale
        // is 0 meanwhile.
        Engine.Run(1.4f);
        Assert.DoesNotContain("U3dCallIOS(105,,strNull)", U3dPlugin.calls);
        Engine.Run(0.2f);
        Assert.Contains("U3dCallIOS(105,,strNull)", U3dPlugin.calls);
        race.ui.ResumeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(race.ui.pausePanel.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingLoadsTheNextSceneWithThePanelsAd()
    {
        Race race = Started();
        U3dPlugin.statusReplies["107"] = "1";
        race.ui.PauseTheGame();
        // Leaving from pause restarts time at once. MenuScene and the call for id 107 follow
        // within 1.6 seconds.
        race.ui.UI_HomeButton();
        Assert.Equal(1, Time.timeScale);
        Engine.Run(1.6f);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Contains("U3dCallIOS(107,,strNull)", U3dPlugin.calls);

        race = Started();
        U3dPlugin.statusReplies["114"] = "1";
        // Destroying every enemy shows the won panel within 0.1 seconds. From there, the
        // next-level button leads to LevelSelect and a call for id 114.
        foreach (Enemy enemy in race.enemies) Object.Destroy(enemy.gameObject);
        Engine.Run(0.1f);
        Assert.True(race.ui.LevelWonPanel.gameObject.activeSelf);
        race.ui.UI_NextLevelButton();
        Engine.Run(1.6f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.Contains("U3dCallIOS(114,,strNull)", U3dPlugin.calls);

        race = Started();
        U3dPlugin.statusReplies["131"] = "1";
        race.ui.MyGameOver();
        GameManager before = race.gm;
        // Retry reloads Level_01. The old GameManager is destroyed and a new one becomes
        // GameManager.singleton, and id 131 is called within 1.6 seconds.
        race.ui.UI_RetryButton();
        Engine.Frame();
        Assert.Equal("Level_01", SceneManager.GetActiveScene().name);
        Assert.True(before == null && GameManager.singleton != null);
        Engine.Run(1.6f);
        Assert.Contains("U3dCallIOS(131,,strNull)", U3dPlugin.calls);
    }
}
