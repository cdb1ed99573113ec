using UnityEngine;
using UnityEngine.SceneManagement;
using BayatGames.SaveGameFree;

/// <summary>
/// Startup scene: shows the splash, seeds first-run saved settings, then moves to the menu after a
/// fixed delay.
/// </summary>
public class InitializeManager : MonoBehaviour
{
    [SerializeField]
    private GameObject Loading;
    [SerializeField]
    private GameObject SplashScreen;
    private void Awake()
    {
        SplashScreen.SetActive(true);
        // The loading screen stays hidden until the menu transition begins.
        Loading.SetActive(false);
        // If the sound state wasn't already initialized...
        if (!PlayerPrefs.HasKey(GameSettings.SOUND_STATE_PP))
        {
            // ... initialize it and save the changes.
            InitializeSoundState();
        }

        // Same thing, but with the player data.
        if (!PlayerPrefs.HasKey(GameSettings.PLAYER_STATS_PP))
        {
            SaveSystemManager.InitializePlayerData();
        }
        Debug.Log(PlayerPrefs.GetInt("Coins") + "玩家金币");
        // The menu loads after 3 seconds of scaled time, whatever the splash sequence is doing.
        Invoke("ChangeMainScene", 3);
    }
    /// <summary>
    /// Initialize the sound state.
    /// </summary>
    private void InitializeSoundState()
    {
        PlayerPrefs.SetInt(GameSettings.SOUND_STATE_PP, (int)SoundManager.SoundState.FxAndMusicOn);
        PlayerPrefs.SetString(GameSettings.LEVEL_PASS, string.Empty);
        PlayerPrefs.SetString(GameSettings.SELECT_CAR_PEOPLE, string.Empty);
        // -1 means nothing has been reported yet; LevelManager compares completed levels against
        // it.
        PlayerPrefs.SetInt(GameSettings.LEVEL_NUMBER, -1);
        PlayerPrefs.SetString(GameSettings.FIRST_LEVEL_PASS, string.Empty);
        PlayerPrefs.SetString(GameSettings.Watch_Car_Count, string.Empty);

        // Make sure to save the changes.
        PlayerPrefs.Save();

        Debug.Log("Initialized sound state. Sound state: " + PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
    }

    /// <summary>
    /// Call the scene changing method.
    /// </summary>
    private void ChangeMainScene()
    {
        // Notifies the SDK before the scene change begins.
        UnityCallSDK.U3dCallSDK("800", new string[] { "800" });
        Loading.SetActive(true);
        SplashScreen.SetActive(false);
        // Falls back to a direct load when no fade manager survives into this scene.
        if (FadeScreenManager.singleton != null)
        {
            FadeScreenManager.singleton.FadeIntoScene(GameSettings.MENU_SCENE);
        }
        else
        {
            SceneManager.LoadScene(GameSettings.MENU_SCENE);

        }
    }
}
