/*
 * Keeps one object alive across scene loads that wraps UnityCallSDK calls and runs two real-time
 * one-shot timers. Most AD_, Video_ and Icon_ methods first query the SDK with an id and split the
 * reply on commas. They make the matching call only when the first field is "1" or "3", and log
 * otherwise. FadeShowAD arms a timer that invokes fadeDelegate from LateUpdate once it has
 * elapsed. FadeShowButton hides an object, and LateUpdate shows it again after its delay.
 * GetInGarage counts visits and, past the limit, arms the timer with AD_MiLaLi as the delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneChangeManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake; later copies lose their component.
    /// </summary>
    public static SceneChangeManager Instance;

    public delegate void FadeDelegate();
    /// <summary>
    /// ADFade runs this callback when the timer expires. It stays assigned afterwards, so each
    /// later FadeShowAD replays it.
    /// </summary>
    public FadeDelegate fadeDelegate;

    [SerializeField]
    [Range(0, 5)]
    [Header("进入车库的次数上限，大于该次数则弹广告")]
    private int GoToGarageTimes;//进入车库的次数上限，大于该次数则弹广告
    /// <summary>
    /// Counts visits for the lifetime of this object; nothing in this class resets it.
    /// </summary>
    private int curGoToGarageTimes;
    /// <summary>
    /// Holds the object waiting to be reactivated by ButtonFade; null means no button timer is
    /// pending.
    /// </summary>
    public GameObject tmpOBJ;
    /// <summary>
    /// Holds the real-time stamp taken when the ad timer was armed.
    /// </summary>
    private float tmpTimeAD;
    private float tmpTimeBtn;

    /// <summary>
    /// The FadeShow methods set these flags, and each is cleared once its timer fires, which makes
    /// every timer one-shot.
    /// </summary>
    private bool allowShowAD;
    private bool allowShowBtn;
    private float fadeAD;
    private float fadeBtn;

    private void Awake()
    {
        // Overrides whatever limit the inspector holds, so the limit is always 2.
        GoToGarageTimes = 2;
        if (Instance != null)
        {
            // Destroy(this) removes only this duplicate component. The return keeps it from
            // marking its GameObject persistent or taking Instance.
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    private void Start()
    {
        tmpTimeAD = 0;
        tmpTimeBtn = 0;
        allowShowAD = false;
        allowShowBtn = false;
    }

    private void LateUpdate()
    {
        // ButtonFade runs only while tmpOBJ is set, so it never touches a null object; ADFade
        // relies on its own flag.
        if (tmpOBJ != null) { ButtonFade(); }
        ADFade();
        if (Instance.fadeDelegate != null)
        {
            Debug.LogError(Instance.fadeDelegate.Method);
        }
    }

    public void GetInGarage()
    {
        curGoToGarageTimes++;
        // With the limit at 2, the third visit and every visit after it re-arm a one-second timer,
        // so AD_MiLaLi runs about a second later.
        if (curGoToGarageTimes > GoToGarageTimes)
        {
            Debug.LogError(curGoToGarageTimes);
            FadeShowAD(1);
            // Assigning the delegate after arming works because the timer is only checked in a
            // later LateUpdate.
            fadeDelegate = () => { Instance.AD_MiLaLi(); };
        }
    }

    public void ShowAD()
    {
        // Only the first comma-separated field of the reply is checked. The same query-then-call
        // pattern repeats in the methods below.
        string[] des = UnityCallSDK.U3dCallSDKReturnString("105", new string[] { "105" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.U3dCallSDK("105");
        }
        else
        { Debug.Log("105号插屏广告可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告"); }

    }

    public void TriggerVideoAD()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("52", new string[] { "52" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("52", new string[] { "获取金币" });
            Debug.Log("委托已经执行");
        }
        else
        {
            Debug.Log("52号视频广告可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }
    private void ADFade()
    {
        // realtimeSinceStartup ignores Time.timeScale, so the delay still elapses while the game
        // is paused. Example: armed at 10.0 with fadeAD 1, it fires on the first LateUpdate after
        // 11.0.
        if (Time.realtimeSinceStartup - tmpTimeAD > fadeAD && allowShowAD)
        {
            // Flipping a true flag clears it, so the delegate runs once per arming.
            allowShowAD = !allowShowAD;
            if (fadeDelegate != null)
            { fadeDelegate(); }
        }
    }

    private void ButtonFade()
    {
        Debug.Log(allowShowBtn);
        if (Time.realtimeSinceStartup - tmpTimeBtn > fadeBtn && allowShowBtn)
        {
            tmpOBJ.SetActive(true);
            allowShowBtn = !allowShowBtn;
            // Clearing the reference stops LateUpdate from polling this timer.
            tmpOBJ = null;
        }
    }

    public void FadeShowAD(float fadeTime)
    {
        Debug.Log("调用了FadeShowAD");
        tmpTimeAD = Time.realtimeSinceStartup;
        fadeAD = fadeTime;
        allowShowAD = true;
    }

    /// <summary>
    /// Only one object can wait at a time. A second call before the first delay ends replaces
    /// tmpOBJ, and the earlier object stays inactive.
    /// </summary>
    public void FadeShowButton(GameObject go, float fadeTime)
    {
        tmpOBJ = go;
        tmpTimeBtn = Time.realtimeSinceStartup;
        fadeBtn = fadeTime;
        // go must be non-null. It is hidden at once and shown again by ButtonFade after fadeTime
        // seconds.
        tmpOBJ.SetActive(false);
        allowShowBtn = true;
    }


    public void Video_MiLaLi()
    {
        Debug.Log("获得米拉利界面-激励视频开始执行");
        string[] des = UnityCallSDK.U3dCallSDKReturnString("56", new string[] { "56" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("56", new string[] { "" });
            Debug.Log("获得米拉利界面-激励视频已经执行");
        }
        else
        {
            Debug.Log("56号获得米拉利界面-激励视频可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }


    public void AD_MiLaLi()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("118", new string[] { "118" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("118", new string[] { "" });
            Debug.Log("118号获得米拉利界面-插屏广告已经执行");
        }
        else
        {
            Debug.Log("118号获得米拉利界面-插屏广告可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    public void Icon_IN()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("200", new string[] { "200" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("200", new string[] { "" });
            Debug.Log("游戏内悬浮ICON已经执行");
        }
        else
        {
            Debug.Log("200号悬浮ICON可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    public void Icon_OUT()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("201", new string[] { "201" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("201", new string[] { "" });
            Debug.Log("游戏外悬浮ICON已经执行");
        }
        else
        {
            Debug.Log("201号悬浮ICON可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    public void AD_Garage()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("119", new string[] { "119" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("119", new string[] { "" });
            Debug.Log("车库界面-插屏已经执行");
        }
        else
        {
            Debug.Log("201号车库界面-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    public void AD_Coins()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("120", new string[] { "120" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("120", new string[] { "" });
            Debug.Log("幸运金币宝箱界面-插屏已经执行");
        }
        else
        {
            Debug.Log("120号幸运金币宝箱界面-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }
    public void AD_Reborn()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("121", new string[] { "121" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("121", new string[] { "" });
            Debug.Log("复活界面-插屏已经执行");
        }
        else
        {
            Debug.Log("121号复活界面-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }

    }
    public void AD_GameOver()
    {
        Debug.LogError("AD_GameOver");
        string[] des = UnityCallSDK.U3dCallSDKReturnString("123", new string[] { "123" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("123", new string[] { "" });
            Debug.Log("结算界面出现时-插屏已经执行");
        }
        else
        {
            Debug.Log("123号结算界面-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
        Debug.LogError("AD_GameOver222222");
    }

    public void Video_Coins()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("57", new string[] { "57" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("57", new string[] { "获取金币" });
            Debug.Log("看视频得金币已经执行");
        }
        else
        {
            Debug.Log("57号车库界面-获得金币-激励视频可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    public void AD_Pause()
    {
        // Uses the same id, 105, as ShowAD, but also sets EventID and passes a one-element array
        // holding an empty string.
        string[] des = UnityCallSDK.U3dCallSDKReturnString("105", new string[] { "105" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("105", new string[] { "" });
            Debug.Log("结算界面出现时-插屏已经执行");
        }
        else
        {
            Debug.Log("105号暂停界面-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    public void AD_PauseToMainMenu()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("107", new string[] { "107" }).Split(',');
        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("107", new string[] { "" });
            Debug.Log("107回到游戏主界面-插屏已经执行");
        }
        else
        {
            Debug.Log("107回到游戏主界面-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }
    public void AD_WonToSelectMenu()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("114", new string[] { "114" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("114", new string[] { "" });
            Debug.Log("114闯关成功-插屏已经执行");
        }
        else
        {
            Debug.Log("114闯关成功-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }
    public void AD_GameoverToSelectMenu()
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("131", new string[] { "131" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("131", new string[] { "" });
            Debug.Log("131闯关失败-插屏已经执行");
        }
        else
        {
            Debug.Log("131闯关失败-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }
    }

    /// <summary>
    /// Unlike the other SDK wrappers, this one also closes a countdown on the passed panel before
    /// calling.
    /// </summary>
    public void AD_Resurrection(RectTransform gameOverADPanel)
    {
        string[] des = UnityCallSDK.U3dCallSDKReturnString("51", new string[] { "51" }).Split(',');

        if (des[0] == "1" || des[0] == "3")
        {
            // This path sets EventID to "1", unlike the "2" used elsewhere.
            UnityCallSDK.Instance.EventID = "1";
            // Requires the panel's first child to have a second child carrying ADcountDown; a
            // missing component makes Close throw.
            gameOverADPanel.GetChild(0).GetChild(1).GetComponent<ADcountDown>().Close();
            UnityCallSDK.U3dCallSDK("51", new string[] { "复活" });
        }
        else
        {
            Debug.Log("51复活-插屏可能未播放，请检查代码逻辑或者后台是否为该序号广告配置广告");
        }

    }
}
