/*
 * Chase camera that follows playerCar from behind. Assigning _playerCar or calling SetPlayerCar
 * snaps the rig onto the new car. Update smooths a side tilt and a speed-based field of view.
 * LateUpdate, which runs after the car has moved, places the rig distance behind the car's damped
 * heading at a damped height and aims it. With highwayCam set, x is pinned to 0 and the rig is not
 * turned toward the car.
 */
using UnityEngine;

public class VehicleCamera : MonoBehaviour
{

    Camera cam;
    public Transform playerCar;

    public Transform _playerCar
    {
        get { return playerCar; }
        set
        {
            playerCar = value;
            GetPlayerCar();
        }
    }

    Rigidbody playerRigid;

    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightOffset = 0.75f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    public float tiltAngle;
    public float minimumFOV = 50f;
    public float maximumFOV = 70f;
    public float maximumTilt = 15f;

    public bool highwayCam;

    public bool reverseCam = true;

    void Awake()
    {
        cam = GetComponentInChildren<Camera>();
    }

    // Use this for initialization
    void Start()
    {
        if (!playerCar)
        {
            return;
        }
        playerRigid = playerCar.GetComponent<Rigidbody>();
    }

    void GetPlayerCar()
    {
        if (!playerCar)
        {
            return;
        }

        playerRigid = playerCar.GetComponent<Rigidbody>();

        transform.position = playerCar.transform.position;

        if (!highwayCam)
        {
            // Starts the rig on the car's heading, pitched 10 degrees down.
            transform.rotation = playerCar.transform.rotation * Quaternion.Euler(10, 0, 0);
        }

        // A car carrying RCC_CameraConfig can apply its own camera settings when it becomes the
        // target.
        if (playerCar.GetComponent<RCC_CameraConfig>())
            playerCar.GetComponent<RCC_CameraConfig>().SetCameraSettings();
    }

    public void SetPlayerCar(GameObject player)
    {

        _playerCar = player.transform;
    }

    void Update()
    {
        if (!playerCar)
        {
            return;
        }
        // The rigidbody is fetched again whenever the car's component changes.
        if (playerRigid != playerCar.GetComponent<Rigidbody>())
        {
            playerRigid = playerCar.GetComponent<Rigidbody>();
        }
        if (!playerRigid)
        {
            return;
        }
        // Tilt follows sideways local speed times 2, clamped to maximumTilt, so 4 m/s sideways
        // aims for 8 degrees.
        tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp(playerCar.InverseTransformDirection(playerRigid.velocity).x * 2, -maximumTilt, maximumTilt), Time.deltaTime * 5f);
        // Speed in km/h divided by 200 picks a point between minimumFOV and maximumFOV: 100 km/h
        // gives 60 with the defaults, and speeds above 200 stay at the maximum because Lerp
        // clamps.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Lerp(minimumFOV, maximumFOV, playerRigid.velocity.magnitude * 3.6f / 200f), Time.deltaTime * 5f);
    }

    void LateUpdate()
    {

        if (!playerCar || !playerRigid)
        {
            return;
        }

        // Forward speed in km/h, negative when the car rolls backwards.
        float speed = playerRigid.transform.InverseTransformDirection(playerRigid.velocity).z * 3.6f;

        // Calculate the current rotation angles
        float wantedRotationAngle = playerCar.eulerAngles.y;
        float wantedHeight = playerCar.position.y + height;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // Below -2 km/h the target heading turns 180 degrees, so the camera ends up ahead of the
        // car while it reverses.
        if (speed < -2f && reverseCam)
        {
            wantedRotationAngle = playerCar.eulerAngles.y + 180f;
        }

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = playerCar.position;
        // Stepping back along the damped heading keeps the camera distance meters away on the x-z
        // plane; height is set separately below.
        transform.position -= currentRotation * Vector3.forward * distance;

        // Set the height of the camera
        if (!highwayCam)
        {
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        }
        else
        {
            // Highway mode pins x to 0 whatever the car's x.
            transform.position = new Vector3(0f, currentHeight, transform.position.z);

        }

        if (!highwayCam)
        {
            transform.LookAt(new Vector3(playerCar.position.x, playerCar.position.y + heightOffset, playerCar.position.z));  //Always look at the target with some height offset
            // Roll is the smoothed tilt clamped again to 10 degrees either way, tighter than
            // maximumTilt.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -10, 10)); //Always look at the target
        }
    }



}
