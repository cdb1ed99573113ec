/*
 * Shows a sequence of splash logos. Start runs as a coroutine: it starts background music and
 * hides every image at zero alpha. It waits out FadeScreenManager's fade when that fade is
 * enabled. It then shows each image at full alpha for its fadeDuration, hides it and pauses
 * durationBetweenElements before the next. SpawnLogosUIImages builds those images from the sprites
 * under the scene's Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic; 

[System.Serializable]
public class SplashSceneUIElement
{
    public Image elementImage;
    public Sprite logoSprite;
    /// <summary>
    /// Despite the name, alpha jumps straight to 1 and back; this value is how long the logo stays
    /// visible.
    /// </summary>
    public float fadeDuration = 1f;
}
public class SplashSceneManager : MonoBehaviour
{
    /// <summary>
    /// Every entry needs elementImage set before Start runs, or the loops throw on the null image.
    /// </summary>
    public List<SplashSceneUIElement> splashSceneElementsList = new List<SplashSceneUIElement>();
    public float durationBetweenElements = 1f;
    public static SplashSceneManager singleton { get; private set; }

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

    IEnumerator Start()
    {
        if (SoundManager.singleton != null)
        {
            SoundManager.singleton.PlayBackgroundMusic();
        }
        else
        {
            Debug.LogWarning("We have tried to play a sound but the sound manager is null.");
        }
        // Hiding every logo first means none shows during the screen fade.
        for (int i = 0; i < splashSceneElementsList.Count; i++)
        {
            splashSceneElementsList[i].elementImage.gameObject.SetActive(false);
            splashSceneElementsList[i].elementImage.color = new Color(splashSceneElementsList[i].elementImage.color.r, splashSceneElementsList[i].elementImage.color.g, splashSceneElementsList[i].elementImage.color.b, 0);
        }

        if (FadeScreenManager.singleton != null)
        {
            if (FadeScreenManager.singleton.enableFade)
            {
                yield return new WaitForSeconds(FadeScreenManager.singleton.fadeDuration);
            }
        }
        else
        {
            Debug.LogWarning("FadeScreenManager is null. Fade won't be available");
        }

        // Example: two logos of 1 second each with durationBetweenElements 1 are both shown and
        // hidden 3 seconds after the fade wait, and the coroutine ends one second later.
        for (int i = 0; i < splashSceneElementsList.Count; i++)
        {
            splashSceneElementsList[i].elementImage.gameObject.SetActive(true);
            splashSceneElementsList[i].elementImage.color = new Color(splashSceneElementsList[i].elementImage.color.r, splashSceneElementsList[i].elementImage.color.g, splashSceneElementsList[i].elementImage.color.b, 1);
            yield return new WaitForSeconds(splashSceneElementsList[i].fadeDuration);
            splashSceneElementsList[i].elementImage.gameObject.SetActive(false);
            yield return new WaitForSeconds(durationBetweenElements);
        }
    }

    public void SpawnLogosUIImages()
    {
        Canvas canvas = FindObjectOfType<Canvas>();
        Transform splashSceneCanvas = canvas != null ? canvas.transform : null;
        if (splashSceneCanvas == null)
        {
            Debug.LogError("We couldn't find the Canvas object in this scene. Please make sure that you have a canvas.");
            return;
        }

        foreach (SplashSceneUIElement element in splashSceneElementsList)
        {
            if (element.logoSprite)
            {
                if (element.elementImage != null)
                {
                    // Destroys any earlier image for this entry so that rebuilding does not leave
                    // duplicates.
                    DestroyImmediate(element.elementImage.gameObject);
                }
                var elementImage = new GameObject("Logo: " + element.logoSprite.name).AddComponent<Image>();
                elementImage.sprite = element.logoSprite;
                // SetNativeSize matches the sprite's pixel size. Passing false to SetParent keeps
                // that local size and position instead of preserving world space.
                elementImage.SetNativeSize();
                elementImage.transform.SetParent(splashSceneCanvas, false);
                element.elementImage = elementImage;
            }
            else
            {
                // Entries without a sprite keep their existing image.
                Debug.LogError("We have found a logo with a null sprite.");
            }
        }
    }
}
