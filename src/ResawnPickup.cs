/*
 * Hides a pickup when the Player-tagged object touches it and plays a coin effect that is
 * destroyed after five seconds. The pickup comes back 45 seconds later, a limited number of times.
 */
using UnityEngine;

public class ResawnPickup : MonoBehaviour
{
    public GameObject coineffect;
    private GameObject coineffectInstance;
    int mRefreshCount;//刷新次数限制为3次
    // Use this for initialization
    void Start()
    {
        mRefreshCount = 1;
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            gameObject.SetActive(false);
            coineffectInstance = Instantiate(coineffect, transform.position, transform.rotation);
            Destroy(coineffectInstance, 5f);

            // The count starts at 1 and Respawn adds one, so the first two pickups respawn and the
            // third leaves it hidden.
            if (mRefreshCount < 3)
            {
                Invoke("Respawn", 45f);
            }
        }

    }

    void Respawn()
    {
        mRefreshCount++;
        gameObject.SetActive(true);
    }
}
