/*
 * Tilts the object about its local X axis while W or S is held, at speed degrees per second, and
 * tracks the tilt in curRotation to keep it roughly between -5 and 45.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveGun : MonoBehaviour
{
  public float speed;
  public float curRotation;

  public MoveGun()
  {
    this.speed = 15f;
  }

  public void Update()
  {
    // The bound is checked before each step, so the final frame can pass it by up to one step.
    if (Input.GetKey(KeyCode.W) && curRotation > -5f)
    {
      this.transform.Rotate(new Vector3(this.speed * Time.deltaTime, 0.0f, 0.0f));
      curRotation -= this.speed * Time.deltaTime;
    }
    if (Input.GetKey(KeyCode.S) && curRotation < 45f)
    {
      this.transform.Rotate(new Vector3(-this.speed * Time.deltaTime, 0.0f, 0.0f));
      curRotation += this.speed * Time.deltaTime;
    }
  }

  public void Main()
  {
  }
}
