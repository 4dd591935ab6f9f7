using UnityEngine;

/// <summary>
/// The player's camera rig. Each frame the rig turns by CurrentMovementRotation, its yaw kept
/// within the yaw limits, and its camera sits height up and ZoomDistance forward of where it
/// started. CameraZoom sets these values, the field of view and the look speeds per zoom level.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public float minimumFOV = 60f;
    public float HoriontalSpeed = 1f;
    public float VerticalSpeed = 1f;
    public float MinYawAngle = -180f;
    public float MaxYawAngle = 180f;
    public float ZoomDistance;
    public float height = 5f;
    public Targetting targetting;

    public float FieldOfView { get; set; }
    public Vector3 CurrentMovementRotation { get; set; }

    Transform cameraTransform;
    Vector3 cameraStart;

    void Awake()
    {
        FieldOfView = minimumFOV;
        cameraTransform = GetComponentInChildren<Camera>().transform;
        cameraStart = cameraTransform.localPosition;
    }

    void LateUpdate()
    {
        Vector3 rotation = CurrentMovementRotation;
        rotation.y = Mathf.Clamp(rotation.y, MinYawAngle, MaxYawAngle);
        CurrentMovementRotation = rotation;

        transform.localRotation = Quaternion.Euler(rotation);
        cameraTransform.localPosition = new Vector3(cameraStart.x, height, cameraStart.z + ZoomDistance);
    }
}
