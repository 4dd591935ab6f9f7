/*
 * Keeps this object at the target's x and z, with y at zero, every frame; the target is set in the
 * inspector or by the player that EventManager registers while this is enabled.
 */
using UnityEngine;

public class WaterFallowSmooth : MonoBehaviour {

	public Transform Target;

	public float SmoothTime;

	Vector3 velocity=Vector3.zero;

	void OnEnable()
	{
		EventManager.OnRegisterPlayer +=new EventManager.GenericDelegate<Transform>(EventManager_OnRegisterPlayer);
	}

	void OnDisable()
	{
		// A new delegate for the same method and instance still removes the one added in OnEnable.
		EventManager.OnRegisterPlayer -=new EventManager.GenericDelegate<Transform>(EventManager_OnRegisterPlayer);
	}

	void EventManager_OnRegisterPlayer (Transform item)
	{
		Target=item;
		Vector3 pos=item.position;
		pos.y=0;
		transform.position=pos;

	}

	void Start () {
		if(Target!=null)
		{
			transform.position=Target.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Target!=null)
		{
			Vector3 pos=Target.position;
			pos.y=0;
			transform.position=pos;
		}
	}
}
