/*
 * A ScriptableObject asset listing the player's vehicles, loaded from Resources under the name
 * PlayerVehicles and cached in instance.
 */
using UnityEngine;

public class PlayerVehicles : ScriptableObject
{


    public static PlayerVehicles instance;

    public static PlayerVehicles Instance
    {
        get
        {
            if (instance == null)
            {
                // The as cast yields null if the asset is missing or of another type, and the next
                // access then tries loading again.
                instance = Resources.Load("PlayerVehicles") as PlayerVehicles;
            }
            return instance;
        }
    }

    [System.Serializable]
    public class Vehicles
    {
        public GameObject vehicle;
        [Space]
        public string name;
        public Sprite Imagename;
        public float price;
        public bool unlocked;
        public int health;
        public bool IsWatch;
        public int MaxWatched;
        public int ADID;
        public Sprite IconImage;
    }

    public Vehicles[] vehicles;
}
