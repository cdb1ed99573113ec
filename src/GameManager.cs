/*
 * Runs a single level. It keeps one instance as a static singleton, spawns the chosen vehicle at
 * the spawn point, and shows an intro camera during a countdown before switching to the vehicle
 * camera. Each frame it checks the player's health and the fuel, which drops by one unit per
 * minute, and ends the game through GamePlayUIController when either runs out while enemies
 * remain. During play coins live in the Coin property and are written to PlayerPrefs every frame.
 * The car can be driven only after enableStart, loses control on a win or a loss, and gets it back
 * through MyGameResur after a revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public bool everythingSet = false;
    public bool startControl = false;
    public bool gameOver = false;
    public bool gameWon = false;
    public int maxFuel = 10;
    public int countDownTimer = 5;
    public int Coin { get; set ; }
    public Player player;
    public int newCurrentHealth;
    public GameObject gameplayCanvas;
    /// <summary>
    /// Scaled seconds counted toward the next fuel decrement, reset at 60.
    /// </summary>
    private float secondsCount = 0;
    public int currentFuel;
    public Slider fuelSlider;
    public Transform spawnPoint;
    internal GameObject[] playerCars;
    internal VehicleCamera vehicleCamera;
    Camera Gamecam;
    public Camera IntroCamera;
    public ParticleSystem confetti;
    public ParticleSystem MedicalCross;
    [HideInInspector]
    public  bool IsGameResur = false;
    [HideInInspector]
    public  bool TriggerAdGold=false;
    /// <summary>
    /// Set by Enemy after a failed first roll, so the next box spawns without a roll.
    /// </summary>
    public  bool TriggerAdGoldCount=false;
    GameObject[] EnemyList;
    [HideInInspector]
    public  bool IsStop = false;
    /// <summary>
    /// Scaled time counted while IsStop is set.
    /// </summary>
    float newTime;
    public static GameManager singleton { get; private set; }
    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
        everythingSet = true;
        vehicleCamera = FindObjectOfType<VehicleCamera>();
        Gamecam = Camera.main;
        gameplayCanvas = GameObject.Find("Main_GameplayUIController");

        // The fuel slider is looked up only outside these four menu scenes; in those scenes
        // fuelSlider keeps its Inspector value.
        if (SceneManager.GetActiveScene().name != "SplashScreen")
        {
            if (SceneManager.GetActiveScene().name != "MenuScene")
            {
                if (SceneManager.GetActiveScene().name != "PlayerSelect")
                {
                    if (SceneManager.GetActiveScene().name != "LevelSelect")
                    {
                        fuelSlider =
                            gameplayCanvas.transform.Find("RCCCanvas/GameHUDPanel/FuelSlider").GetComponent<Slider>();
                    }
                }
            }
        }
        vehicleCamera.gameObject.SetActive(false);
        IntroCamera.gameObject.SetActive(true);
        currentFuel = maxFuel;

    }

    // Use this for initialization
    private void Start() {
        // The countdown starts before the player is spawned. It hides the gameplay canvas after
        // the first frame and swaps the cameras after countDownTimer seconds.
        StartCoroutine("CountDown");
        gameOver = false;
        gameWon = false;
        confetti.gameObject.SetActive(false);
        SpawnPlayer(PlayerPrefs.GetInt("SelectedVehicleIndex"));

        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlayBackgroundMusic ();
        }
        else
        {
            Debug.LogWarning ("We have tried to play a sound but the sound manager is null.");
        }
        player = FindObjectOfType<Player>();
        // The car cannot be driven until enableStart is called.
        player.GetComponent<RCC_CarControllerV3>().canControl = false;
        // Loads the saved coin total, which is 9999 on a first run.
        Coin = SavedCoins;
    }
    void SpawnPlayer(int carIndex)
    {
        // The index saved in PlayerPrefs picks the prefab. That vehicle's health entry is stored
        // in player.index and also sets the maximum of the HUD health slider.
        GameObject car = Instantiate(PlayerVehicles.Instance.vehicles[carIndex].vehicle,spawnPoint.position,spawnPoint.rotation);
        // DontRequireReceiver lets a vehicle with no EnableController method spawn without an
        // error.
        car.SendMessage("EnableController", SendMessageOptions.DontRequireReceiver);
        vehicleCamera.SetPlayerCar(car);
        player = car.GetComponent<Player>();
        player.index = PlayerVehicles.Instance.vehicles[carIndex].health;
        GamePlayUIController.singleton.HealthSlider.maxValue = player.index;
    }
    

    // Update is called once per frame
    private void Update() {
        newCurrentHealth = player.currentHealth;

        // Because deltaTime is scaled, at the 0.01 scale set by Enemy the 0.08 threshold takes
        // about 8 real seconds.
        if (IsStop) 
        {
            newTime += Time.deltaTime;
            if (newTime >= 0.08f)
            {
                Time.timeScale = 1;
                IsStop = false;
                newTime = 0;
            }
        }

        // A loss counts only while at least one Enemy-tagged object exists; with none left the
        // method returns early and skips the fuel slider, the fuel drain and the coin save for
        // that frame.
        if (player.currentHealth <= 0 && !gameOver)
        {
            EnemyList = GameObject.FindGameObjectsWithTag("Enemy");
            if (EnemyList.Length <= 0)
            {
                return;
            }
            //游戏结束
            gameOver = true;
            if (SoundManager.singleton != null) 
            {
                SoundManager.singleton.PlaySoundFX (SoundManager.singleton.gameOverSound);
            } 
            else 
            {
                Debug.LogWarning ("We have tried to play a sound but the sound manager is null.");
            }
            player.GetComponent<RCC_CarControllerV3>().canControl = false;
            // The car is hidden rather than destroyed, so MyGameResur can still destroy it and
            // replace it.
            player.gameObject.SetActive(false);

            if (!IsGameResur)    //判断复活的标志位bool变量
            {
                GamePlayUIController.singleton.Mygameover();   //如果没复活打开第一次失败界面
            }
            else
            {
                GamePlayUIController.singleton.MyGameOver();   //如果复活了，再次失败就是打开第二次失败界面
            }
        }
        //-----------------------------没油表
        if (currentFuel <= 0 && !gameOver)
        {
            EnemyList = GameObject.FindGameObjectsWithTag("Enemy");
            if (EnemyList.Length <= 0)
            {
                return;
            }
            gameOver = true;
            if (SoundManager.singleton != null) 
            {
                SoundManager.singleton.PlaySoundFX (SoundManager.singleton.gameOverSound);
            } 
            else 
            {
                Debug.LogWarning ("We have tried to play a sound but the sound manager is null.");
            }
            player.GetComponent<RCC_CarControllerV3>().canControl = false;
            GamePlayUIController.singleton.Mygameover();     //没油的话就直接弹出第一次失败界面
        }

        fuelSlider.value = currentFuel;
        if (!gameWon) {
            Fuel();
        }
        // Saves coins every frame, so changes made by AddCoin and SubtractCoin are stored by the
        // next Update.
        SavedCoins = Coin;
    }

    IEnumerator CountDown() {
        yield return new WaitForEndOfFrame();
        gameplayCanvas.SetActive(false);
        // WaitForSeconds uses scaled time, so a slowed time scale makes the countdown longer.
        yield return new WaitForSeconds(countDownTimer);
        IntroCamera.gameObject.SetActive(false);
        vehicleCamera.gameObject.SetActive(true);
        gameplayCanvas.SetActive(true);
    }

    public void enableStart() {
        player.GetComponent<RCC_CarControllerV3>().canControl = true;
        startControl = true;
    }

    public void DisableControl() {
        // Setting gameWon stops the fuel drain in Update.
        gameWon = true;
        player.GetComponent<RCC_CarControllerV3>().canControl = false;
        confetti.gameObject.SetActive(true);
        confetti.Emit(5);
        GamePlayUIController.singleton.Mygamewon();        //游戏胜利弹出界面
    }

    void Fuel() {
        secondsCount += Time.deltaTime;
        // With maxFuel at 10, a full tank lasts 10 minutes of scaled time.
        if (secondsCount >= 60) {
            currentFuel -= 1;
            secondsCount = 0;
        }
    }

    /// <summary>
    /// Coin changes with no limit check; the new value reaches PlayerPrefs on the next Update.
    /// </summary>
    public void AddCoin(int addcoin) {
        Coin += addcoin;
    }

    public void SubtractCoin(int subtractcoin)
    {
        Coin -= subtractcoin;
    }

    public int SavedCoins
    {
        get
        {
            // A missing key is seeded with 9999, so a first run starts with that balance.
            if (!PlayerPrefs.HasKey(GlobalValue.Coins))
            {
                PlayerPrefs.SetInt(GlobalValue.Coins, 9999);
            }
            return PlayerPrefs.GetInt(GlobalValue.Coins);
        }

        set
        {
            PlayerPrefs.SetInt(GlobalValue.Coins, value);
        }
    }
    /// <summary>
    /// 增加血量
    /// </summary>
    public void HealthCollect()
    {
        // The method itself only turns on the effect and emits five particles.
        MedicalCross.gameObject.SetActive(true);
        MedicalCross.Emit(5);
    }
    /// <summary>
    /// 进行复活
    /// </summary>
    public void MyGameResur()
    {
        // Clearing gameOver first lets Update detect a later loss again.
        gameOver = false;
       
        Destroy(player.gameObject);  //销毁当前玩家
        // SpawnPlayer assigns the new car to player, so the lines below act on the replacement.
        SpawnPlayer(PlayerPrefs.GetInt("SelectedVehicleIndex"));   //生成玩家信息
        player.maxHealth = PlayerVehicles.Instance.vehicles[PlayerPrefs.GetInt("SelectedVehicleIndex")].health;  //当前玩家血量
        player.currentHealth = player.maxHealth;          //当前血量刷新
        // Refilling the fuel keeps the fuel check from ending the game again on the next frame.
        currentFuel = maxFuel;
        if (GamePlayUIController.singleton)
        {
            GamePlayUIController.singleton.GmaeOverADPanel.gameObject.SetActive(false);      //如果界面是激活状态，则关闭界面
        }
        Debug.Log(player.currentHealth + "----" + currentFuel);
        player.GetComponent<RCC_CarControllerV3>().canControl = true;  //控制玩家行动
        if (GamePlayUIController.singleton)
        {
            GamePlayUIController.singleton.gameHudPanel.gameObject.SetActive(true);     //打开游戏控制面板
        }
        Debug.LogError("gameOver111111"+IsGameResur);
        // With the flag cleared here, a loss after this revive opens the first failure panel
        // again.
        IsGameResur = false;
        Debug.LogError("gameOver222222" + IsGameResur);
    }
}
