using UnityEngine;

/// <summary>
/// Rotates by speed degrees every frame, so the spin rate follows the frame rate.
/// </summary>
public class ObjectRotator : MonoBehaviour {
	public Transform target;
	public Vector3 speed;
	
	private Transform myTransform;
	
	// Use this for initialization
	void Awake ()
	{
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The target is only checked for null here; with no target the object stays still.
		if (target != null)
		{
			myTransform.Rotate(speed);
		}
	}
}
