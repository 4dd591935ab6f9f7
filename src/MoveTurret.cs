/*
 * Spins the object about its local Y axis while D (positive) or A (negative) is held, at speed
 * degrees per second, default 30. Holding both keys cancels out.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveTurret : MonoBehaviour
{
    public float speed;

    public MoveTurret()
    {
        this.speed = 30f;
    }

    public void Update()
    {
        if (Input.GetKey(KeyCode.D))
            this.transform.Rotate(new Vector3(0.0f, this.speed * Time.deltaTime, 0.0f));
        if (!Input.GetKey(KeyCode.A))
            return;
        this.transform.Rotate(new Vector3(0.0f, -this.speed * Time.deltaTime, 0.0f));
    }

    public void Main()
    {
    }
}
