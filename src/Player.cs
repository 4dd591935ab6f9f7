using UnityEngine;

/// <summary>
/// The player's ship. When it is put back at the spawner (EndlessManager.ResetPlayer) it is
/// stopped and its flag is set back to its rest pose, so the flag does not trail from where the
/// ship was.
/// </summary>
public class Player : MonoBehaviour
{
    public Transform Flag;

    Rigidbody body;
    Vector3 flagPosition;
    Quaternion flagRotation;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        if (Flag)
        {
            flagPosition = Flag.localPosition;
            flagRotation = Flag.localRotation;
        }
    }

    public void ResetSpeed()
    {
        body.velocity = Vector3.zero;
    }

    public void ResetFlag()
    {
        if (Flag)
        {
            Flag.localPosition = flagPosition;
            Flag.localRotation = flagRotation;
        }
    }
}
