/*
 * Wraps the Coins PlayerPrefs key; the first read seeds a missing key with 9999 and then returns
 * the stored value.
 */
using UnityEngine;

public class GlobalValue : MonoBehaviour
{

    public static string Coins = "Coins";
    public static int SavedCoins
    {
        get
        {
            if (!PlayerPrefs.HasKey(Coins))
            {
                PlayerPrefs.SetInt(Coins, 9999);
            }
            return PlayerPrefs.GetInt(Coins, 1000000);
        }
        set { PlayerPrefs.SetInt(Coins, value); }
    }
}
