/*
 * Drives the in-level UI: which panel shows, pause and resume, the HUD's health and coin readouts,
 * scene changes and when ads are requested. Button handlers switch panels, set Time.timeScale and
 * queue ads on SceneChangeManager by first storing an action in fadeDelegate and then calling
 * FadeShowAD with a delay. LevelObjectiveStart records a level's first attempt in PlayerPrefs and
 * raises TryBy; LevelController clears it on a win, and OnDisable clears it otherwise. The static
 * singleton keeps a single instance.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePlayUIController : MonoBehaviour
{
    public RectTransform levelObjectivePanel;
    public RectTransform gameHudPanel;
    public RectTransform pausePanel;
    public RectTransform gameOverPanel;
    public RectTransform GmaeOverADPanel;
    public RectTransform LevelWonPanel;
    public RectTransform TriggerADPanel;
    public RectTransform GetGoldPanel;
    public Image GetGoldPanelImage;

    public Text gameOverText;
    public Button nextLevelButton;
    public Button rateButton;
    public Button homeButton;

    public ParticleSystem boomeffect;

    public Slider HealthSlider;
    public Text coinText;

    /// <summary>
    /// These delays go to FadeShowAD; Start overwrites whatever the inspector holds, so the values
    /// set in Start are the ones used.
    /// </summary>
    [Header("各个按钮一定时间触发后展示广告")]
    [SerializeField, Range(0, 5)]
    float PauseADFade;

    [SerializeField, Range(0, 5)]
    float HomeFade;

    [SerializeField, Range(0, 5)]
    float NextLevelFade;

    [SerializeField, Range(0, 5)]
    float RetryFade;

    [SerializeField, Range(0, 5)]
    float ResurrectionFade;

    public static GamePlayUIController singleton
    {
        get;
        private set;
    }

    float tmpTime;
    /// <summary>
    /// True while the current run is the player's first try at this level; it is set in
    /// LevelObjectiveStart.
    /// </summary>
    [HideInInspector]
    public bool TryBy;

    [HideInInspector]
    public int SceneIndex;
    /// <summary>
    /// A second controller destroys its own GameObject at once, so singleton keeps pointing at the
    /// first one.
    /// </summary>
    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void Start()
    {
        // Panels are reset to the objective screen only once GameManager reports everythingSet;
        // otherwise they keep their scene state.
        if (GameManager.singleton.everythingSet)
        {
            gameHudPanel.gameObject.SetActive(false);
            gameOverPanel.gameObject.SetActive(false);
            GmaeOverADPanel.gameObject.SetActive(false);
            pausePanel.gameObject.SetActive(false);
            LevelWonPanel.gameObject.SetActive(false);
            levelObjectivePanel.gameObject.SetActive(true);
            TriggerADPanel.gameObject.SetActive(false);
            GetGoldPanel.gameObject.SetActive(false);
        }
        Debug.Log(IsPopupAD);

        PauseADFade = 1.5f;
        HomeFade = 1f;
        NextLevelFade = 1.5f;
        RetryFade = 0.5f;
        ResurrectionFade = 1f;
    }

    private void LateUpdate()
    {
    }

    //测试：
    public int testcoin = 1000;
    public int mytestcoin = 500;

    /// <summary>
    /// Both readouts are polled every frame. The coin count comes straight from the PlayerPrefs key
    /// Coins, so any write to that key shows on the next frame.
    /// </summary>
    void Update()
    {
        HealthSlider.value = GameManager.singleton.newCurrentHealth;

        coinText.text = PlayerPrefs.GetInt("Coins").ToString();

    }

    #region PublicButtons

    public void PauseTheGame()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        else
        {
            Debug.LogWarning("We have tried to play a sound but the sound manager is null");
        }

        pausePanel.gameObject.SetActive(true);

        //展示广告
        SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_Pause(); };
        // The ad action is stored before FadeShowAD is called; every ad request in this class
        // follows that same order.
        SceneChangeManager.Instance.FadeShowAD(PauseADFade);

        // Time is frozen last to pause gameplay; ResumeGame and each scene-loading button set it
        // back to 1.
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        else
        {
            Debug.LogWarning("We have tried to play a sound but the sound manager is null");
        }

        Time.timeScale = 1;
        pausePanel.gameObject.SetActive(false);
    }

    public void LevelObjectiveStart()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        else
        {
            Debug.LogWarning("We have tried to play a sound but the sound manager is null");
        }

        gameHudPanel.gameObject.SetActive(true);
        levelObjectivePanel.gameObject.SetActive(false);
        GameManager.singleton.enableStart();


        Debug.Log("可以控制");

        //第一次通过该关卡
        if (!PlayerPrefs.HasKey(GameSettings.FIRST_LEVEL_PASS))
            PlayerPrefs.SetString(GameSettings.FIRST_LEVEL_PASS, string.Empty);
        // Seeding an empty string first means GetString and the index check work even on a fresh
        // install.
        string firstOnly = PlayerPrefs.GetString(GameSettings.FIRST_LEVEL_PASS);
        // Level numbers here are the build index minus 4, so build index 5 is level 1.
        int curLevel = SceneManager.GetActiveScene().buildIndex - 4;
        //之前没有解锁过
        if (!Tool.HaveIndex(firstOnly, curLevel))
        {
            // The level is appended here so that later tries are no longer counted as first tries.
            PlayerPrefs.SetString(GameSettings.FIRST_LEVEL_PASS, Tool.JointStr(firstOnly, curLevel));
            TryBy = true;
            Debug.Log("玩家第一次尝试通过  " + curLevel + " 关卡");
        }

    }

    /// <summary>
    /// Entry to the resurrection offer: flags the game as resurrectable, hides the HUD and queues
    /// the reborn ad after one second.
    /// </summary>
    public void Mygameover()
    {
        if (GameManager.singleton)
        {
            GameManager.singleton.IsGameResur = true;
        }
        gameHudPanel.gameObject.SetActive(false);

        GmaeOverADPanel.gameObject.SetActive(true);
        //Ad page
        SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_Reborn(); };
        SceneChangeManager.Instance.FadeShowAD(1f);

    }
    public GameObject go;
    public void MyGameOver()
    {
        GmaeOverADPanel.gameObject.SetActive(false);
        gameHudPanel.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(true);

        // GetComponentsInChildren also returns the panel itself. Every child named NextButton is
        // handed to FadeShowButton with 0.5 s, and go keeps the last one found.
        var children = gameOverPanel.GetComponentsInChildren<Transform>();
        foreach (var child in children)
        {
            if (child.name == "NextButton")
            {
                go = child.gameObject;
                SceneChangeManager.Instance.FadeShowButton(go, 0.5f);
            }


        }
    }
    public void Mygamewon()
    {
        //Ad page
        SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_GameOver(); };
        SceneChangeManager.Instance.FadeShowAD(PauseADFade);
        gameHudPanel.gameObject.SetActive(false);

        LevelWonPanel.gameObject.SetActive(true);


        // The next-level button is hidden, then handed to FadeShowButton with 0.5 s; Find takes a
        // path relative to the won panel.
        LevelWonPanel.Find("ButtonHolder/NextLevelButton").gameObject.SetActive(false);
        SceneChangeManager.Instance.FadeShowButton(LevelWonPanel.Find("ButtonHolder/NextLevelButton").gameObject, 0.5f);

        if (go != null)
        {
            Debug.Log(go.name);
        }
    }


    public void UI_HomeButton()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }

        // From the pause screen a pause-to-menu ad is queued; PopupADClick below still calls
        // FadeShowAD again and replaces the action only when the won or game-over panel is up.
        if (pausePanel.gameObject.activeInHierarchy)
        {
            Debug.Log("从暂停界面返回主界面");

            //Ad
            SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_PauseToMainMenu(); };
            SceneChangeManager.Instance.FadeShowAD(NextLevelFade);
        }

        PopupADClick();
        // Time.timeScale is global and survives scene loads, so it is restored before a paused
        // scene is left.
        Time.timeScale = 1;
        SceneManager.LoadScene("MenuScene");
    }

    public void UI_NextLevelButton()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        PopupADClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("LevelSelect");
    }

    public void UI_RetryButton()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }

        PopupADClick();

        Time.timeScale = 1;
        // Reloading by the active scene's name restarts the same level from its initial state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);//加载当前场景
    }

    public void Test()
    {
        GameManager.singleton.AddCoin(mytestcoin);
    }
#endregion

#region Destroyed Effect

    public void DestroyedSplash()
    {
        // Emits five particles at once from the effect's current position.
        boomeffect.Emit(5);
    }

    /// <summary>
    /// If TryBy is still set when the controller goes away, the first try ended without a win,
    /// because LevelController clears it on winning.
    /// </summary>
    void OnDisable()
    {
        #region Bug-7208 玩家尝试通过 False 关教失败统计出错误数据

        if (TryBy)
        {
            TryBy = false;
            Debug.Log("玩家尝试通过 " + SceneIndex + " 失败");
        }

        #endregion Bug-7208 玩家尝试通过 False 关教失败统计出错误数据
    }
#endregion

    #region Method For AD

    /// <summary>
    /// Picks the ad shown when the level is left. The game-over check runs second, so it wins if
    /// both panels are active; with neither active, whatever fadeDelegate already holds is used.
    /// </summary>
    void PopupADClick()
    {
        if (LevelWonPanel.gameObject.activeInHierarchy)
        {
            Debug.Log("胜利,点击任意按钮弹出广告");
            SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_WonToSelectMenu(); };
        }

        if (gameOverPanel.gameObject.activeInHierarchy)
        {
            Debug.Log("失败,点击任意按钮弹出广告");
            SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_GameoverToSelectMenu(); };
        }

        SceneChangeManager.Instance.FadeShowAD(1.5f);
    }

    private bool IsPopupAD;
    public void PopupResurrectionAD()
    {
        SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_Resurrection(GmaeOverADPanel); };
        // A zero delay requests the resurrection ad at once, and the game-over ad panel is passed
        // along to it.
        SceneChangeManager.Instance.FadeShowAD(0);
    }
    private bool allowShowAD;
    #endregion
    /// <summary>
    /// Lets UI events set the time scale directly, for example 0 to freeze or 1 to resume.
    /// </summary>
    public void TimeScale(float timerScale)
    {
        Time.timeScale = timerScale;
    }

    #region Bullet-6339：找回BUG:开宝箱奖励重复找回

    public void GetTreasureBox()
    {
        // The first call ever only records 1 under Times_GetTreasureBox; every later call queues
        // the coins ad and stores 2.
        if (PlayerPrefs.HasKey("Times_GetTreasureBox"))
        {
            SceneChangeManager.Instance.fadeDelegate = () => { SceneChangeManager.Instance.AD_Coins(); };
            SceneChangeManager.Instance.FadeShowAD(1.5f);
            PlayerPrefs.SetInt("Times_GetTreasureBox", 2);
            Debug.Log("???" + PlayerPrefs.GetInt("Times_GetTreasureBox"));
            //找回Ad
        }

        else if (!PlayerPrefs.HasKey("Times_GetTreasureBox"))
        {
            PlayerPrefs.SetInt("Times_GetTreasureBox", 1);
        }

        TriggerADPanel.gameObject.SetActive(true);
        Debug.Log("1   "+AddGoldUIPanel.singleton.tmpTime);
        AddGoldUIPanel.singleton.allowShowButton = true;
        // realtimeSinceStartup keeps running while timeScale is 0, so this timestamp stays usable
        // after the freeze below.
        AddGoldUIPanel.singleton.tmpTime = Time.realtimeSinceStartup;
        Debug.Log("2   "+AddGoldUIPanel.singleton.tmpTime);

        Time.timeScale = 0;

    }
    #endregion Bullet-6339：找回BUG:开宝箱奖励重复找回
}
