/*
 * A button handler that plays the click sound when a SoundManager exists and then deletes every
 * PlayerPrefs key, including coins and level progress.
 */
using UnityEngine;

public class ResetData : MonoBehaviour
{


    public void Reset()
    {

        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
        }
        else
        {
            Debug.LogWarning("We have tried to play a sound but the sound manager is null");
        }

        PlayerPrefs.DeleteAll();
    }
}
