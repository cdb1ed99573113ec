/*
 * One instance survives scene loads and owns two AudioSources it adds itself: a looping one for
 * the background music and one for overlapping effects. PlayBackgroundMusic reads the saved state
 * on every call, and UpdateMusicState writes that state first and then starts or stops the music
 * to match it.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes: plays the looped background music and the one-shot effects, and saves the
/// music state under GameSettings.SOUND_STATE_PP.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum SoundState
    {
        FxAndMusicOn,
        MusicOff,
    }

    public static SoundManager singleton { get; private set; }

    public AudioClip backgroundMusic;
    public AudioClip buttonClickSound;
    public AudioClip gameOverSound;
    public AudioClip gameWonSound;
    public AudioClip explosionSound;
    public AudioClip healthSFX;
    public AudioClip coinSFX;

    public AudioSource musicSource;
    public AudioSource fxSource;

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
            // Returning here keeps a duplicate from adding AudioSources to an object that is
            // already gone.
            return;
        }
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        fxSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBackgroundMusic()
    {
        // 音乐关闭时不播放
        if (PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP) == (int)SoundState.MusicOff)
        {
            musicSource.Stop();
            return;
        }
        // Skipping a source that already plays keeps the track from restarting when this is called
        // again, for example after a scene change.
        if (musicSource.isPlaying)
        {
            return;
        }
        musicSource.clip = backgroundMusic;
        musicSource.Play();
    }

    public void PlaySoundFX(AudioClip clip)
    {
        fxSource.PlayOneShot(clip);
    }

    public void UpdateMusicState(bool isOn)
    {
        PlayerPrefs.SetInt(GameSettings.SOUND_STATE_PP, (int)(isOn ? SoundState.FxAndMusicOn : SoundState.MusicOff));
        PlayerPrefs.Save();
        Debug.Log("Sound state: " + PlayerPrefs.GetInt(GameSettings.SOUND_STATE_PP));
        if (isOn)
        {
            PlayBackgroundMusic();
        }
        else
        {
            musicSource.Stop();
        }
    }
}
