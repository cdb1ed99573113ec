/*
 * Runs a gold-reward panel with three views: a first prompt (TriggerAdGold), an exit confirmation
 * (ExitAdGold) and a triple-gold offer (TriggerAdGoldx3). The button handlers query UnityCallSDK
 * with a code, split the comma-separated reply, and if its first field is "1" or "3" they set an
 * EventID and make a second SDK call. Any other reply hides the panel and sets Time.timeScale back
 * to 1. GetGoldPanel grants 5000 or 15000 coins through GameManager, shows GamePlayUIController's
 * result panel with a matching sprite, and hides this panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AddGoldUIPanel : MonoBehaviour
{
    /// <summary>
    /// The first instance to reach Awake becomes the singleton, and any later instance destroys its
    /// own GameObject.
    /// </summary>
    public static AddGoldUIPanel singleton { get; private set; }

    public GameObject TriggerAdGold, ExitAdGold, TriggerAdGoldx3;

    /// <summary>
    /// Start overwrites this inspector value with 0.5.
    /// </summary>
    [SerializeField]
    [Range(0, 5)]
    private float NoButtonFade;

    [SerializeField]
    private GameObject Button;
    /// <summary>
    /// tmpTime and allowShowButton are not set in this class; tmpTime is compared with
    /// Time.realtimeSinceStartup, so it must be on that clock.
    /// </summary>
    public float tmpTime;
    public bool allowShowButton = false;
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

    void Start()
    {
        NoButtonFade = 0.5f;
        // Start runs after Awake, so singleton is already set here; this throws if the child path
        // "TriggerAdGold/NoButton" does not exist.
        Button = singleton.gameObject.transform.Find("TriggerAdGold/NoButton").gameObject;
        Init();
    }

    public void Init()
    {
        TriggerAdGold.SetActive(true);
        Button.SetActive(false);
        ExitAdGold.SetActive(false);
        TriggerAdGoldx3.SetActive(false);
    }

    void LateUpdate()
    {
        ShowNoButton();
    }

    public void ShowNoButton()
    {
        // Real time is used because Time.timeScale does not affect it. For example, with tmpTime
        // 10.0 and a delay of 0.5, the button appears on the first LateUpdate after 10.5; clearing
        // the flag makes this happen once per arming.
        if (allowShowButton && (Time.realtimeSinceStartup - tmpTime > NoButtonFade))
        {
            allowShowButton = !allowShowButton;
            Button.SetActive(true);
            Debug.LogError(Time.realtimeSinceStartup - tmpTime);
        }
    }

    public void OnTriggerAdGoldYesClick()
    {
        // Split always returns at least one element, so mag[0] exists whenever the SDK returns a
        // string.
        string str = UnityCallSDK.U3dCallSDKReturnString("52", ("52").Split(','));
        string[] mag = str.Split(','); 
        Debug.LogError("mag0 为 " + mag[0] +"  ;;");
        for (int i = 0; i < mag.Length; i++)
        {
            Debug.LogError("mag长度为" + mag.Length + "mag i 为" + mag[i] + ";;");
        }
        // The coins are not granted on this branch; the other branch closes the panel and grants
        // nothing.
        if (mag[0] == "1" || mag[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("52", ("获取金币").Split(','));
        }
        else
        {
            gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }

    public void OnTriggerAdGoldNoClick()
    {
        TriggerAdGold.SetActive(false);
        ExitAdGold.SetActive(true);
    }

    public void OnExitAdGoldYesClick()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
        TriggerAdGold.SetActive(true);
        ExitAdGold.SetActive(false);
    }

    /// <summary>
    /// This runs the same SDK check as OnTriggerAdGoldYesClick, without the logging.
    /// </summary>
    public void OnExitAdGoldNoClick()
    {
        string str = UnityCallSDK.U3dCallSDKReturnString("52", ("52").Split(','));
        string[] mag = str.Split(',');         
        if (mag[0] == "1" || mag[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "2";
            UnityCallSDK.U3dCallSDK("52", ("获取金币").Split(','));
        }
        else
        {
            gameObject.SetActive(false);
            Time.timeScale = 1;
        }
    }

    public void OnTriggerX3PanelClick()
    {
        TriggerAdGold.SetActive(false);
        ExitAdGold.SetActive(false);
        TriggerAdGoldx3.SetActive(true);
    }

    /// <summary>
    /// The x3 view is hidden before the SDK call. If the reply is not "1" or "3", the single 5000
    /// reward is granted instead.
    /// </summary>
    public void OnTriggerX3Watch()
    {
        TriggerAdGoldx3.SetActive(false);
        string str = UnityCallSDK.U3dCallSDKReturnString("53", ("53").Split(','));
        string[] mag = str.Split(',');
        if (mag[0] == "1" || mag[0] == "3")
        {
            UnityCallSDK.Instance.EventID = "3";
            UnityCallSDK.U3dCallSDK("53", ("获取3倍金币").Split(','));
        }
        else
        {
            Time.timeScale = 1;
            GetGoldPanel(false);
        }
    }

    /// <summary>
    /// Index 0 is the 5000-coin image and index 1 the 15000-coin image, so the array needs at least
    /// two entries.
    /// </summary>
    public Sprite[] sprite = new Sprite[2];

    public void GetGoldPanel(bool triple)
    {
        Debug.Log(triple);
        if (triple)
        {
            Add15k();
        }
        else
        {
            Add5k();
        }
    }
    /// <summary>
    /// Hiding this GameObject at the end closes the offer once the coins are added.
    /// </summary>
    private void Add5k() {
        GamePlayUIController.singleton.GetGoldPanel.gameObject.SetActive(true);
        GamePlayUIController.singleton.GetGoldPanelImage.sprite = sprite[0];
        GameManager.singleton.AddCoin(5000);
        gameObject.SetActive(false);
        Debug.Log("获得5k");
    }
    private void Add15k() {
        GamePlayUIController.singleton.GetGoldPanel.gameObject.SetActive(true);
        GamePlayUIController.singleton.GetGoldPanelImage.sprite = sprite[1];
        GameManager.singleton.AddCoin(15000);
        gameObject.SetActive(false);
        Debug.Log("获得15k");
    }

    private void closeGetGoldPanel() {
        Time.timeScale = 1;
    }
}
