/*
 * Bridges the game and a native Android plugin: static methods call methods of the Java class
 * named by SDK_JAVA_CLASS through one cached AndroidJavaClass, either fire-and-forget or returning
 * a comma-separated status string, while public string-taking instance methods turn replies into
 * game actions. Awake keeps a single persistent instance named UnityCallSDK. SDKCallU3D maps reply
 * codes to rewards, time-scale changes and scene loads; its "801" branch queries ad slots 104,
 * 126, 128, 129 and 106 plus the channel, then sets FinishInitialize. Only after that does Update
 * run the two banner timers and the 106 timer, which share static flags and BannerId with
 * ThreadGetState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class UnityCallSDK : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later instance removes its own component, so static callers and
    /// the timers refer to this one.
    /// </summary>
    public static UnityCallSDK Instance = null;
    /// <summary>
    /// Becomes true only in the 801 branch of SDKCallU3D; until then Update runs no timers.
    /// </summary>
    public static bool FinishInitialize=false;
    /// <summary>
    /// Holds the split reply of a status query; the 801 branch reads index 0 as the state, where
    /// "1" or "3" counts as available, index 1 as BannerTime30 and index 3 as BannerTime60.
    /// </summary>
    string[] ReturnArray=new string[]{};
    string ReturnStr;
    /// <summary>
    /// Filled from query "600"; the value "9488" changes how reply code 52 grants gold.
    /// </summary>
    [HideInInspector]
    public string ChannelID=string.Empty;
    JsonData jd;
    [HideInInspector]
    public static bool RefreshBanner;//刷新广告标志
    /// <summary>
    /// Ad slot shown by both banner timers and by ThreadGetState; in the 801 branch the last of
    /// 104, 126, 128, 129 reporting state 1 or 3 wins.
    /// </summary>
    [HideInInspector]
    public static string BannerId;
    /// <summary>
    /// Turned on only when the 60 timer fires in Update; turned off by code 150 or by a
    /// non-positive interval in the 801 branch.
    /// </summary>
    [HideInInspector]
    public static bool IsEnabledBanner30=false;
    /// <summary>
    /// Turned on by code 150 and off again as soon as its timer fires once.
    /// </summary>
    [HideInInspector]
    public static bool IsEnabledBanner60=false;
    /// <summary>
    /// Seconds between banner refreshes; zero keeps the 30 timer from counting even when enabled,
    /// and ThreadGetState replaces it only with a positive timeInterval.
    /// </summary>
    [HideInInspector]
    public float BannerTime30=0;
    [HideInInspector]
    public float BannerTime60=0;
    /// <summary>
    /// Both banner timers add unscaled time, so they keep counting while Time.timeScale is 0,
    /// unlike timer50.
    /// </summary>
    [HideInInspector]
    public float bannerTimer30=0;
    [HideInInspector]
    public float bannerTimer60=0;
    /// <summary>
    /// Set by the 106 query in the 801 branch; Time50 is the interval in whole seconds, 50 when the
    /// reply gives "0".
    /// </summary>
    bool IsEnabled50Time=false;
    int Time50=0;
    float timer50;
    /// <summary>
    /// Scene loaded asynchronously by reply codes 56 and 113.
    /// </summary>
    [HideInInspector]
    public string LoadSceneName;
    /// <summary>
    /// Selects the follow-up run by Event (code 115) or EventNotAD (code 154): "1", "2" or "3";
    /// each handled value is reset to "0" so it runs once.
    /// </summary>
    public string EventID="0";
    public string gongsiName;
    /// <summary>
    /// 广告返回信息
    /// </summary>
    public string return_Id;
    /// <summary>
    /// These and return_Id hold the last JSON fields copied by ThreadGetState; return_Id,
    /// return_State and return_Time drive its switch.
    /// </summary>
    public string return_State;
    public string return_Time;
    public string return_Act;

    /// <summary>
    /// Image callbacks keyed by trimmed id; registering an id again replaces the earlier callback,
    /// and entries are never removed after use.
    /// </summary>
    Dictionary<string, ShowImage> myEvent = new Dictionary<string, ShowImage>();
    ImageMessage imageJson;
    private void Awake()
    {
        // A later copy destroys only this component, not its GameObject, and skips the setup
        // below.
        if (Instance != null)
        {
            Destroy(this);
            return;
        }
        Instance = this;
        // Kept across scene loads, which SDKCallU3D itself triggers, so the timers and state
        // survive them.
        DontDestroyOnLoad(this.gameObject);
        this.gameObject.name = "UnityCallSDK";
        RefreshBanner = false;
    }
    // Use this for initialization
    void Start()
    {
        Debug.Log("banner30秒刷新时间为："+BannerTime30);
        Debug.Log("banner60秒刷新时间为："+BannerTime60);
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing X passes a reply string straight to SDKCallU3D without the native side.
        if (Input.GetKeyDown(KeyCode.X))
        {
            SDKCallU3D("802|0");
        }
        if(FinishInitialize==true)
        {
            // The 106 timer uses scaled time and stops while the game is paused; the 106 branch of
            // ThreadGetState pauses it and only reply code 106 restores timeScale, so no second
            // request fires in between.
            if(IsEnabled50Time&&Time.timeScale!=0)
            {
                timer50+=Time.deltaTime;
                if(timer50>=Time50)
                {
                    // Asks through getAndRe and restarts the timer only when the reply echoes
                    // "106"; any other reply leaves timer50 past Time50, so the request repeats
                    // next frame until ThreadGetState or a matching reply resets it.
                    if(U3dCallSDKReturnid("106",new string[]{"106"})=="106")
                    {
                        timer50=0;
                    }
                }
            }
            if(IsEnabledBanner30&&BannerTime30>0)
            {
                bannerTimer30+=Time.unscaledDeltaTime;
                if(bannerTimer30>=BannerTime30)
                {
                    // Same retry rule: with BannerTime30 = 30, a refresh is requested after 30
                    // unscaled seconds and then every frame until the reply equals BannerId.
                    if(U3dCallSDKReturnid(BannerId, new string[]{BannerId})==BannerId)
                    {
                        bannerTimer30=0;
                    }
                }
            }
            // Fires once: shows the banner without asking for status, then hands over to the 30
            // timer. bannerTimer30 is not reset here, but code 150 zeroed it when this phase
            // began.
            if(IsEnabledBanner60&&BannerTime60>0)
            {
                bannerTimer60+=Time.unscaledDeltaTime;
                if(bannerTimer60>=BannerTime60)
                {
                    U3dCallSDK(BannerId,new string[]{BannerId});
                    bannerTimer60=0;
                    IsEnabledBanner30=true;
                    IsEnabledBanner60=false;
                }
            }
        }
    }
    /// <param name="funcName">函数名</param>
    public static void U3dCallSDKForAD(string funcName)
    {
        // Shows the ad only if the status reply's first field is "1" or "3"; a failed query
        // returns an empty string, which splits to one empty field, so nothing is shown.
        string[] AdReturnStr=U3dCallSDKReturnString(funcName, new string[]{funcName}).Split(',');
        if(AdReturnStr[0]=="1"||AdReturnStr[0]=="3")
        {
            U3dCallSDK(funcName,new string[]{funcName});
        }
    }
    
    /// <summary>
    /// Unity调用iOS函数
    /// </summary>
    /// <param name="funcName">函数名</param>
    /// <param name="obj">参数，最多两个</param>
    public static void U3dCallSDK(string funcName, params object[] obj)
    {
        // Sends funcName and at most two stringified arguments to the Java method U3dCallIOS; a
        // missing argument goes out as "strNull", and with three or more arguments both go out as
        // "strNull". Exceptions are logged, not rethrown.
        Debug.Log("请求广告funcName>>>>:" + funcName);
        try
        {
            string str = string.Empty;
            // str is built only for the log line below; a null element throws here and ends in the
            // catch.
            if (obj != null && obj.Length > 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    str = str + obj[i].ToString() + ",";
                }
            }
            Debug.Log(funcName + ":" + str);
            // The AndroidJavaClass is created on first use and cached in a static field shared by
            // every call method here.
            if(U3dPlugin==null)
            {
                U3dPlugin=new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            if(U3dPlugin==null)
            {
                Debug.Log("not find java classcom.xstargame.sdk.U3dPlugin");
                return;
            }
            string para1="strNull";
            string para2="strNull";
            if(obj !=null && obj.Length == 1)
            {
                para1=obj[0].ToString();
            }else if(obj!=null && obj.Length == 2)
            {
                para1=obj[0].ToString();
                para2=obj[1].ToString();
            }
            U3dPlugin.CallStatic("U3dCallIOS",new object[]{funcName,para1,para2});
        }
        catch (Exception ex)
        {
            Debug.Log("not find func"+ex);
        }
    }

    /// <summary>
	/// 事件上传方法 ios使用
	/// </summary>
	/// <param name="id">自定义事件</param>
	/// <param name="parameter">参数名</param>
    /// <param name="obj">输出参数最多带3个</param>
    public static void U3dCallFireBase(string id, string parameter, params object[] obj)
    {
        // Like U3dCallSDK but calls the Java method getGameProgress with five arguments: id,
        // parameter and up to three extras; missing ones are "strNull", and with four or more
        // extras all three are "strNull".
        try
        {
            string str = string.Empty;
            if (obj != null && obj.Length > 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    str = str + obj[i].ToString() + ",";
                }
            }
            Debug.Log(id + ":" + str);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            if (U3dPlugin == null)
            {
                Debug.Log("not find java classcom.xstargame.sdk.U3dPlugin");
                return;
            }
            string para1 = "strNull";
            string para2 = "strNull";
            string para3 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                para1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                para1 = obj[0].ToString();
                para2 = obj[1].ToString();
            }
            else if (obj != null && obj.Length == 3)
            {
                para1 = obj[0].ToString();
                para2 = obj[1].ToString();
                para3 = obj[2].ToString();
            }
            U3dPlugin.CallStatic("getGameProgress", new object[] { id, parameter, para1, para2, para3});
        }
        catch (Exception ex)
        {
            Debug.Log("not find func" + ex);
        }
    }

    /// <summary>
    /// 获取图片id
    /// </summary>
    /// <param name="showImageFunc"></param>
    /// <param name="id"></param>
    public void SendGetImageID(string id, ShowImage showImageFunc)
    {
        // An id holds only one callback; a new registration for the same id replaces the old one.
        if (myEvent.ContainsKey(id))
        {
            myEvent[id] = showImageFunc;
        }
        else
        {
            myEvent.Add(id, showImageFunc);
        }
        // Called with no extra arguments, so both parameters go out as "strNull"; the callback
        // runs when GetImageBytes later receives JSON with the same id.
        U3dCallSDK(id);
    }

   public void GetImageBytes(string getMessage)
    {
        // Parses the JSON with JsonUtility into ImageMessage, decodes the Base64 image and hands
        // the bytes plus trimmed title, message and adRPB to the callback stored for the trimmed
        // id.
        Debug.Log("收到的消息为：" + getMessage);
        imageJson = JsonUtility.FromJson<ImageMessage>(getMessage);
        string id = imageJson.id.Trim();
        Debug.Log("这是新包，收到的长度：" + imageJson.image.Length);
        
        // Convert.FromBase64String throws FormatException on malformed input, before any callback
        // is looked up.
        byte[] bytes=System.Convert.FromBase64String(imageJson.image);
        // An unknown id or a null callback only logs an error; a found callback stays registered
        // after it runs.
        if (myEvent.ContainsKey(id) && myEvent[id] != null)
        {
            myEvent[id].Invoke(bytes, imageJson.title.Trim(), imageJson.message.Trim(), imageJson.adRPB.Trim());
        }
        else
        {
            Debug.LogError("接收广告图片出错");
        }



    }

    /// <summary>
    /// Field names must equal the JSON keys, and the class must be Serializable for JsonUtility to
    /// fill it.
    /// </summary>
    [Serializable]
    public class ImageMessage
    {
        public string id;
        public string title;
        public string message;
        public string image;
        public string adRPB;
    }

    Action _closeUI;
    /// <summary>
    /// Unity调用无参委托回调
    /// </summary>
    /// <param name="closeUI">委托</param>
    /// <param name="funcName">函数名</param>
    public void U3dCallSDKAction(Action closeUI, string funcName)
    {
        // Keeps only the latest callback; each call overwrites the previous one.
        _closeUI = closeUI;

        // A string[] binds directly as the params object[] array, so obj holds one element and
        // funcName also goes out as the first parameter.
        U3dCallSDK(funcName, new string[] { funcName });
    }

    /// <summary>
    /// 仅上传id SDK根据id进行数据定位上传,亦可传两个参数
    /// </summary>
    /// <param name="funcName">id</param>
    public static void OnlyMsgCallSDK(string id, params object[] obj)
    {
        // Same argument rules as U3dCallSDK, sent to the Java method U3dCallAdListener.
        Debug.Log(id + "         Unity发送的id");
        try
        {
            string str = string.Empty;
            if (obj != null && obj.Length > 0)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    str = str + obj[i].ToString() + ",";
                }
            }
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            if (U3dPlugin == null)
            {
                Debug.Log("not find java classcom.xstargame.sdk.U3dPlugin");
                return;
            }
            string para1 = "strNull";
            string para2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                para1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                para1 = obj[0].ToString();
                para2 = obj[1].ToString();
            }
            U3dPlugin.CallStatic("U3dCallAdListener", new object[] { id, para1, para2 });
        }
        catch (Exception ex)
        {
            Debug.Log("not find func" + ex);
        }
    }

    //创建一个委托 参数类型和个数由这个方法中的function决定
    public delegate void ShowImage(byte[] _imageBytes, string _title = "", string _message = "", string adRPB = "");

    /// <summary>
    /// Java class loaded by every call method.
    /// </summary>
    private const string SDK_JAVA_CLASS = "com.xstargame.sdk.U3dPlugin";
    private static AndroidJavaClass U3dPlugin = null;
    /// <summary>
    /// Unity调用iOS函数 返回带参数
    /// </summary>
    /// <param name="funcName">函数名</param>
    /// <param name="obj">函数参数放入对象数组</param>
    /// <returns>字符串</returns>
    public static string U3dCallSDKReturnString(string funcName, params object[] obj)
    {
        // Calls U3dCallIOSBackString and returns its string, which callers split on commas; any
        // exception yields string.Empty, which callers treat as unavailable.
        Debug.Log("请求状态funcName>>>>" + funcName);
        try
        {
            Debug.Log(funcName);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            string para1 = "strNull";
            string para2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                para1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                para1 = obj[0].ToString();
                para2 = obj[1].ToString();
            }
            return U3dPlugin.CallStatic<string>("U3dCallIOSBackString", new object[] { funcName, para1, para2 });
        }
        catch (Exception ex)
        {
            Debug.Log("not find func" + ex);
            return string.Empty;
        }

    }
     public void ThreadGetState(string message)
     {   

             // Parses the JSON with LitJson and reads id, state, timeInterval and act. For ids
             // 104, 126, 128 and 129 an available state shows BannerId, which may differ from the
             // reported id, restarts the 30 timer and adopts a positive interval.
             Debug.Log("收到sdk新方法消息");
             jd = JsonMapper.ToObject(message);
             //id
             Debug.Log("return_Id:"+jd["id"]);
             return_Id=jd["id"].ToString();
             //state
             Debug.Log("return_State"+jd["state"]);
             return_State=jd["state"].ToString();
             return_Time=jd["timeInterval"].ToString();
             return_Act=jd["act"].ToString();
             switch(return_Id)
             {
                 case "104":
                    if(return_State=="1"||return_State=="3")
                    {
                       U3dCallSDK(BannerId, new string[]{BannerId});
                       bannerTimer30=0;
                       // Example: timeInterval "45" sets BannerTime30 to 45; "0" keeps the
                       // previous interval.
                       if(float.Parse(return_Time)>0)
                       {
                           BannerTime30=float.Parse(return_Time);
                       }
                    }
                    break;
                // Pauses the game before showing ad 106; reply code 106 in SDKCallU3D sets
                // timeScale back to 1. timer50 restarts in either case.
                case "106":
                    if(return_State=="1"||return_State=="3")
                    {
                        Time.timeScale = 0;
                        U3dCallSDK("106",new string[]{"106"});
                        timer50=0;
                    }
                    else
                    {
                        timer50=0;
                    }
                     break;
                 case "126":
                     if(return_State=="1"||return_State=="3")
                    {
                       U3dCallSDK(BannerId, new string[]{BannerId});
                       bannerTimer30=0;
                       if(float.Parse(return_Time)>0)
                       {
                           BannerTime30=float.Parse(return_Time);
                       }
                    }
                    break;
                 case "128":
                     if(return_State=="1"||return_State=="3")
                    {
                       U3dCallSDK(BannerId, new string[]{BannerId});
                       bannerTimer30=0;
                       if(float.Parse(return_Time)>0)
                       {
                           BannerTime30=float.Parse(return_Time);
                       }
                    }
                    break;
                 case "129":
                     if(return_State=="1"||return_State=="3")
                    {
                       U3dCallSDK(BannerId, new string[]{BannerId});
                       bannerTimer30=0;
                       if(float.Parse(return_Time)>0)
                       {
                           BannerTime30=float.Parse(return_Time);
                       }
                    }
                    break;
                 default:
                     break;
             }
    }
    //新广告对外接口
         /// <summary>
         /// Unity调用iOS函数 返回带参数
         /// </summary>
         /// <param name="funcName">函数名</param>
         /// <param name="obj">函数参数放入对象数组</param>
         /// <returns>字符串</returns>
         public static string U3dCallSDKReturnid(string funcName, params object[] obj)
         {
             // Same argument packing as U3dCallSDKReturnString but calls getAndRe; Update treats a
             // reply equal to the sent id as success and resets its timer.
             Debug.Log("向sdk发送新方法消息："+funcName);
             try
             {
                 Debug.Log(funcName);
                 if (U3dPlugin == null)
                 {
                     U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
                 }
                 string para1 = "strNull";
                 string para2 = "strNull";
                 if (obj != null && obj.Length == 1)
                 {
                     para1 = obj[0].ToString();
                 }
                 else if (obj != null && obj.Length == 2)
                 {
                     para1 = obj[0].ToString();
                     para2 = obj[1].ToString();
                 }
                 return U3dPlugin.CallStatic<string>("getAndRe", new object[] { funcName, para1, para2 });
             }
             catch (Exception ex)
             {
                 Debug.Log("not find func" + ex);
                 return string.Empty;
             }

         }
        /// <summary>
        /// SDK返回方法
        /// 敲定更改时间：2018年07月28日
        /// </summary>
        public void GetCompanyName(string _companyName)
        {
            // Stores the name as received, with no checks.
            gongsiName = _companyName;
        }
        /// <summary>
        /// Built lazily on the first reply, mapping each accepted code string to a case index;
        /// static, so shared by all instances.
        /// </summary>
        static Dictionary<string, int> caseByMessage;
        public void SDKCallU3D(string s)
        {
            Debug.Log("收到返回信息  "+s);
            if (s != null)
            {
                int i;
                if (caseByMessage == null)
                {
                    caseByMessage = new Dictionary<string, int>(22);
                    caseByMessage.Add("51", 0);
                    caseByMessage.Add("52", 1);
                    caseByMessage.Add("53", 2);
                    caseByMessage.Add("54", 3);
                    caseByMessage.Add("55", 4);
                    caseByMessage.Add("56", 5);
                    caseByMessage.Add("57", 6);
                    caseByMessage.Add("105", 7);
                    caseByMessage.Add("106", 8);
                    caseByMessage.Add("113", 9);
                    caseByMessage.Add("115", 10);
                    caseByMessage.Add("118", 11);
                    caseByMessage.Add("119", 12);
                    caseByMessage.Add("120", 13);
                    caseByMessage.Add("121", 14);
                    caseByMessage.Add("123", 15);
                    caseByMessage.Add("150", 16);
                    caseByMessage.Add("154", 17);
                    caseByMessage.Add("200", 18);
                    caseByMessage.Add("201", 19);
                    caseByMessage.Add("801", 20);
                    caseByMessage.Add("802", 21);
                }
                // Lookup is exact, with no trimming or splitting; unknown codes and null do
                // nothing.
                if (caseByMessage.TryGetValue(s, out i))
                {
                    switch (i)
                    {
                        // 51: resumes time and revives the player through GameManager.
                        case 0:
                            Debug.Log("复活");
                            Time.timeScale = 1f;
                            GameManager.singleton.MyGameResur();
                            break;
                        // 52: channel "9488" resumes time and opens the gold panel directly; other
                        // channels go through the x3 panel click.
                        case 1:
                            Debug.Log("获取金币包");
                            if (ChannelID == "9488")
                            {
                                Time.timeScale = 1f;
                                Debug.Log("获取3倍金币包");
                                AddGoldUIPanel.singleton.GetGoldPanel(true);
                            }
                            else
                            {
                                AddGoldUIPanel.singleton.OnTriggerX3PanelClick();
                            }
                            break;
                        // 53: always the channel-9488 behaviour of 52.
                        case 2:
                            Time.timeScale = 1f;
                            Debug.Log("获取3倍金币包");
                            AddGoldUIPanel.singleton.GetGoldPanel(true);
                            break;
                        // 54 and 55 both add one watch-car count and resume time.
                        case 3:
                            Debug.Log("获取 1 汽车次数");
                            PlayerSelectMenu.Instance.AddWatchCarCount();
                            Time.timeScale = 1f;
                            break;
                        case 4:
                            Debug.Log("获取 2 汽车次数");
                            PlayerSelectMenu.Instance.AddWatchCarCount();
                            Time.timeScale = 1f;
                            break;
                        // 56: marks car index 2 as owned and selected in PlayerPrefs, then loads
                        // LoadSceneName asynchronously.
                        case 5:
                            //临时增加
                            PlayerPrefs.SetString("OwnedCarIndex2", "1");
                            PlayerPrefs.SetInt("SelectedVehicleIndex",2);
                            SceneManager.LoadSceneAsync(LoadSceneName);
                            Debug.Log("已在UnityCallSDK中调用56 直接获得米拉利，不可重复 方法");
                            break;
                        // 57: PlayerPrefs.GetInt returns 0 for a missing key, so the first grant
                        // leaves Coins at 15000.
                        case 6:
                            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 15000);
                            Debug.LogError("已在UnityCallSDK中调用57 车库界面-获得金币-激励视频 方法");
                            break;
                        case 7:
                            Debug.Log("调用USC脚本名中的105号广告");
                            break;
                        // 106: ends the pause set by ThreadGetState for ad 106.
                        case 8:
                            Time.timeScale = 1f;
                            break;
                        case 9:
                            Debug.Log("收到消息113");
                            SceneManager.LoadSceneAsync(LoadSceneName);
                            break;
                        // 115: for EventID "2" and "3" the time scale is left unchanged before
                        // Event runs.
                        case 10:
                            if (EventID != "2" && EventID != "3")
                                Time.timeScale = 1f;
                            Event();
                            break;
                        // Codes 105 and 118 to 123 only write log lines.
                        case 11:
                            Debug.Log("已在UnityCallSDK中调用118 获得米拉利界面-插屏 方法");
                            break;
                        case 12:
                            Debug.Log("已在UnityCallSDK中调用119 车库界面-插屏 方法");
                            break;
                        case 13:
                            Debug.Log("已在UnityCallSDK中调用120 幸运金币宝箱界面-插屏 方法");
                            break;
                        case 14:
                            Debug.Log("已在UnityCallSDK中调用121 复活界面-插屏 方法");
                            break;
                        case 15:
                            Debug.Log("已在UnityCallSDK中调用123 结算界面出现时-插屏方法");
                            break;

                        // 150: starts the 60 timer phase and clears the 30 timer; Update later
                        // switches back.
                        case 16: //第三组广告特殊调用
                            IsEnabledBanner60 = true;
                            IsEnabledBanner30 = false;
                            bannerTimer30 = 0;
                            break;
                        // 154: runs EventNotAD, then resumes time.
                        case 17:
                            EventNotAD();
                            Time.timeScale = 1f;
                            break;
                        case 18:
                            Debug.Log("游戏内悬浮ICON已经执行");
                            break;
                        case 19:
                            Debug.Log("游戏外悬浮ICON已经执行");
                            break;
                        
                        // The default label's position has no effect: C# matches case labels
                        // regardless of order, so 801 and 802 below are still reached.
                        default:
                            break;
                        // 801: full start-up. Slots are queried in order 104, 126, 128, 129, and
                        // every available one overwrites BannerId and the intervals, so the last
                        // wins. Example: 104 replies "1,30,0,60" and 129 replies "3,20,0,90":
                        // BannerId ends as "129", BannerTime30 as 20, BannerTime60 as 90.
                        case 20:
                            
                           
                            ReturnStr = U3dCallSDKReturnString("104", new string[] { "104" });
                             ReturnArray=ReturnStr.Split(new char[]{','});
                            if(ReturnArray[0]=="1"||ReturnArray[0]=="3")
                            {                                                          
                                    BannerId="104";
                                    // Each available reply needs numeric fields at indices 1 and
                                    // 3; a shorter or non-numeric reply throws out of this method
                                    // and skips the rest of start-up.
                                    if (float.Parse(ReturnArray[1])>0)
                                    {
                                        BannerTime30 = float.Parse(ReturnArray[1]);
                                    }
                                    else
                                    {
                                        // A non-positive interval keeps the old BannerTime30 and
                                        // turns the 30 timer off.
                                        IsEnabledBanner30=false;
                                    }
                                    BannerTime60=float.Parse(ReturnArray[3]);
                                  Debug.Log("bannerTime30   "+BannerTime30+"  IsEnabledBanner30 "+IsEnabledBanner30+" bannerTime60  "+BannerTime60);
                            }
                            // Clearing only empties the old array; the next Split assigns a new
                            // one.
                            Array.Clear(ReturnArray, 0, ReturnArray.Length);
                            
                            //126
                            
                            ReturnStr = U3dCallSDKReturnString("126", new string[] { "126" });
                             ReturnArray=ReturnStr.Split(new char[]{','});
                            if(ReturnArray[0]=="1"||ReturnArray[0]=="3")
                            {                                                          
                                    BannerId="126";
                                    if (float.Parse(ReturnArray[1])>0)
                                    {
                                        BannerTime30 = float.Parse(ReturnArray[1]);
                                    }
                                    else
                                    {
                                        IsEnabledBanner30=false;
                                    }
                                    BannerTime60=float.Parse(ReturnArray[3]);
                            }
                            Array.Clear(ReturnArray, 0, ReturnArray.Length);
                         
                            //128
                           
                            ReturnStr = U3dCallSDKReturnString("128", new string[] { "128" });
                             ReturnArray=ReturnStr.Split(new char[]{','});
                            if(ReturnArray[0]=="1"||ReturnArray[0]=="3")
                            {                                                          
                                    BannerId="128";
                                    if (float.Parse(ReturnArray[1])>0)
                                    {
                                        BannerTime30 = float.Parse(ReturnArray[1]);
                                    }
                                    else
                                    {
                                        IsEnabledBanner30=false;
                                    }
                                    BannerTime60=float.Parse(ReturnArray[3]);
                            }
                            Array.Clear(ReturnArray, 0, ReturnArray.Length);
                            
                            //129
                            
                            ReturnStr = U3dCallSDKReturnString("129", new string[] { "129" });
                             ReturnArray=ReturnStr.Split(new char[]{','});
                            if(ReturnArray[0]=="1"||ReturnArray[0]=="3")
                            {                                                          
                                    BannerId="129";
                                    if (float.Parse(ReturnArray[1])>0)
                                    {
                                        BannerTime30 = float.Parse(ReturnArray[1]);
                                    }
                                    else
                                    {
                                        IsEnabledBanner30=false;
                                    }
                                    BannerTime60=float.Parse(ReturnArray[3]);

                            }
                            Array.Clear(ReturnArray,0,ReturnArray.Length);
                            ReturnStr=U3dCallSDKReturnString("106",new string[]{"106"});
                            ReturnArray=ReturnStr.Split(new char[]{','});
                            if(ReturnArray[0]=="1"||ReturnArray[0]=="3")
                            {
                                IsEnabled50Time=true;
                                // Example: reply "1,40" sets Time50 to 40 seconds and "1,0" to 50;
                                // a non-numeric field throws.
                                Time50 = ReturnArray[1] == "0" ? 50 : int.Parse(ReturnArray[1]);
                            }
                            else
                            {
                                IsEnabled50Time=false;
                            }
                            // Query 600 returns the channel id used by code 52.
                            ChannelID = U3dCallSDKReturnString("600", new string[] { "600" });
                            // Set before the fire-and-forget calls 101 and 500, so Update's timers
                            // start from the next frame.
                            FinishInitialize = true;
                            U3dCallSDK("101", new string[] { "101" });
                            U3dCallSDK("500", new string[] { "500" });

                            // Fades to the menu when a FadeScreenManager exists, else loads it
                            // directly.
                            if (FadeScreenManager.singleton != null)
                                FadeScreenManager.singleton.FadeIntoScene(GameSettings.MENU_SCENE);
                            else
                                SceneManager.LoadScene(GameSettings.MENU_SCENE);
                            break;
                        // 802: short start-up with the channel query, 101, 500 and the menu; no ad
                        // slots are queried and FinishInitialize is left unchanged, so the timers
                        // stay off unless 801 ran.
                        case 21:
                               ChannelID = U3dCallSDKReturnString("600", new string[] { "600" });                             
                               U3dCallSDK("101", new string[] { "101" });
                               U3dCallSDK("500", new string[] { "500" });
                            if (FadeScreenManager.singleton != null)
                                FadeScreenManager.singleton.FadeIntoScene(GameSettings.MENU_SCENE);
                            else
                                SceneManager.LoadScene(GameSettings.MENU_SCENE);
                            break;
                        
                    }
                }
            }
        }

    //get gameProgress
    /// <summary>
    ///获取游戏中的进度
    /// </summary>
    /// <param name="IDType">5：游戏正常玩结束 6：游戏失败onStart 7：游戏开启showRestart(090304路程（米of距离）)</param>
    /// <param name="string_content">事件类型名称</param>
    /// 以下为调试时使用
    public void getGameProgress(IDType IDType, string content, string even)
    {
        // Sends the enum name and two strings to the Java method getGameProgress, the same name
        // U3dCallFireBase calls with five arguments.
        try
        {
            Debug.LogFormat("我发送了一个**{0}**类型的事件，参数为**{1}**{2}**", IDType.ToString(), content, even);
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            if (U3dPlugin == null)
            {
                Debug.Log("Not find java classcom.xstargame.sdk.U3dPlugin");
                return;
            }
            U3dPlugin.CallStatic("getGameProgress", IDType.ToString(), content, even);
        }
        catch (Exception ex)
        {
            Debug.Log("Not find func " + ex);
        }
    }
    void Event()
    {
        // Runs once per EventID after reply 115: "1" starts the ADcountDown found by fixed child
        // indexes under GmaeOverADPanel, "2" initializes AddGoldUIPanel and "3" calls its
        // GetGoldPanel(false).
        switch (EventID)
        {
            case "1":
                GamePlayUIController.singleton.GmaeOverADPanel.GetChild(0).GetChild(1).GetComponent<ADcountDown>().Init();
                EventID = "0";
                break;
            case "2":
                AddGoldUIPanel.singleton.Init();
                EventID = "0";
                break;
            case "3":
                AddGoldUIPanel.singleton.GetGoldPanel(false);
                EventID = "0";
                break;
            default:
                break;
        }
    }
    void EventNotAD()
    {
        // Counterpart for reply 154: "1" ends the game, "2" hides the gold panel, "3" calls
        // GetGoldPanel(false); each singleton is tested with Unity's destroyed-object check before
        // use.
        switch (EventID)
        {
            case "1":
                if (GamePlayUIController.singleton)
                    GamePlayUIController.singleton.MyGameOver();
                EventID = "0";
                break;
            case "2":
                if (AddGoldUIPanel.singleton)
                    AddGoldUIPanel.singleton.gameObject.SetActive(false);
                EventID = "0";
                break;
            case "3":
                if (AddGoldUIPanel.singleton)
                    AddGoldUIPanel.singleton.GetGoldPanel(false);
                EventID = "0";
                break;
            default:
                break;
        }
    }
}
