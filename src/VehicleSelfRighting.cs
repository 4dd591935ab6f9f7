/*
 * Turns an overturned, stalled vehicle upright. A coroutine checks each second whether any wheel
 * is grounded. If none is and speed is near zero, it waits another second, rechecks both, and then
 * resets the pose. The check restarts itself each round until Health reports death, and OnDeath
 * stops all coroutines.
 */
using UnityEngine;
using System.Collections;

public class VehicleSelfRighting : MonoBehaviour {

	private Rigidbody vehicleRigidbody;
	private EVP.VehicleController vehicleController;

	/// <summary>
	/// Seconds between checks and between the first sighting and its confirmation.
	/// </summary>
	private const float UPDATE_FREQUENCY = 1.0f;
	
	protected Health health;

	private void Start()
	{
		vehicleRigidbody = GetComponent<Rigidbody>();
		vehicleController = GetComponent<EVP.VehicleController>();

		health = GetComponent<Health>();
		if (health != null)
		{
			health.OnDeath += StopAllCoroutines;
		}

		StartCoroutine(SelfRightingCheck());
	}

	private IEnumerator SelfRightingCheck()
	{
		if (health != null && !health.IsAlive())
			yield break;

		yield return new WaitForSeconds(UPDATE_FREQUENCY);

		bool grounded = false;
		for (int i = 0; i < vehicleController.wheelData.Length; ++i)
		{
			if (vehicleController.wheelData[i].grounded)
				grounded = true;
		}

		// Check if we're flipped over
		if (!grounded)
		{
			// Check that we aren't moving
			if (vehicleRigidbody.velocity.sqrMagnitude < 0.1f)
			{
				yield return new WaitForSeconds(UPDATE_FREQUENCY);
				
				for (int i = 0; i < vehicleController.wheelData.Length; ++i)
				{
					if (vehicleController.wheelData[i].grounded)
						grounded = true;
				}

				// Check that we still aren't moving
				if (!grounded)
				{
					if (vehicleRigidbody.velocity.sqrMagnitude < 0.1f)
					{
						// Reset rotation
						StartCoroutine(SetVehicleUpright());
					}
				}
			}
		}

		// Starts a fresh copy of the check instead of looping inside this one.
		StartCoroutine(SelfRightingCheck());
	}

	private IEnumerator SetVehicleUpright()
	{
		if (health != null && !health.IsAlive())
			yield break;

		// Lifts the vehicle 0.5 units and keeps only the yaw, turned by 180 degrees, zeroing pitch
		// and roll.
		transform.position = transform.position + Vector3.up * 0.5f;
		transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y + 180.0f, 0.0f);

		vehicleRigidbody.velocity = Vector3.zero;
		// The body stays kinematic for a single frame, then physics control is restored.
		vehicleRigidbody.isKinematic = true;
		yield return null;
		vehicleRigidbody.isKinematic = false;
	}

}
