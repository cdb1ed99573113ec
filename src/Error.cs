using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that shows a message; Instance finds the scene object on first access.
/// </summary>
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
    /// type is not used here, and Close is never started, so the popup stays open until something
    /// else hides it.
    /// </summary>
    public void ShowError(string info, ErrorType type)
    {
        content.SetActive(true);
        infoText.text = info;
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(3f);
        content.SetActive(false);
    }

}
