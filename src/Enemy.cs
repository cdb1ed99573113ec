/*
 * Tracks an enemy's health on a slider and destroys the enemy with an explosion and a sound once
 * health reaches zero, for example after two collisions with an object tagged Player. On death it
 * may spawn a treasure box from Resources and nearly freeze game time. It shares flags with the
 * GameManager singleton, whose Update restores the time scale. The first death rolls a 35% chance;
 * if that roll fails, a later death spawns the box without a roll, and while the TriggerAdGold
 * flag is set no box is spawned.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Enemy : MonoBehaviour {
    public int currentHealth;
    private int maxHealth = 20;
    public int coinToAdd = 2000;
    public Slider HealthSlider;
    public Text HealthText;
    public GameObject deathExplosion;

    /// <summary>
    /// Resets health each time the object is enabled, so a re-enabled enemy starts at full health
    /// with its text hidden.
    /// </summary>
    private void OnEnable()
    {
        HealthText.gameObject.SetActive(false);
        currentHealth = maxHealth;
        HealthSlider.value = currentHealth;
    }

    // Use this for initialization
    private void Start() {
        currentHealth = maxHealth;
        HealthSlider.value = currentHealth;
        Debug.Log(maxHealth);
        HealthText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    private void Update() {
        // The slider follows health only once the GameManager singleton exists and has run its
        // Awake.
        if (GameManager.singleton && GameManager.singleton.everythingSet) {
            HealthSlider.value = currentHealth;
        }
    }
    /// <summary>
    /// Health can go below zero; Death runs whenever the result is zero or less.
    /// </summary>
    public void TakeDamage(int damage) {
        currentHealth -= damage;
        Debug.Log(damage + "  " + currentHealth);
        if (currentHealth <= 0) {
            Death();
        }
    }
    
    public void Death() {
        if (SoundManager.singleton) {
            SoundManager.singleton.PlaySoundFX (SoundManager.singleton.explosionSound);
        }

        GameObject d = Instantiate(deathExplosion);
        d.transform.position = transform.position;
        Destroy(d, 1f);
        // Destroy takes effect only at the end of the frame, so TriggerAdGold below can still read
        // this transform for the box position.
        Destroy(gameObject);
        TriggerAdGold();
    }

    private void OnCollisionEnter(Collision col)
    {
        // Each hit costs 10, so an enemy at its full 20 health dies on the second collision.
        if (col.gameObject.tag == "Player") {
            TakeDamage(10);
        }
    }

 
    private void TriggerAdGold()
    {
        if (!GameManager.singleton.TriggerAdGold)   //确保只有一个宝箱实例
        {
            if (!GameManager.singleton.TriggerAdGoldCount)  //第一次生成概率
            {
                //生成随机概率
                System.Guid g = System.Guid.NewGuid();
                byte[] buffer = g.ToByteArray();
                int randomValue = System.BitConverter.ToInt32(buffer, 0);
                System.Random random = new System.Random(randomValue);
                int d = random.Next(100);   //随机生产0-99的数

                // Rolls from 65 to 99 pass, which is 35 of the 100 possible values.
                if (d > 64)
                {
                    // A scale of 0.01 nearly freezes the game; GameManager's Update sets it back
                    // to 1 once 0.08 scaled seconds have built up while IsStop is set.
                    Time.timeScale = 0.01f;
                    GameManager.singleton.IsStop = true;
                    GameManager.singleton.TriggerAdGold = true;
                    Instantiate(Resources.Load("TreasureBox"), new Vector3(transform.position.x,
                                            transform.position.y - 0.5f,
                                            transform.position.z), transform.rotation);
                    Debug.Log("第一次生产出来");
                }
                else
                {
                    // After a failed first roll, the next death that reaches this method spawns a
                    // box without rolling.
                    GameManager.singleton.TriggerAdGoldCount = true;
                    Debug.Log("第一次未生产");
                }    
            }
            else
            {
                Time.timeScale = 0.01f;
                GameManager.singleton.IsStop = true;
                GameManager.singleton.TriggerAdGold = true;
                Instantiate(Resources.Load("TreasureBox"), new Vector3(transform.position.x,
                                            transform.position.y - 0.5f,
                                            transform.position.z), transform.rotation);
                Debug.Log("第二次生产出来");
            }
        }
    }
}
