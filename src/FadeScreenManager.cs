/*
 * FadeIntoScene falls back to a plain LoadScene when enableFade is off; otherwise Fade steps the
 * alpha in unscaled time, so the fade still runs while timeScale is 0. Because this object
 * survives the load, the coroutine goes on into the new scene and fades the image back out there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes: fades a full-screen Image to opaque, loads the scene, and fades it back out,
/// each over fadeDuration seconds.
/// </summary>
public class FadeScreenManager : MonoBehaviour
{
    public static FadeScreenManager singleton { get; private set; }

    public bool enableFade = true;
    public float fadeDuration = 1f;
    public Image fadeImage;

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Any later copy is removed at once, so singleton keeps pointing at the first instance
            // and its fadeImage.
            DestroyImmediate(gameObject);
        }
    }

    public void FadeIntoScene(string sceneName)
    {
        if (enableFade)
        {
            StartCoroutine(Fade(sceneName));
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    IEnumerator Fade(string sceneName)
    {
        fadeImage.gameObject.SetActive(true);
        for (float t = 0; t < fadeDuration; t += Time.unscaledDeltaTime)
        {
            // With fadeDuration 1 at 60 frames a second the alpha goes 0, 0.017, 0.033 and so on
            // up to just under 1, which is why the line after the loop sets it to exactly 1.
            SetAlpha(t / fadeDuration);
            yield return null;
        }
        SetAlpha(1);
        Debug.Log("Fade into scene " + sceneName);
        SceneManager.LoadScene(sceneName);
        yield return null;
        for (float t = 0; t < fadeDuration; t += Time.unscaledDeltaTime)
        {
            SetAlpha(1 - t / fadeDuration);
            yield return null;
        }
        SetAlpha(0);
        fadeImage.gameObject.SetActive(false);
    }

    void SetAlpha(float alpha)
    {
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, alpha);
    }
}
