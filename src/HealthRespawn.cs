/*
 * Hides this pickup when the Player-tagged object enters its trigger and shows it again 120
 * seconds later.
 */
using UnityEngine;

public class HealthRespawn : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            gameObject.SetActive(false);
            Invoke("Respawn", 120f);
        }

    }

    private void Respawn()
    {
        gameObject.SetActive(true);
    }
}
