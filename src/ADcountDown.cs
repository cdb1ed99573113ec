using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The revive offer's countdown on the game-over ad panel; it shows the whole seconds left, and when
/// it runs out the final game-over panel opens.
/// </summary>
public class ADcountDown : MonoBehaviour
{
    public float countDownTime = 10f;
    private float timeLeft;
    private bool counting;

    // 面板打开时开始倒计时
    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        timeLeft = countDownTime;
        counting = true;
        ShowTime();
    }

    /// <summary>
    /// Stops the countdown while the revive ad plays.
    /// </summary>
    public void Close()
    {
        counting = false;
    }

    void Update()
    {
        if (!counting)
        {
            return;
        }
        timeLeft -= Time.unscaledDeltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            counting = false;
            ShowTime();
            Debug.Log("复活倒计时结束");
            GamePlayUIController.singleton.MyGameOver();
            return;
        }
        ShowTime();
    }

    void ShowTime()
    {
        GetComponent<Text>().text = Mathf.CeilToInt(timeLeft).ToString();
    }
}
