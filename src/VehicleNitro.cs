/*
 * Pushes the vehicle forward along its own axis while its key is used, only when speed is under
 * maxVelocity. Acceleration mode applies force continuously while the key is held; Impulse mode
 * adds a one-off velocity change per press.
 */
using UnityEngine;

public class VehicleNitro : MonoBehaviour {

    public enum Mode
    {
        Acceleration,
        Impulse
    }
    public Mode mode;
    public float value = 10.0f;
    public float maxVelocity = 50.0f;
    public KeyCode key = KeyCode.N;
    private Rigidbody m_rigidbody;


    void OnEnable()
    {
        m_rigidbody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Impulse runs in Update because GetKeyDown is true only for the frame of the press, which
        // FixedUpdate could miss.
        if(mode == Mode.Impulse && Input.GetKeyDown(key))
        {
            if(m_rigidbody.velocity.magnitude < maxVelocity)
            {
                m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.VelocityChange);
            }
        }
    }

    void FixedUpdate () {
		if(mode == Mode.Acceleration && Input.GetKey(key))
        {
            if(m_rigidbody.velocity.magnitude < maxVelocity)
            {
                m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.Acceleration);
            }
        }
	}
}
