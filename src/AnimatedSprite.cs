/*
 * Cycles the SpriteRenderer through frames, waiting secondsToWait before each frame.
 */
using UnityEngine;
using System.Collections;

public class AnimatedSprite : MonoBehaviour
{
    public Sprite[] frames;
    SpriteRenderer outputRenderer;
    public bool changeTextures = true;
    public float secondsToWait;

    void Start()
    {
        outputRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine("Myblink");
    }
    IEnumerator Myblink()
    {
        while (changeTextures)
        {
            // Declared inside the outer loop, so each pass restarts at frame 0; changeTextures is
            // only rechecked after a full pass.
            int i = 0;
            do
            {
                yield return new WaitForSeconds(secondsToWait);
                outputRenderer.sprite = frames[i];
                i++;
            }
            while (i < frames.Length);
            if (i > frames.Length)
                i = 0;
        }
    }
}
