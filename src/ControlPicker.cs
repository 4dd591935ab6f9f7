/*
 * Cycles a button label through the ControlType values and reports each choice to EventManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControlPicker : MonoBehaviour
{
	public Text buttonText;

	private ControlType rotateControlInput;

	private int index;

	private void Start()
	{
		EventManager.GetCameraControl(SetControlType);
	}

	private void SetControlType(int control)
	{
		rotateControlInput = (ControlType)control;
		index = control;
		buttonText.text = rotateControlInput.ToString();
	}

	public void SwitchControls()
	{
		index++;
		// Wraps to 0 at the first undefined value, so the values are assumed to run from 0 without
		// gaps.
		if (!Enum.IsDefined(typeof(ControlType), index))
		{
			index = 0;
		}
		SetControlType(index);
		EventManager.SetCameraControl(index);
	}
}
