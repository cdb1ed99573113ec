using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

/// <summary>
/// 负责选择玩家游戏场景的UI
/// </summary>
public class MenuSceneController : MonoBehaviour
{
	public RectTransform mainMenuPanel;// 主菜单界面

	public RectTransform shopMenu;// 商店菜单

	public Button startButton;// 开始按钮

	public Button leaderboardButton;// 排行榜按钮

	public Button rateButton;// 评价按钮

	public Button moreGamesButton;// 更多游戏按钮

	public Button settingsButton;// 设置按钮

	public RectTransform settingsPanel;// 设置面板

	public Toggle musicToggle;// 音乐开关

	public RectTransform AboutPanl;// 关于Panl

	public Text coinText;// 金币数量文本

	public Text gongsiText;// 左上角的公司文本


	#region 金币相关
	// 单例
	public static MenuSceneController singleton { get; private set; }

	// 金币
	public int Coin { get; set; }

	// 启动游戏时就赠送的金币
	public int StartCoins;
	#endregion

	void Awake()
	{
		// Keeps the first instance; any later copy (for example when this scene is reloaded)
		// destroys its own GameObject at once.
		if (singleton == null)
		{
			singleton = this;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
		
		// Runs in Awake so the value is set before Start seeds the "Coins" key with it on first
		// launch.
		StartCoins = 20000;

	}

	void OnEnable()
	{
	}

	void Start()
    {
		// 存储玩家的金币
		if (!PlayerPrefs.HasKey("Coins"))
		{
			// Only seeds coins when the key is absent, so saved coins survive later launches.
			PlayerPrefs.SetInt("Coins", StartCoins);
			Debug.Log("存在Coins" + PlayerPrefs.GetInt("Coins"));
		}

		// Reads the literal "Coins" key, while SavedCoins uses GlobalValue.Coins; both paths have
		// to refer to the same key to show one balance.
		coinText.text = PlayerPrefs.GetInt("Coins").ToString();

		// Every panel switch sets all four panels, so exactly one is visible after each click.
		mainMenuPanel.gameObject.SetActive(true);
		settingsPanel.gameObject.SetActive(false);
		shopMenu.gameObject.SetActive(false);
		AboutPanl.gameObject.SetActive(false);

		#region 音乐
		// Check if we have a sound manager, if true play the background music
		if (SoundManager.singleton != null)
			SoundManager.singleton.PlayBackgroundMusic();
		else
			Debug.LogWarning("We have tried to play a sound but the sound manager is null");
		#endregion


		#region SDK
		//展示广告
		if (!UnityCallSDK.RefreshBanner)
		{
			// The banner request only runs when an id is set, but the 60-second flag is cleared
			// and RefreshBanner is set either way, so this block runs once per session.
			if (UnityCallSDK.BannerId != null)
			{
				UnityCallSDK.U3dCallSDK(UnityCallSDK.BannerId, UnityCallSDK.BannerId);
				UnityCallSDK.Instance.bannerTimer30 = 0;
				UnityCallSDK.Instance.bannerTimer60 = 0;

				UnityCallSDK.IsEnabledBanner30 = true;
			}
			UnityCallSDK.IsEnabledBanner60 = false;

			UnityCallSDK.RefreshBanner = true;
		}
		#endregion
	}
	// 点击按钮方法(有ui界面)
	public void UiButton_start()
	{
		// Check if we have a sound manager, if true play a sound
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
		else
		{
			Debug.LogWarning("We have tried to play a sound but the sound manager is null");
		}
		// 点击按钮加载游戏选择场景
		SceneManager.LoadScene("PlayerSelect");
	}
	// 点击返回按钮（UI界面）
	public void UIButton_BackToMainMenu()
	{
		// Play the button click sound if the sound manager is not null/empty
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// Set the panels...
		mainMenuPanel.gameObject.SetActive(true);
		settingsPanel.gameObject.SetActive(false);
		shopMenu.gameObject.SetActive(false);
		AboutPanl.gameObject.SetActive(false);
	}
	// 点击设置按钮（UI界面）
	public void UIButton_settings()
	{
		// Play the button click sound if the sound manager is not null/empty
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// Set the panels...
		mainMenuPanel.gameObject.SetActive(false);
		settingsPanel.gameObject.SetActive(true);
		AboutPanl.gameObject.SetActive(false);
		shopMenu.gameObject.SetActive(false);
	}
	// 点击关于按钮（UI界面）
	public void UIButton_About()
	{
		// Play the button click sound if the sound manager is not null/empty
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// Set the panels...
		mainMenuPanel.gameObject.SetActive(false);
		settingsPanel.gameObject.SetActive(false);
		AboutPanl.gameObject.SetActive(true);

		shopMenu.gameObject.SetActive(false);


	}
	// 音乐
	public void UIToggle_SetMusicState()
	{
		if (SoundManager.singleton != null)
		{
			// Passes the toggle state straight to the sound manager; nothing here saves it.
			SoundManager.singleton.UpdateMusicState(musicToggle.isOn);
		}
	}
	// 点击评价按钮（UI界面）
	public void UIButton_Rate()
	{
		// Show a debug message if the sound manager is null
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
		else
		{
			Debug.LogWarning("We have tried to play a sound but the sound manager is null.");
		}
	}
	// 点击更多游戏（UI界面）
	public void UIButton_MoreGames()
	{
		// Play the button click sound if the sound manager is not null/empty
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
	}
	// 点击排行榜（UI界面）
	public void UIButton_Leaderboard()
	{
		// Show a debug message if the sound manager is null
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
		else
		{
			Debug.LogWarning("We have tried to play a sound but the sound manager is null.");
		}
	}
	// 注销（UI界面）
	public void UIButton_Logout()
	{
	}
	// 退出游戏
	public void UIButton_Quit()
	{
		Application.Quit();
	}

	// 保存和管理玩家的金币
	public int SavedCoins
	{
		get
		{
			// A missing key is filled with 20000 on first read, so the getter writes to
			// PlayerPrefs as a side effect.
			if (!PlayerPrefs.HasKey(GlobalValue.Coins))
			{
				PlayerPrefs.SetInt(GlobalValue.Coins, 20000);
			}
			return PlayerPrefs.GetInt(GlobalValue.Coins);
		}
		set
		{
			PlayerPrefs.SetInt(GlobalValue.Coins, value);
		}
	}

	#region SDK
	public void OpenFacebook()
	{
		// No null check on the sound manager here, unlike the other buttons.
		SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
	}
	public void OpenTwitter()
	{
		SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
	}
	// 获得金币按钮
	public void GetCoinsButton()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		mainMenuPanel.gameObject.SetActive(false);
		settingsPanel.gameObject.SetActive(false);
		AboutPanl.gameObject.SetActive(false);



		shopMenu.gameObject.SetActive(true);
	}
	// 获得金币上一个按钮
	public void ShopBackButton()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		mainMenuPanel.gameObject.SetActive(true);
		settingsPanel.gameObject.SetActive(false);
		AboutPanl.gameObject.SetActive(false);
		shopMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// 点击Abouttxt面板上的关闭按钮
	/// </summary>
	public void CloseAboutPanlBtnClick()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
		mainMenuPanel.gameObject.SetActive(true);
		AboutPanl.gameObject.SetActive(false);
		settingsPanel.gameObject.SetActive(false);
		shopMenu.gameObject.SetActive(false);
	}
	#endregion
}
