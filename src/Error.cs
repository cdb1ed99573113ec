/*
 * Shows a message panel for three seconds. Instance finds the scene's Error lazily on first
 * access; ShowError sets the text, shows the panel and starts Close, which hides the panel after
 * the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Error : MonoBehaviour
{
    private static Error _Instance;
    public static Error Instance
    {
        get
        {
            if (_Instance == null)
            {
                //在场景中查找T的实例
                _Instance = FindObjectOfType<Error>();
            }
            return _Instance;
        }
    }

    public enum ErrorType
    {
        NotEnoughCoins,
        FreeCoins,
    }
    public ErrorType errorType;

    public GameObject content;
    public Text infoText;


    void Awake()
    {

    }


    /// <summary>
    /// type is not used here.
    /// </summary>
    public void ShowError(string info, ErrorType type)
    {
        content.SetActive(true);
        infoText.text = info;
        // Each call starts its own timer, so an earlier call's timer can hide a newer message
        // before its three seconds are up.
        StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(3f);
        content.SetActive(false);
    }

}
