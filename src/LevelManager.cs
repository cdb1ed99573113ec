/*
 * Drives the level select screen. On Awake it reads the highest completed level index from
 * PlayerPrefs. Start reports progress through UnityCallSDK once, when that index is past the last
 * reported one, then enables buttons up to the index and shows lock overlays on the rest. Each
 * public UI_levelButtonNN handler plays the shared click sound when a SoundManager exists and
 * loads the scene named Level_NN.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BayatGames.SaveGameFree;
using UnityEngine.UI;
public class LevelManager : MonoBehaviour
{

    public RectTransform LevelSelectPanel;
    /// <summary>
    /// levelLocks[i] is the lock overlay for levelButtons[i], so levelLocks needs at least as many
    /// entries as levelButtons.
    /// </summary>
    public Button[] levelButtons;
    public GameObject[] levelLocks;

    public static LevelManager singleton { get; private set; }

    private void Awake()
    {
        // The first instance claims the static reference; any later one destroys its own
        // GameObject immediately.
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
        // GetInt returns 0 for a missing key, so a fresh install unlocks only the first button.
        LevelCompleted = PlayerPrefs.GetInt("levelCompleted");
    }
    public static int levels = 14;
    private int LevelCompleted = 0;

    void Start()
    {
        Debug.Log("LevelCompleted" + LevelCompleted);
        // This is the last index reported to the SDK. InitializeManager seeds it with -1 on first
        // run, so with LevelCompleted 0 the check below fires once and reports level 1.
        int levelPassed = PlayerPrefs.GetInt(GameSettings.LEVEL_NUMBER);
        // Example: stored 2 and completed 4 reports "5", the one-based level number, then stores
        // 4. The next Start skips the report because 4 < 4 is false.
        if (levelPassed < LevelCompleted)
        {
            if (UnityCallSDK.Instance)
            {
                UnityCallSDK.Instance.getGameProgress(IDType.level_number, (LevelCompleted + 1).ToString(), "1");
            }
            // Storing the index here is what keeps the report to once per newly reached level.
            PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, LevelCompleted);
            Debug.LogFormat("所有玩家到达  {0}  关卡人数+1", LevelCompleted + 1);
        }
        Unlocklevel();
    }
    void Unlocklevel()
    {
        for (int i = 0; i < levelButtons.Length; i++)
        {
            Debug.LogError("LevelCompleted" + LevelCompleted);
            // With LevelCompleted 2, indices 0 to 2 (Level_01 to Level_03) are playable and the
            // rest stay locked.
            if (i <= LevelCompleted)
            {
                levelButtons[i].interactable = true;
                levelLocks[i].SetActive(false);
            }
            else
            {
                levelButtons[i].interactable = false;
                levelLocks[i].SetActive(true);

            }
        }
    }


    /// <summary>
    /// Each handler plays the click sound only when a SoundManager exists, then loads its scene by
    /// name. The scene must be in the build settings for LoadScene to find it.
    /// </summary>
    public void UI_levelButton01()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_01");

    }
    public void UI_levelButton02()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_02");
    }
    public void UI_levelButton03()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_03");

    }
    public void UI_levelButton04()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_04");
    }
    public void UI_levelButton05()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_05");
    }
    public void UI_levelButton06()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_06");
    }
    public void UI_levelButton07()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_07");
    }
    public void UI_levelButton08()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_08");
    }
    public void UI_levelButton09()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_09");
    }
    public void UI_levelButton10()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_10");
    }
    public void UI_levelButton11()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_11");
    }
    public void UI_levelButton12()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_12");
    }
    public void UI_levelButton13()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_13");
    }
    /// <summary>
    /// This handler serves button index 13, the last entry when fourteen buttons are assigned.
    /// </summary>
    public void UI_levelButton14()
    {
        if (SoundManager.singleton != null)
        {
             SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        SceneManager.LoadScene("Level_14");
    }
}
