/*
 * When an object tagged "Player" enters the trigger, the box hides itself and calls
 * GamePlayUIController.GetTreasureBox.
 */
using UnityEngine;

public class TriggerBox : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            this.gameObject.SetActive(false);
            GamePlayUIController.singleton.GetTreasureBox();
        }
    }
}
