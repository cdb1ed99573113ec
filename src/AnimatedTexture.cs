/*
 * Swaps the Renderer's material mainTexture through the textures array, one every Delay seconds,
 * looping back to the first while changeTextures is true.
 */
using UnityEngine;
using System.Collections;

public class AnimatedTexture : MonoBehaviour
{

    public Texture2D[] textures = new Texture2D[1];
    public bool changeTextures = true;
    public float Delay=0.5f;
	// Use this for initialization
	void Start ()
    {       
        StartCoroutine (change ());
       
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
    IEnumerator change()
    {
        while (changeTextures)
        {
            // Reset on each pass, so the loop restarts at index 0; changeTextures is only checked
            // between full passes.
            int j = 0;
            do
            {
                yield return new WaitForSeconds(Delay);
                GetComponent<Renderer>().material.mainTexture = textures[j];
                j++;
            }
            while (j < textures.Length);
            if (j > textures.Length)
                j = 0;
        }
    }
}
