/*
 * Relays EventManager special-power clicks and uses to UnityEvents wired in the Inspector. It
 * subscribes in OnEnable and unsubscribes in OnDisable, so a disabled object gets no callbacks.
 * Only a positive amount passes: OnUse or OnClick then receives the power type, and an amount of
 * zero or below is dropped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PowerUpsEvent : MonoBehaviour 
{	

	void OnEnable () 
	{
		EventManager.OnSpecialClick += OnSpecialClicked;
		EventManager.OnSpecialUsed += OnSpecialUsed;
	
	}


    void OnDisable()
    {
		EventManager.OnSpecialClick -= OnSpecialClicked;
		EventManager.OnSpecialUsed -= OnSpecialUsed;
    }

	private void OnSpecialUsed (SpecialType item, int amount)
	{
		if (amount>0)
		{
			if(OnUse != null)
				OnUse.Invoke(item);
		}
	}

	private void OnSpecialClicked (SpecialType powerup, int amount)
	{
		if (amount>0)
		{
			if(OnClick != null)
				OnClick.Invoke(powerup);
		}
	}

    [Serializable]
    public class SpecialUnityEvent : UnityEvent<SpecialType>
    {
    }

    public SpecialUnityEvent OnUse;
    public SpecialUnityEvent OnClick;
}
