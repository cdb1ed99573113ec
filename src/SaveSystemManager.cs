using UnityEngine;
using BayatGames.SaveGameFree;


public static class SaveSystemManager
{
    /// <summary>
    /// Initialize the player data.
    /// </summary>
    public static void InitializePlayerData()
    {
        // Only the presence of this key matters to InitializeManager; the value is a placeholder.
        PlayerPrefs.SetString(GameSettings.PLAYER_STATS_PP, "NumberofGamesPlayed");

        // Make sure to save the changes.
        PlayerPrefs.Save();

        Debug.Log("Initialized player data: " + PlayerPrefs.GetString(GameSettings.PLAYER_STATS_PP) + "游戏初始化数据");
    }
}
