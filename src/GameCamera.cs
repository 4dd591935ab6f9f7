using UnityEngine;

/// <summary>
/// The player's camera rig. Each frame the rig turns by CurrentMovementRotation, its yaw kept
/// within the yaw limits, and its camera sits height up and ZoomDistance forward of where it
/// started. A drag on the HUD's TouchPanel turns it sideways by HoriontalSpeed. CameraZoom sets
/// these values, the field of view and the look speeds per zoom level. targetting is the
/// Targetting of the player registered with EventManager.RegisterPlayer.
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
    public CameraTouchPanel TouchPanel;

    public float FieldOfView { get; set; }
    public Vector3 CurrentMovementRotation { get; set; }

    Transform cameraTransform;
    Vector3 cameraStart;
    float lookYaw;

    void Awake()
    {
        FieldOfView = minimumFOV;
        cameraTransform = GetComponentInChildren<Camera>().transform;
        cameraStart = cameraTransform.localPosition;
    }

    void OnEnable()
    {
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
    }

    void OnDisable()
    {
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
    }

    void EventManager_OnRegisterPlayer(Transform item)
    {
        targetting = item.GetComponent<Targetting>();
    }

    void LateUpdate()
    {
        Vector3 rotation = CurrentMovementRotation;
        if (TouchPanel)
        {
            // The panel turns only sideways: its turn since the last frame, at the look speed.
            float yaw = TouchPanel.GetRotation().eulerAngles.y;
            rotation.y += Mathf.DeltaAngle(lookYaw, yaw) * HoriontalSpeed;
            lookYaw = yaw;
        }
        rotation.y = Mathf.Clamp(rotation.y, MinYawAngle, MaxYawAngle);
        CurrentMovementRotation = rotation;

        transform.localRotation = Quaternion.Euler(rotation);
        cameraTransform.localPosition = new Vector3(cameraStart.x, height, cameraStart.z + ZoomDistance);
    }
}
