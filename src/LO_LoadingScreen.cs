using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a level asynchronously for LO_LoadScene.
/// </summary>
public class LO_LoadingScreen : MonoBehaviour
{
    public static void LoadScene(string sceneName)
    {
        Debug.Log("LO_LoadingScreen 加载 " + sceneName);
        SceneManager.LoadSceneAsync(sceneName);
    }
}
