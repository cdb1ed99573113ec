using UnityEngine;

//Script on all objects in the game that can be destroyed access
public class Interactibles : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
