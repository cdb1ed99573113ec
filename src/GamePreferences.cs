/*
 * Holds shared constants: an empty GamePreferences component and GameSettings, which gathers the
 * menu scene name, object tags, PlayerPrefs keys and an ad frequency.
 */
using UnityEngine;

public class GamePreferences : MonoBehaviour
{
}
public static class GameSettings
{
    public static string MENU_SCENE = "MenuScene";
    public static string PLAYER_TAG = "Player";
    public static string ENEMY_TAG = "Enemy";
    public static string HEALTHPICKUP_TAG = "HealthPickup";
    public static string FUELPICKUP_TAG = "FuelPickup";

    public static string LEVEL_DATA_PP = "LEVEL_DATA_PP";
    public static string SOUND_STATE_PP = "SOUND_STATE_PP";
    public static string PLAYER_STATS_PP = "PLAYER_STATS_PP";

    //关卡第一次通过次数
    public static string LEVEL_PASS = "LECEL_PASS";
    public static string LEVEL_NUMBER = "LEVEL_NUMBER";

    /// <summary>
    /// Holds a string of level indices, built with Tool.JointStr and tested with Tool.HaveIndex,
    /// that tells a first attempt from a repeat.
    /// </summary>
    public static string FIRST_LEVEL_PASS = "FIRST_LEVEL_PASS";


    public static string SELECT_CAR_PEOPLE = "SELECT_CAR_PEOPLE";
    public static string Watch_Car_Count = "Watch_Car_Count";

    public static int SHOW_ADS_AFTER_NUMBER_OF_GAMES = 1;
}
