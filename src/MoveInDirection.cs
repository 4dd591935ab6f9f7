/*
 * Moves the object each physics step by Direction, which is damped by about 98% per second, plus a
 * constant downward Gravity of 50 units per second set in Start.
 */
using UnityEngine;

public class MoveInDirection : MonoBehaviour, IDirectionMover
{
    public Vector3 Direction { get; set; }

    public Vector3 Gravity { get; set; }

    public float Speed { get; set; }

    private void Start()
    {
        Gravity = new Vector3(0, -50, 0);
    }

    private void FixedUpdate()
    {
        Direction -= Direction * 0.98f * Time.deltaTime;
        transform.position += (Direction + Gravity)* Time.deltaTime;
    }
}
