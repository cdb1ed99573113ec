// Stand-in for the car-controller package's per-car camera settings: SetCameraSettings hands the
// car's distance and height to the VehicleCamera that follows this car.
using UnityEngine;

public class RCC_CameraConfig : MonoBehaviour
{
    public float distance = 10f;
    public float height = 5f;

    public void SetCameraSettings()
    {
        foreach (VehicleCamera vehicleCamera in FindObjectsOfType<VehicleCamera>(true))
        {
            if (vehicleCamera.playerCar == transform)
            {
                vehicleCamera.distance = distance;
                vehicleCamera.height = height;
            }
        }
    }
}
