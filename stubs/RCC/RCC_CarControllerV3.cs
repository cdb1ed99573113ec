// Stand-in for the car-controller package's vehicle controller: only the member that the game
// uses, canControl, kept as plain state. There is no vehicle physics here.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
}
