/*
 * Plays whole levels. Race.Load resets the host and seeds the car choice, 1000 coins and empty
 * progress. Inside the scene-load callback it builds the camera rig, the gameplay UI with its ad
 * and gold panels, a GameManager, a LevelController and a row of enemies that share one explosion
 * object, then runs one frame. The tests use Race's helpers to pass the intro and to deliver
 * trigger and collision messages by hand. They then check health, fuel, coins, enemy deaths, chest
 * drops, time scale, win bookkeeping, SDK progress reports and the chase camera.
 */
using System.Linq;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A level scene as the game's levels hold it, and what the tests reach in it.</summary>
public class Race
{
    public GameManager gm;
    public GamePlayUIController ui;
    public VehicleCamera vehicleCamera;
    public Camera intro;
    public Enemy[] enemies;
    public SoundManager sound;
    public AddGoldUIPanel gold;
    public CountDownAD countDown;
    public ADcountDown revive;
    public Slider fuel;

    /// <summary>
    /// Read through gm, so this is the car the GameManager spawned rather than anything built here.
    /// </summary>
    public Player player { get { return gm.player; } }

    /// <summary>Loads the level with the selected car and its enemies; the intro then runs.</summary>
    public static Race Load(string scene = "Level_01", int enemies = 2, int car = 0)
    {
        Host.Reset();
        PlayerPrefs.SetInt("SelectedVehicleIndex", car);
        // Coins start at 1000, so tests read gains as differences, for example 1250 after
        // AddCoin(250).
        PlayerPrefs.SetInt("Coins", 1000);
        PlayerPrefs.SetString(GameSettings.LEVEL_PASS, "");
        PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, -1);
        var race = new Race();
        Host.Load(scene, () => race.Build(enemies));
        // One frame lets the GameManager spawn the selected car before callers read player.
        Engine.Frame();
        return race;
    }

    void Build(int enemyCount)
    {
        sound = Host.Kept();
        vehicleCamera = Host.Make("VehicleCamera").AddComponent<VehicleCamera>();
        // The child camera carries the MainCamera tag; its field of view is what the chase test
        // reads.
        Host.Make("Camera", vehicleCamera.transform, typeof(Camera)).tag = "MainCamera";
        intro = Host.Make("IntroCamera", null, typeof(Camera)).GetComponent<Camera>();

        var canvas = Host.Make("Main_GameplayUIController", null, typeof(RectTransform), typeof(Canvas)).transform;
        // The HUD sits under RCCCanvas inside the gameplay canvas, and its sliders and coin text
        // are what the HUD tests read.
        var hud = Host.Panel("GameHUDPanel", Host.Panel("RCCCanvas", canvas));
        fuel = Host.Make<Slider>("FuelSlider", hud);
        // Fuel dropping from 10 to 9 shows up on this slider as 9.
        fuel.maxValue = 10;
        ui = canvas.gameObject.AddComponent<GamePlayUIController>();
        ui.gameHudPanel = hud;
        ui.HealthSlider = Host.Make<Slider>("HealthSlider", hud);
        ui.coinText = Host.Make<Text>("CoinText", hud);
        ui.levelObjectivePanel = Host.Panel("LevelObjectivePanel", canvas);
        ui.pausePanel = Host.Panel("PausePanel", canvas);
        ui.gameOverPanel = Host.Panel("GameOverPanel", canvas);
        // Objects made without a stored reference are found by name or path, such as
        // ButtonHolder/NextLevelButton in the win test.
        Host.Make<Button>("NextButton", ui.gameOverPanel);
        ui.GmaeOverADPanel = Host.Panel("GameOverADPanel", canvas);
        var offer = Host.Panel("Offer", ui.GmaeOverADPanel);
        Host.Make<Button>("ReviveButton", offer);
        revive = Host.Make<Text>("CountDown", offer).gameObject.AddComponent<ADcountDown>();
        ui.LevelWonPanel = Host.Panel("LevelWonPanel", canvas);
        Host.Make<Button>("NextLevelButton", Host.Panel("ButtonHolder", ui.LevelWonPanel));
        ui.TriggerADPanel = Host.Panel("TriggerADPanel", canvas);
        gold = ui.TriggerADPanel.gameObject.AddComponent<AddGoldUIPanel>();
        gold.TriggerAdGold = Host.Panel("TriggerAdGold", ui.TriggerADPanel).gameObject;
        Host.Make<Button>("NoButton", gold.TriggerAdGold.transform);
        countDown = Host.Make<Image>("CountDown", gold.TriggerAdGold.transform).gameObject.AddComponent<CountDownAD>();
        countDown.gameObject.AddComponent<Animator>();
        countDown.ImageSprite = Enumerable.Range(1, 4).Select(i => new Sprite { name = i.ToString() }).ToArray();
        gold.ExitAdGold = Host.Panel("ExitAdGold", ui.TriggerADPanel).gameObject;
        gold.TriggerAdGoldx3 = Host.Panel("TriggerAdGoldx3", ui.TriggerADPanel).gameObject;
        gold.sprite = new[] { new Sprite { name = "5000" }, new Sprite { name = "15000" } };
        ui.GetGoldPanel = Host.Panel("GetGoldPanel", canvas);
        ui.GetGoldPanelImage = Host.Make<Image>("GetGoldImage", ui.GetGoldPanel);
        ui.boomeffect = Host.Make("Boom", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

        gm = Host.Make("GameManager").AddComponent<GameManager>();
        gm.spawnPoint = Host.Make("SpawnPoint").transform;
        gm.spawnPoint.position = new Vector3(10, 0, 20);
        gm.IntroCamera = intro;
        gm.confetti = Host.Make("Confetti", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        gm.MedicalCross = Host.Make("MedicalCross", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Host.Make("LevelController").AddComponent<LevelController>();

        var explosion = Host.Make("Explosion", null, typeof(ParticleSystem));
        enemies = Enumerable.Range(0, enemyCount).Select(i =>
        {
            var enemy = Host.Make("Enemy" + i, null, typeof(Collider));
            enemy.tag = "Enemy";
            // Enemies stand 10 apart on x at z = 50, so the explosion clone's z of 50 marks an
            // enemy's spot. Each gets a 20-point health slider and the same explosion object.
            enemy.transform.position = new Vector3(i * 10, 1, 50);
            var script = enemy.AddComponent<Enemy>();
            script.HealthSlider = Host.Make<Slider>("Health", enemy.transform);
            script.HealthSlider.maxValue = 20;
            script.HealthText = Host.Make<Text>("HealthText", enemy.transform);
            script.deathExplosion = explosion;
            return script;
        }).ToArray();
    }

    /// <summary>The intro, then the objective panel's start button.</summary>
    public void Start()
    {
        // 5.1 s clears the intro, which the first test shows is still up at 4.9 s and gone by 5.1
        // s.
        Engine.Run(5.1f);
        ui.LevelObjectiveStart();
    }

    /// <summary>A trigger touched by the player, delivered to both, as the physics engine does.</summary>
    public void Touch(GameObject trigger)
    {
        // DontRequireReceiver lets either side lack an OnTriggerEnter handler. The player gets the
        // trigger's collider and the trigger gets the player's.
        player.gameObject.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
    }

    public void Hit(Enemy enemy)
    {
        // The enemy is sent its message first, then the player; unlike Touch, this uses
        // SendMessage's default option, which reports a missing receiver.
        enemy.gameObject.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
        player.gameObject.SendMessage("OnCollisionEnter", new Collision(enemy.gameObject));
    }

    public GameObject Pickup(string tag)
    {
        // The tag doubles as the name, and the collider lets Touch pass the pickup to the player.
        var pickup = Host.Make(tag, null, typeof(Collider));
        pickup.tag = tag;
        return pickup;
    }
}

public class RaceTests
{
    [Fact]
    public void TheSelectedCarStartsLockedBehindTheIntroUntilTheObjectiveIsAccepted()
    {
        Race race = Race.Load(car: 2);
        Player player = race.player;
        // The clone name shows the prefab picked by SelectedVehicleIndex 2.
        Assert.Equal("Car_2(Clone)", player.name);
        // Positions are compared as strings, so the match is only as precise as Vector3.ToString's
        // rounding.
        Assert.Equal(new Vector3(10, 0, 20).ToString(), player.transform.position.ToString());
        Assert.Same(player.transform, race.vehicleCamera.playerCar);
        Assert.Equal(9, race.vehicleCamera.distance);
        Assert.Equal(3, race.vehicleCamera.height);
        Assert.Equal(120, race.ui.HealthSlider.maxValue);
        Assert.False(player.GetComponent<RCC_CarControllerV3>().canControl);

        // The intro camera is alone until somewhere between 4.9 and 5.1 s; after that the chase
        // camera and UI are on, with the objective panel up.
        Engine.Run(4.9f);
        Assert.True(race.intro.gameObject.activeSelf);
        Assert.False(race.vehicleCamera.gameObject.activeSelf || race.ui.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(race.intro.gameObject.activeSelf);
        Assert.True(race.vehicleCamera.gameObject.activeSelf && race.ui.gameObject.activeSelf);
        Assert.True(race.ui.levelObjectivePanel.gameObject.activeSelf);

        // Accepting the objective hands control to the car, swaps the objective panel for the HUD,
        // writes "0" under FIRST_LEVEL_PASS and sets TryBy.
        race.ui.LevelObjectiveStart();
        Assert.True(player.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(race.ui.gameHudPanel.gameObject.activeSelf && !race.ui.levelObjectivePanel.gameObject.activeSelf);
        Assert.Equal("0", PlayerPrefs.GetString(GameSettings.FIRST_LEVEL_PASS));
        Assert.True(race.ui.TryBy);
    }

    [Fact]
    public void FuelBurnsAUnitAMinuteAndCoinsAndHealthReachTheHud()
    {
        Race race = Race.Load();
        race.Start();
        race.gm.AddCoin(250);
        Engine.Run(0.05f);
        Assert.Equal(1250, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("1250", race.ui.coinText.text);
        Assert.Equal(100, race.ui.HealthSlider.value);

        // Counted from load, 5.1 s of intro plus 0.05 s plus 54 s is 59.15 s with fuel still at
        // 10. One more second passes the minute and fuel drops to 9, so the minute counts the
        // intro.
        Engine.Run(54f, 0.1f);
        Assert.Equal(10, race.gm.currentFuel);
        Engine.Run(1f, 0.1f);
        Assert.Equal(9, race.gm.currentFuel);
        Assert.Equal(9, race.fuel.value);
    }

    [Fact]
    public void HitsCostHealthAndPickupsHealAndPay()
    {
        Race race = Race.Load();
        race.Start();
        Player player = race.player;
        race.Hit(race.enemies[0]);
        // An enemy hit costs 6 (100 to 94), and a collision with any other object, here the
        // GameManager, costs 4 (94 to 90).
        Assert.Equal(94, player.currentHealth);
        player.gameObject.SendMessage("OnCollisionEnter", new Collision(race.gm.gameObject));
        Assert.Equal(90, player.currentHealth);

        race.Touch(race.Pickup("HealthPickup"));
        // A health pickup restores the full 100 and emits 5 medical-cross particles.
        Assert.Equal(100, player.currentHealth);
        Assert.True(race.gm.MedicalCross.gameObject.activeSelf);
        Assert.Equal(5, race.gm.MedicalCross.particleCount);
        Assert.Equal(race.sound.healthSFX, race.sound.fxSource.oneShots.Last());

        race.Touch(race.Pickup("CoinEffect"));
        Engine.Frame();
        // A coin pickup on Level_01 pays 300 (1000 to 1300), credited by the next frame.
        Assert.Equal(1300, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(race.sound.coinSFX, race.sound.fxSource.oneShots.Last());

        // Once gameWon is set, hits no longer cost health.
        race.gm.gameWon = true;
        race.Hit(race.enemies[0]);
        Assert.Equal(100, player.currentHealth);
    }

    [Theory]
    [InlineData("Level_09", 380)]
    [InlineData("Level_12", 300)]
    public void CoinPickupsPayTheLevelsAmount(string level, int coins)
    {
        // Level_09 pays 380 per coin pickup and Level_12 pays 300, on top of the 1000 that Load
        // seeds.
        Race race = Race.Load(level);
        race.Start();
        race.Touch(race.Pickup("CoinEffect"));
        Engine.Frame();
        Assert.Equal(1000 + coins, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void PickupsComeBackAfterTheirTime()
    {
        Race race = Race.Load();
        race.Start();
        var health = race.Pickup("HealthPickup");
        health.AddComponent<HealthRespawn>();
        race.Touch(health);
        Assert.False(health.activeSelf);
        // The health pickup hides when touched and comes back after 120 s: still hidden at 119.5
        // s, shown again by 120.5 s.
        Engine.Run(119.5f, 0.5f);
        Assert.False(health.activeSelf);
        Engine.Run(1f, 0.5f);
        Assert.True(health.activeSelf);

        var coin = race.Pickup("CoinEffect");
        var respawn = coin.AddComponent<ResawnPickup>();
        respawn.coineffect = Host.Make("CoinEffectParticles", null, typeof(ParticleSystem));
        Engine.Frame();
        // Each touch hides the coin and spawns a particle clone that is gone within 5 s. The coin
        // returns within 45.5 s after the first two touches and stays hidden after the third.
        for (int touch = 1; touch <= 3; touch++)
        {
            race.Touch(coin);
            Assert.False(coin.activeSelf);
            Engine.Frame();
            Assert.NotNull(GameObject.Find("CoinEffectParticles(Clone)"));
            Engine.Run(5f, 0.5f);
            Assert.Null(GameObject.Find("CoinEffectParticles(Clone)"));
            Engine.Run(40.5f, 0.5f);
            Assert.Equal(touch < 3, coin.activeSelf);
        }
    }

    [Fact]
    public void EnemiesDieOnTheSecondHitAndDropAtMostOneChest()
    {
        Race race = Race.Load(enemies: 4);
        race.Start();
        Enemy first = race.enemies[0];
        race.Hit(first);
        // Enemy health starts at 20 and each hit costs 10, so the second hit kills. Unity's null
        // check then reports the destroyed enemy as null.
        Assert.Equal(10, first.currentHealth);
        race.Hit(first);
        Engine.Frame();
        Assert.True(first == null);
        GameObject explosion = GameObject.Find("Explosion(Clone)");
        Assert.Equal(50, explosion.transform.position.z);

        // The first kill may or may not drop the chest. When it doesn't, TriggerAdGoldCount is
        // set, the explosion clears within 1 s, and a second kill must drop it.
        if (!race.gm.TriggerAdGold)
        {
            Assert.True(race.gm.TriggerAdGoldCount);
            Assert.Null(GameObject.Find("TreasureBox(Clone)"));
            Engine.Run(1f);
            Assert.Null(GameObject.Find("Explosion(Clone)"));
            race.Hit(race.enemies[1]);
            race.Hit(race.enemies[1]);
        }
        Assert.True(race.gm.TriggerAdGold);
        // While the chest offer is up, time runs at 0.01. It is still 0.01 after 7.5 s more and
        // back to 1 after a further 1 s.
        Assert.Equal(0.01f, Time.timeScale);
        GameObject chest = GameObject.Find("TreasureBox(Clone)");
        Assert.NotNull(chest.GetComponent<TriggerBox>());
        Assert.Equal(0.5f, chest.transform.position.y);
        Engine.Run(7.5f, 0.1f);
        Assert.Equal(0.01f, Time.timeScale);
        Engine.Run(1f, 0.1f);
        Assert.Equal(1, Time.timeScale);
        Engine.Run(1f);
        Assert.Null(GameObject.Find("Explosion(Clone)"));

        race.Hit(race.enemies[2]);
        race.Hit(race.enemies[2]);
        Engine.Frame();
        // A third kill still leaves exactly one TriggerBox, counting inactive ones, so at most one
        // chest drops per level.
        Assert.Single(GameObject.FindObjectsOfType<TriggerBox>(true));
        Assert.Equal(race.sound.explosionSound, race.sound.fxSource.oneShots.Last());
    }

    [Fact]
    public void WinningSavesAndReportsProgressAndOpensTheWinPanel()
    {
        Race race = Race.Load("Level_02", enemies: 1);
        // Status "1" for id 123 makes the win show that ad, which appears in the calls 1.6 s after
        // the kill.
        U3dPlugin.statusReplies["123"] = "1";
        race.Start();
        string log = Host.Log(() => { race.Hit(race.enemies[0]); race.Hit(race.enemies[0]); Engine.Run(0.2f); });
        Assert.DoesNotContain("Exception", log);

        Assert.Equal(race.sound.gameWonSound, race.sound.fxSource.oneShots.Last());
        // The first win on Level_02 reports first_level_pass 2, level_pass 2 and level_number 3 in
        // that order. It saves LEVEL_PASS "1" and sets levelCompleted and LEVEL_NUMBER to 2.
        Assert.Equal(new[] { "getGameProgress(first_level_pass,2,1)", "getGameProgress(level_pass,2,1)", "getGameProgress(level_number,3,1)" },
            U3dPlugin.calls.Where(c => c.StartsWith("getGameProgress")));
        Assert.Equal("1", PlayerPrefs.GetString(GameSettings.LEVEL_PASS));
        Assert.Equal(2, PlayerPrefs.GetInt("levelCompleted"));
        Assert.Equal(2, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
        Assert.False(race.player.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.Equal(5, race.gm.confetti.particleCount);
        Assert.True(race.ui.LevelWonPanel.gameObject.activeSelf);
        Transform next = race.ui.LevelWonPanel.Find("ButtonHolder/NextLevelButton");
        // NextLevelButton stays hidden 0.2 s after the win and is shown by 0.6 s.
        Assert.False(next.gameObject.activeSelf);
        Engine.Run(0.4f);
        Assert.True(next.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.Contains("U3dCallIOS(123,,strNull)", U3dPlugin.calls);

        int fuel = race.gm.currentFuel;
        // After the win, fuel no longer burns, even across a full minute.
        Engine.Run(61f, 0.5f);
        Assert.Equal(fuel, race.gm.currentFuel);

        race = Race.Load("Level_07", enemies: 1);
        PlayerPrefs.SetInt("levelCompleted", 5);
        // Destroying and nulling UnityCallSDK.Instance checks that the win path still saves
        // LEVEL_NUMBER and locks the car with no SDK bridge present.
        Object.Destroy(UnityCallSDK.Instance.gameObject);
        UnityCallSDK.Instance = null;
        race.Start();
        race.Hit(race.enemies[0]);
        race.Hit(race.enemies[0]);
        Engine.Run(0.2f);
        Assert.Equal(7, PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER));
        Assert.False(race.player.GetComponent<RCC_CarControllerV3>().canControl);
    }

    [Fact]
    public void ReplayingAWonLevelReportsNothingNewAndKeepsTheBestLevel()
    {
        Race race = Race.Load("Level_02", enemies: 1);
        // Level_02's pass index is 1, as the first-win test's saved "1" shows, so the list "0,1"
        // marks it already passed. The win opens the panel but reports nothing and leaves the list
        // and levelCompleted 5 unchanged.
        PlayerPrefs.SetString(GameSettings.LEVEL_PASS, "0,1");
        PlayerPrefs.SetInt("levelCompleted", 5);
        PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, 5);
        PlayerPrefs.SetString(GameSettings.FIRST_LEVEL_PASS, "1");
        race.Start();
        race.Hit(race.enemies[0]);
        race.Hit(race.enemies[0]);
        Engine.Run(0.2f);
        Assert.True(race.ui.LevelWonPanel.gameObject.activeSelf);
        Assert.DoesNotContain(U3dPlugin.calls, c => c.StartsWith("getGameProgress"));
        Assert.Equal("0,1", PlayerPrefs.GetString(GameSettings.LEVEL_PASS));
        Assert.Equal(5, PlayerPrefs.GetInt("levelCompleted"));
    }

    /// <summary>
    /// Compares each axis to two decimals, since the camera's position after many frames won't
    /// match exactly.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 2);
        Assert.Equal(expected.y, actual.y, 2);
        Assert.Equal(expected.z, actual.z, 2);
    }

    [Fact]
    public void TheChaseCameraFollowsFromBehindTurnsWhenReversingAndWidensWithSpeed()
    {
        Race race = Race.Load();
        race.Start();
        Transform car = race.player.transform;
        Rigidbody body = race.player.GetComponent<Rigidbody>();
        Transform camera = race.vehicleCamera.transform;
        car.position = new Vector3(0, 0, 0);
        car.rotation = Quaternion.identity;
        Engine.Run(5f);
        // At rest behind an unrotated car, the camera sits 8 behind and 3 above.
        Near(new Vector3(0, 3, -8), camera.position);

        body.velocity = new Vector3(0, 0, -1);
        Engine.Run(5f);
        // Moving backwards swings it in front of the car, to z = +8.
        Near(new Vector3(0, 3, 8), camera.position);

        body.velocity = new Vector3(5, 0, 50);
        Engine.Run(5f);
        // At speed forward it returns behind. The field of view widens to about 68.09, and both
        // tiltAngle and the camera's z angle reach 10 degrees.
        Near(new Vector3(0, 3, -8), camera.position);
        Assert.Equal(68.09f, race.vehicleCamera.GetComponentInChildren<Camera>().fieldOfView, 1);
        Assert.Equal(10f, race.vehicleCamera.tiltAngle, 1);
        Assert.Equal(10f, camera.eulerAngles.z, 1);
    }
}
