/*
 * Runs the vehicle showroom. It spawns one hidden copy of every vehicle at the spawn point, shows
 * the copy at vehicleIndex, and picks the select, buy or ad-watch panel from what PlayerPrefs
 * records for that car. The arrows cycle the index, BuyVehicle spends the "Coins" value and marks
 * the car owned, and ad views raise a per-car watch count until it reaches the car's MaxWatched.
 * Each frame, Update drives the watch-bar animation, recomputes whether another car is affordable
 * and redraws the coin text. SelectCar stores the choice that the game scene reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using UnityEngine.SceneManagement;



/// <summary>
/// 负责玩家的汽车选择场景的UI
/// </summary>
public class PlayerSelectMenu : MonoBehaviour
{
	public RectTransform getCoinsMenu;// 获得金币菜单

	public RectTransform selectVehicleMenu;// 选择汽车菜单

	[Header("UI Buttons", order = 0)]
	public GameObject selectPanl;// 选择购买面板

	public GameObject buyThisVehicle;// 购买此车面板

	public GameObject PurchaseFailed;// 购买失败

	//-------------------------------各种查看当前的汽车数量
	//-------------------------------各种查看当前的汽车数量
	//-------------------------------各种查看当前的汽车数量
	//-------------------------------各种查看当前的汽车数量

	public GameObject WatchPanl;// 观看panl
	public Text WatchedText;// 观看次数文字

	public Slider WatchSlider;// 观看滑动条

	public GameObject showroomCamera;
	public Transform spawnTransform;// 出生位置
	/// <summary>
	/// Indexes both PlayerVehicles.Instance.vehicles and spawnedPlayerVehicles, which share one
	/// order because Start spawns the copies in list order.
	/// </summary>
	internal int vehicleIndex;// 玩家选择的汽车的Index（相当于VehicleInformation在List集合中的Index）

	#region 各种UI组件
	public Text priceText;// 价格文字

	public Text coinText;// 金币数量文本

	public Text vehiclename;// 汽车名称文字

	public Image ImageName;

	public Slider topspeed;

	public Slider handling;
	#endregion

	#region 观看代码块
	/// <summary>
	/// ADD marks a running watch-bar animation, and ADDIndex remembers which car it belongs to;
	/// timer, ADD_Watch and ADD_MaxWatch hold its progress.
	/// </summary>
	private bool ADD;
	private int ADDIndex;

	private float timer;
	private float ADD_Watch;
	private float ADD_MaxWatch;

	//-----------------------------
	private GameObject CanBuyCarImage;
	//------------------------------
	#endregion

	// 记录玩家能购买的汽车（暂时没用）
	private List<int> hadCarList;



	// 生成的所有的汽车
	private List<GameObject> spawnedPlayerVehicles = new List<GameObject>();

	// 单例属性
	static PlayerSelectMenu _Instance;
	public static PlayerSelectMenu Instance
	{
		get
		{
			// Found lazily on first access and then cached; FindObjectOfType returns null when no
			// instance is in the scene.
			if (_Instance == null)
			{
				_Instance = FindObjectOfType<PlayerSelectMenu>();
			}
			return _Instance;
		}
	}

	// 捷径获得玩家的金币（属性）
	public int playerCoins
	{
		get
		{
			// Returns 0 when the key has never been written, which is the PlayerPrefs default.
			return PlayerPrefs.GetInt("Coins");
		}
	}

	// 玩家金币
	public int Coin { get; set; }

	void OnEnable()
	{
	}

    void Start()
	{
		// 设置面板
		selectVehicleMenu.gameObject.SetActive(true);
		getCoinsMenu.gameObject.SetActive(false);
		PurchaseFailed.SetActive(false);
		WatchPanl.SetActive(false);

		// 当选择的汽车没有index时还是默认选择第一辆车(第0辆)
		if (!PlayerPrefs.HasKey("SelectedVehicleIndex") || (PlayerPrefs.GetInt("SelectedVehicleIndex").ToString() == string.Empty || PlayerPrefs.GetInt("SelectedVehicleIndex").ToString()==null)) {
			PlayerPrefs.SetInt("SelectedVehicleIndex",0);
		}
		
		// 玩家当前选择汽车的索引（vehicles）（0）
		vehicleIndex = PlayerPrefs.GetInt("SelectedVehicleIndex");

		// 把所有的汽车场景都得到实例化，方便后边展示
		for (int i = 0; i < PlayerVehicles.Instance.vehicles.Length; i++)
		{
			// 实例化汽车
			GameObject go = Instantiate(PlayerVehicles.Instance.vehicles[i].vehicle, spawnTransform.position, spawnTransform.rotation);
			// 禁用控制器（拥有禁用控制器的脚本调用才有）
			go.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
			go.SetActive(true);
			// Every spawned copy ends hidden; SpawnCar below is what shows the current one.
			go.SetActive(false);
			
			spawnedPlayerVehicles.Add(go);
		}

		SpawnCar();

		// 设置金币数量文本
		coinText.text = PlayerPrefs.GetInt("Coins").ToString();
		Coin = SavedCoins;
		
		// GameObject.Find returns only active objects, so the hint image must be active in the
		// scene when this runs. It is hidden right after, and Update toggles it from then on.
		CanBuyCarImage = GameObject.Find("CanBuyCarImage");
		CanBuyCarImage.SetActive(false);

		//---------------------
		for (int i = 0; i < spawnedPlayerVehicles.Count; i++)
		{
			//将能够买的汽车的下标记录在ownedCar.index
			if (!PlayerPrefs.HasKey("OwnedCarIndex" + i.ToString()))
			{
				if (i >= spawnedPlayerVehicles.Count)
				{
					// 如果能买的汽车小于i的汽车数量，则让能买的汽车的下标为0
					PlayerPrefs.SetInt("CanBuyCarIndex", 0);
					Debug.LogError("didididiid");

				}
			}
		}
		//---------------------
	}

	void Update()
	{
		if (ADD)
		{
			// For one second the bar grows with real time. Starting at ADD_Watch 2 with
			// ADD_MaxWatch 3, it fills from about 0.67 to about 1.
			if (timer < 1)
			{
				timer += Time.deltaTime;
				ADD_Watch += Time.deltaTime;
				WatchSlider.value = ADD_Watch / ADD_MaxWatch;
			}
			if (timer >= 1)
			{

				// If the animation reached the maximum and the player still views the same car,
				// the select panel replaces the watch panel; otherwise only the bar moved.
				if (ADD_Watch >= ADD_MaxWatch)
				{
					if (ADDIndex == vehicleIndex)
					{
						selectPanl.SetActive(true);
						buyThisVehicle.SetActive(false);
						WatchPanl.SetActive(false);
					}
				}
				ADD = false;
				timer = 0;
			}
		}

		// This runs every frame, so coins or ownership that changed elsewhere show up at once.
		HaveCarCanBuy();
		Debug.Log(PlayerPrefs.GetInt("CanBuyCarIndex"));


		// The hint shows only when some other affordable car exists. A value of -1 means there is
		// none, and the car on display does not count.
		if (PlayerPrefs.GetInt("CanBuyCarIndex") != vehicleIndex && PlayerPrefs.GetInt("CanBuyCarIndex") > -1)
		{
			CanBuyCarImage.SetActive(true);
		}
		else
		{
			CanBuyCarImage.SetActive(false);
		}

		// 每次select时都更新一次当前的金币数量
		coinText.text = PlayerPrefs.GetInt("Coins").ToString();
	}

	/// <summary>
	/// 选择当前的车辆
	/// </summary>
	public void SelectCar()
	{
		// Browsing or buying leaves the saved choice unchanged; this is what commits it, and
		// Player reads it in Awake.
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
		// 将当前玩家选择的汽车的Index存储到设备的缓存中
		PlayerPrefs.SetInt("SelectedVehicleIndex", vehicleIndex);

	}

	/// <summary>
	/// 切换当前显示出来的车辆
	/// </summary>
	public void SpawnCar()
	{
		for (int i = 0; i < spawnedPlayerVehicles.Count; i++)
		{
			spawnedPlayerVehicles[i].SetActive(false);
		}

		// All copies are hidden first so that only the current index is visible.
		spawnedPlayerVehicles[vehicleIndex].SetActive(true);
		WatchPanl.SetActive(false);
		buyThisVehicle.SetActive(false);
		selectPanl.SetActive(true);
		vehiclename.text = PlayerVehicles.Instance.vehicles[vehicleIndex].name;
		ImageName.sprite = PlayerVehicles.Instance.vehicles[vehicleIndex].Imagename;

		// An owned key (written by BuyVehicle) or the unlocked flag makes the car selectable at
		// once. This is checked before IsWatch, so an owned ad car never shows the watch panel.
		if (PlayerPrefs.HasKey("OwnedCarIndex" + vehicleIndex.ToString()) || PlayerVehicles.Instance.vehicles[vehicleIndex].unlocked)
		{
			// 当前选择的车已经选择了，可选择
			selectPanl.SetActive(true);
			buyThisVehicle.SetActive(false);
		}
		else if (PlayerVehicles.Instance.vehicles[vehicleIndex].IsWatch)
		{
			if (!PlayerPrefs.HasKey(GameSettings.Watch_Car_Count + vehicleIndex.ToString()))
			{
				// A missing count is stored as 0, so later reads and AddWatchCarCount start from
				// zero.
				PlayerPrefs.SetInt(GameSettings.Watch_Car_Count + vehicleIndex.ToString(), 0);
			}
			int NowWatch = PlayerPrefs.GetInt(GameSettings.Watch_Car_Count + vehicleIndex.ToString());
			int MaxWatch = PlayerVehicles.Instance.vehicles[vehicleIndex].MaxWatched;
			Debug.Log(NowWatch + "  " + MaxWatch);
			// Example: MaxWatched 3 with 1 stored view shows "1 / 3" and a bar at 0.33; at 3 views
			// the car becomes selectable.
			if (MaxWatch <= NowWatch)
			{
				selectPanl.SetActive(true);
				buyThisVehicle.SetActive(false);
				WatchPanl.SetActive(false);
			}
			else
			{
				selectPanl.SetActive(false);
				buyThisVehicle.SetActive(false);
				WatchPanl.SetActive(true);
				
				WatchedText.text = NowWatch + " / " + MaxWatch;
				WatchSlider.value = (float)NowWatch / (float)MaxWatch;
			}

		}
		else
		{
			// 当前买的车还没有购买，需要购买
			buyThisVehicle.SetActive(true);
			selectPanl.SetActive(false);
			// A car that is not owned, not unlocked and not ad-unlocked shows its price on the buy
			// panel.
			priceText.text = PlayerVehicles.Instance.vehicles[vehicleIndex].price.ToString();
		}

		#region 设置雷达上汽车的的最高速度和性能
		// 设置雷达上汽车的的最高速度和性能
		switch (vehicleIndex) {
			// The first seven cars have fixed stat-bar values; any other index leaves the sliders
			// where the previous car set them.
			case 0:
				topspeed.value = 30;
				handling.value = 20;
				break;
			case 1:
				topspeed.value = 38;
				handling.value = 24;
				break;
			case 2:
				topspeed.value = 45;
				handling.value = 30;
				break;
			case 3:
				topspeed.value = 50;
				handling.value = 37;
				break;
			case 4:
				topspeed.value = 57;
				handling.value = 43;
				break;
			case 5:
				topspeed.value = 65;
				handling.value = 50;
				break;
			case 6:
				topspeed.value = 75;
				handling.value = 56;
				break;
			default:
				break;

		}

		#endregion




		#region SDK
		//点击 浏览的汽车的次数
		// 浏览商店上对应的车辆的次数
		Debug.Log("当前查看的汽车为------------"+ vehiclename.text);
		if (UnityCallSDK.Instance)
		{
			// A view is reported on every display, including each arrow press and the first spawn.
			UnityCallSDK.Instance.getGameProgress(IDType.select_car_number, vehiclename.text, "1");
		}
		Debug.LogFormat("浏览  {0}  汽车，次数+1", vehiclename.text);

		//select_car_people 商店浏览的车辆人数
		//如果不存在数值将为0，存在的话将为拼接的字符串 例 ”1“ 或 ” /1/2 “
		if (PlayerPrefs.HasKey(GameSettings.SELECT_CAR_PEOPLE))
		{
			// 得到所有的 已经浏览的汽车人数
			string viewedCars = PlayerPrefs.GetString(GameSettings.SELECT_CAR_PEOPLE);
			// 判断当前汽车有没有修改索引，如果没有则修改
			if (!Tool.HaveIndex(viewedCars, vehicleIndex))
			{
				// 浏览商店的人数+1
				if (UnityCallSDK.Instance)
				{
					// The distinct-viewer report fires once per car, because the index is appended
					// to the stored string right after it. Nothing in this method creates that
					// key, so without it no report is sent.
					UnityCallSDK.Instance.getGameProgress(IDType.select_car_people, vehiclename.text, "1");
				}

				// 记录玩家的浏览商店人数
				PlayerPrefs.SetString(GameSettings.SELECT_CAR_PEOPLE, Tool.JointStr(viewedCars, vehicleIndex));
				Debug.LogFormat("玩家浏览 {0} 汽车，人数+1", vehiclename.text);
				Debug.Log("玩家一共看了 " + PlayerPrefs.GetString(GameSettings.SELECT_CAR_PEOPLE));
			}
		}
		#endregion

	}
	/// <summary>
	/// 判断是否有有车可以购买
	/// </summary>
	private void HaveCarCanBuy()
	{
		// The value is reset to -1 first, so a car bought, or no longer affordable, since the last
		// frame is not offered.
		PlayerPrefs.SetInt("CanBuyCarIndex", -1);
		for (int i = 0; i < spawnedPlayerVehicles.Count; i++)
		{
			//将能够买的汽车的下标记录在ownedCar.index
			if (!PlayerPrefs.HasKey("OwnedCarIndex" + i.ToString()))
			{
				// Each car not yet owned that costs no more than the coins and isn't ad-unlocked
				// overwrites the index, so the last such car wins; -1 when there is none.
				Debug.Log(PlayerPrefs.HasKey("OwnedCarIndexOwnedCarIndex:" + i.ToString()));
				// Ad-unlocked cars are skipped, since SpawnCar offers them through the watch panel
				// rather than a price.
				if (PlayerVehicles.Instance.vehicles[i].price <= PlayerPrefs.GetInt("Coins") &&
					!PlayerVehicles.Instance.vehicles[i].IsWatch)
				{
					PlayerPrefs.SetInt("CanBuyCarIndex", i);
				}
			}


		}

	}


	/// <summary>
	/// 向右的切换车辆箭头
	/// </summary>
	public void positiveCarIndex()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// Wraps around: with seven cars, index 6 goes to 0.
		if (vehicleIndex < spawnedPlayerVehicles.Count - 1)
		{
			vehicleIndex++;
		}
		else
			vehicleIndex = 0;
		SpawnCar();
	}

	/// <summary>
	/// 向左的切换车辆箭头
	/// </summary>
	public void negativeCarIndex()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// Wraps around: index 0 goes to the last car, which is 6 when there are seven.
		if (vehicleIndex > 0)
		{
			vehicleIndex--;
		}
		else
			vehicleIndex = spawnedPlayerVehicles.Count - 1;
		SpawnCar();
	}

	/// <summary>
	/// 购买当前选中的汽车
	/// </summary>
	public void BuyVehicle()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// Example: 20000 coins and a price of 15000 leave 5000 and mark the car owned. With fewer
		// coins than the price, only the failure panel opens and nothing is saved.
		if (playerCoins >= PlayerVehicles.Instance.vehicles[vehicleIndex].price)
		{
			// Only the key's presence matters, since SpawnCar and HaveCarCanBuy test it with
			// HasKey.
			PlayerPrefs.SetInt("OwnedCarIndex" + vehicleIndex.ToString(), 1);

			PlayerPrefs.SetInt("Coins", playerCoins - (int)PlayerVehicles.Instance.vehicles[vehicleIndex].price);

			if (UnityCallSDK.Instance)
			{
				UnityCallSDK.Instance.getGameProgress(IDType.buy_car_people, vehiclename.text, "1");
			}
			Debug.LogFormat("玩家购买 {0} 汽车，人数+1", vehiclename.text);

			coinText.text = playerCoins.ToString();

			selectPanl.SetActive(true);
			buyThisVehicle.SetActive(false);
		}
		else
		{
			PurchaseFailed.SetActive(true);
			Debug.Log("------------NO-------------------");
		}
	}

	//----------------------------各种查看汽车
	public void WatchCarClick()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}
		// The SDK answer is split on commas, and only its first field is checked; the ad call runs
		// only when that field is "1" or "3".
		string ADId = PlayerVehicles.Instance.vehicles[vehicleIndex].ADID.ToString();
		string[] parameter = UnityCallSDK.U3dCallSDKReturnString(ADId, ADId).Split(',');
		if (parameter[0] == "1" || parameter[0] == "3")
		{
			UnityCallSDK.U3dCallSDK(ADId, "获取汽车次数");
		}
	}
	public void AddWatchCarCount()
	{
		int NowWatch = PlayerPrefs.GetInt(GameSettings.Watch_Car_Count + vehicleIndex.ToString());
		int MaxWatch = PlayerVehicles.Instance.vehicles[vehicleIndex].MaxWatched;
		// Once the count reaches MaxWatched, further calls change nothing. The animation starts
		// from the old count so Update can slide the bar up to the new one.
		if (NowWatch < MaxWatch)
		{
			PlayerPrefs.SetInt(GameSettings.Watch_Car_Count + vehicleIndex.ToString(), NowWatch + 1);
			WatchedText.text = "" + (NowWatch + 1) + "/" + MaxWatch;
			ADD_Watch = NowWatch;
			ADD_MaxWatch = MaxWatch;
			ADDIndex = vehicleIndex;
			ADD = true;
		}
	}
	  
	// 管理玩家之前所有的金币
	public int SavedCoins
	{
		get
		{
			return PlayerPrefs.GetInt(GlobalValue.Coins, 0);
		}
		set
		{
			PlayerPrefs.SetInt(GlobalValue.Coins, value);
		}
	}

	/// <summary>
	/// Function for the back button
	/// </summary>
	public void BackButton()
	{
		//  Check if we have a sound manager, if true play a sound
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		// 加载主菜单场景
		SceneManager.LoadScene("MenuScene");
	}

	/// <summary>
	/// 获得金币按钮（UI界面）
	/// </summary>
	public void GetCoinsButton()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		selectVehicleMenu.gameObject.SetActive(false);
		// Only the select and coin menus are switched, so the panels inside the select menu keep
		// their state for when ShopBackButton returns.
		getCoinsMenu.gameObject.SetActive(true);
	}
	/// <summary>
	/// 商店，获得金币上一个按钮（UI界面）
	/// </summary>
	public void ShopBackButton()
	{
		if (SoundManager.singleton != null)
		{
			SoundManager.singleton.PlaySoundFX(SoundManager.singleton.buttonClickSound);
		}

		selectVehicleMenu.gameObject.SetActive(true);
		getCoinsMenu.gameObject.SetActive(false);
	}
	/// <summary>
	/// 金币不足点击的OK按钮
	/// </summary>
	public void OnGoldNotEnoughBtnClick()
	{
		// Closing hides only the notice; the buy panel stays, so the player can try again.
		PurchaseFailed.SetActive(false);
	}
}
