using UnityEngine;

/// <summary>
/// Flies the aircraft forward at Speed, turning by the last command its behaviour-tree tasks
/// gave: left or right at TurnSpeed, and the nose up to ClimbAngle or back level at PitchSpeed.
/// </summary>
public class AirCraftController : MonoBehaviour
{
    public float Speed = 40f;
    public float TurnSpeed = 60f;
    public float ClimbAngle = 30f;
    public float PitchSpeed = 30f;

    float turn;
    float targetPitch;

    public void TurnLeft()
    {
        turn = -1f;
    }

    public void TurnRight()
    {
        turn = 1f;
    }

    public void HeadForward()
    {
        turn = 0f;
        targetPitch = 0f;
    }

    public void HeadUp()
    {
        // Unity pitches the nose up with a negative x angle.
        targetPitch = -ClimbAngle;
    }

    void Update()
    {
        Vector3 angles = transform.eulerAngles;
        float pitch = angles.x > 180f ? angles.x - 360f : angles.x;
        float step = PitchSpeed * Time.deltaTime;
        pitch += Mathf.Clamp(targetPitch - pitch, -step, step);

        transform.eulerAngles = new Vector3(pitch, angles.y + turn * TurnSpeed * Time.deltaTime, 0f);
        transform.position += transform.forward * Speed * Time.deltaTime;
    }
}
