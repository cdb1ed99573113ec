/*
 * Tracks the driven vehicle's health and pickups. Awake takes the maximum health from the vehicle
 * at the saved SelectedVehicleIndex. Collisions subtract fixed damage through TakeDamage, health
 * pickups restore health up to that maximum, and coin triggers pass a per-level amount to
 * GameManager.AddCoin. Start picks that amount from the active scene's build index, and damage
 * stops counting once GameManager reports the game won.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 碰撞检测触发逻辑
/// </summary>
public class Player : MonoBehaviour
{
	/// <summary>
	/// 单例
	/// </summary>
	public static Player instance;

	// 玩家汽车生命值
	[HideInInspector]
	public int index;
	// 汽车的最大耐力(也就是游戏中汽车的生命量)
	[HideInInspector]
	public int maxHealth;
	// 当前的生命值
	public int currentHealth;


	// 初始化当前碰到金币所加的金币的数量
	private int coinToAdd = 300;

	/// <summary>
	/// Health comes from the vehicle list at the index the select scene saved, so PlayerVehicles
	/// must exist and that index must be in range before this runs.
	/// </summary>
	private void Awake()
	{
		// 保存玩家的实例
		instance = this;
		// 获得绑定在当前游戏中汽车的生命值
		index = PlayerVehicles.Instance.vehicles[PlayerPrefs.GetInt("SelectedVehicleIndex")].health;
		// 汽车的最大耐力赋值并且给当前汽车生命值也赋值
		maxHealth = index;
		currentHealth = maxHealth;
	}

	void Start()
	{
		// 汽车的最大耐力赋值并且给当前汽车生命值也赋值
		maxHealth = index;
		currentHealth = maxHealth;

		// 根据当前关卡的数量，设置第一关碰撞到金币的时候增加300， 之后每次每关都增加10个金币
		SetCoinCount();
		Debug.Log(coinToAdd);

	}

	void Update()
	{
	}

	public void TakeDamage(int damage)
	{

		if (GameManager.singleton != null)
		{
			// After a win, hits are ignored and health stops changing.
			if (GameManager.singleton.gameWon)
			{
				return;
			}

		}
		Debug.Log(currentHealth);
		//减少当前的汽车生命值 = 当前的汽车生命值 - （与敌人接触的伤害，或者是碰到其它障碍物的伤害）
		currentHealth -= damage;
		Debug.Log(damage + "  " + currentHealth);
	}

	/// <summary>
	/// 发生碰撞
	/// </summary>
	/// <param name="col"></param>
	private void OnCollisionEnter(Collision col)
	{
		// An Enemy contact costs 6; any other contact costs 4.
		if (col.gameObject.tag == "Enemy")
		{
			TakeDamage(6);
		}
		else
		{
			TakeDamage(4);
		}
	}

	// 为当前汽车治疗的方法，参数为传入的治疗量 
	public void HealHealth(int Heal)
	{
		// 当前汽车的生命 + 治疗的生命
		currentHealth += Heal;
		// Example: 95 health with a maximum of 100 plus a pickup of 10 gives 105, which is cut
		// back to 100.
		if (currentHealth > maxHealth)
		{
			// 如果大于汽车的最大生命量，则让其等于最大生命值
			currentHealth = maxHealth;
		}
	}

	/// <summary>
	/// 触发器（就是让汽车又加血量的触发范围，加金币的触发范围）
	/// </summary>
	/// <param name="other"></param>
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "HealthPickup")
		{
			if (SoundManager.singleton)
			{
				// 播放加血的声音一次
				SoundManager.singleton.PlaySoundFX(SoundManager.singleton.healthSFX);
			}
			// 回复10点生命值
			HealHealth(10);
			GameManager.singleton.HealthCollect();
		}

		// 当触发了金币的时候
		if (other.gameObject.tag == "CoinEffect")
		{
			if (SoundManager.singleton)
			{
				// 播放一次触碰金币的声音一次
				SoundManager.singleton.PlaySoundFX(SoundManager.singleton.coinSFX);
			}
			//每次触发后，都会加上一定的金额
			GameManager.singleton.AddCoin(coinToAdd);
		}
	}

	/// <summary>
	/// 设置每一关所增加的金币数量
	/// </summary>
	private void SetCoinCount()
	{
		// 得到当前是第几关
		int m_Level = SceneManager.GetActiveScene().buildIndex - 3;


		// Level is the build index minus 3, so build index 5 gives level 2 and 310 coins per
		// pickup; any level outside 1 to 9 keeps the initial 300.
		switch (m_Level)
		{
			case 1:
				// 第一关增加300个
				coinToAdd = 300;
				break;

			case 2:
				// 第二关增加310个
				coinToAdd = 310;
				break;
			case 3:
				coinToAdd = 320;
				break;
			case 4:
				coinToAdd = 330;
				break;
			case 5:
				coinToAdd = 340;
				break;
			case 6:
				coinToAdd = 350;
				break;
			case 7:
				coinToAdd = 360;
				break;
			case 8:
				coinToAdd = 370;
				break;
			case 9:
				coinToAdd = 380;
				break;

			default: break;
		}
		Debug.Log(m_Level + "  当前关卡下标" + SceneManager.GetActiveScene().name);
	}
}
