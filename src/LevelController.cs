/*
 * Detects a level win and records progress. Update looks up every Enemy-tagged object each frame
 * and calls GameWon once none remain. GameWon runs its body only once: it plays the win sound,
 * reports first-try, first-pass and furthest-level progress through UnityCallSDK, updates the
 * matching PlayerPrefs entries and disables control through GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    public GameObject[] enemies;
    public int buildIndexCompleted;
    public int levelCompleted;

    private bool GameOver;
    private GameObject Lock;
    /// <summary>
    /// Level numbers here are the build index minus this value, so build index 5 gives level 2.
    /// </summary>
    private int mySubtraction = 3;

    // Use this for initialization
    void Start()
    {
        buildIndexCompleted = SceneManager.GetActiveScene().buildIndex;
        levelCompleted = buildIndexCompleted - mySubtraction;
        Lock = new GameObject();
    }
    private void Update()
    {
        enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (enemies.Length <= 0)
        {
            GameWon();
        }
    }

    void GameWon()
    {
        // The GameOver flag lets the rest run only on the first call, even though Update keeps
        // calling while no enemies exist.
        lock (Lock)
        {
            if (GameOver)
            {
                return;
            }
            GameOver = true;

        }

        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.gameWonSound);
        }
        else
        {
            Debug.LogWarning("We have tried to play a sound but the sound manager is null.");
        }

        // A first-try win is reported once and TryBy is cleared, so OnDisable in
        // GamePlayUIController does not count it as a failed try.
        if (GamePlayUIController.singleton.TryBy)
        {
            if (UnityCallSDK.Instance)
            {
                UnityCallSDK.Instance.getGameProgress(IDType.first_level_pass, levelCompleted.ToString(), "1");//第一次关卡记录
            }

            GamePlayUIController.singleton.TryBy = false;
            Debug.LogFormat("一次性玩家通过  {0}  关卡人数+1", levelCompleted);
        }

        //当前关卡被完成
        var passedLevels = PlayerPrefs.GetString(GameSettings.LEVEL_PASS);
        // LEVEL_PASS stores levelCompleted minus 1, so level 2 is saved as index 1; only a level
        // not already in the string is reported and added.
        if (!Tool.HaveIndex(passedLevels, levelCompleted - 1))
        {
            //Bug-9007 提交登录框，BI统计数据没有增加
            if (UnityCallSDK.Instance)
            {
                UnityCallSDK.Instance.getGameProgress(IDType.level_pass, levelCompleted.ToString(), "1");//未通过关卡记录
            }
            PlayerPrefs.SetString(GameSettings.LEVEL_PASS, Tool.JointStr(passedLevels, levelCompleted - 1));
            Debug.LogFormat("所有玩家通过  {0}  关卡人数+1", levelCompleted);
            Debug.Log(PlayerPrefs.GetString(GameSettings.LEVEL_PASS));
        }

        // The stored highest level only grows, so replaying an earlier level changes nothing here.
        if (PlayerPrefs.HasKey("levelCompleted"))
        {
            var myLevel = PlayerPrefs.GetInt("levelCompleted");

            if (myLevel < levelCompleted)
            {

                PlayerPrefs.SetInt("levelCompleted", levelCompleted);
                var finalLevel = PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER);
                // LEVEL_NUMBER tracks the furthest level, and the report names the next one:
                // finishing level 2 past a stored 1 reports 3 as reached.
                if (finalLevel < levelCompleted)
                {
                    if (UnityCallSDK.Instance)
                    {
                        UnityCallSDK.Instance.getGameProgress(IDType.level_number, (levelCompleted + 1).ToString(), "1");
                    }
                    PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, levelCompleted);
                    Debug.LogFormat("所有玩家到达  {0}  关卡人数+1", levelCompleted + 1);
                }
            }
        }
        else
        {
            // No highest level has been saved yet, so this win is stored directly and the same
            // furthest-level check follows.
            Debug.LogError("??????????????");
            PlayerPrefs.SetInt("levelCompleted", levelCompleted);
            var finalLevel = PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER);
            if (finalLevel < levelCompleted)
            {
                if (UnityCallSDK.Instance)
                {
                    UnityCallSDK.Instance.getGameProgress(IDType.level_number, (levelCompleted + 1).ToString(), "1");
                }

                PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, levelCompleted);
                Debug.LogFormat("所有玩家到达  {0}  关卡人数+1", levelCompleted + 1);
            }
        }
        // Control is turned off only after all progress has been written.
        GameManager.singleton.DisableControl();

    }
}
