/*
 * Drives a settings panel with mutually exclusive movement buttons, mutually exclusive rotation
 * buttons and an auto-aim toggle. OnEnable adds click handlers and sets each button's Selected
 * state from the Account singleton. Clicks update the selection and broadcast the choice through
 * EventManager, and OnDisable removes the same handlers again.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.UI;

public class ControlsUI : MonoBehaviour
{
	public UIButton PaddelsButton;
	public UIButton JoystickButton;
	public UIButton TiltButton;
	public UIButton TouchButton;
	public UIButton ToggleButton;

	/// <summary>
	/// Handlers are kept in fields because RemoveListener needs the exact delegate instances that
	/// AddListener received; new lambdas created in OnDisable would not match and would stay
	/// attached.
	/// </summary>
	private UnityAction onPaddels;
	private UnityAction onJoystick;
	private UnityAction onTilt;
	private UnityAction onTouch;

	protected virtual void OnEnable()
	{
		onPaddels = delegate
		{
			OnMovementControls(ThrottleType.Paddels);
		};
		onJoystick = delegate
		{
			OnMovementControls(ThrottleType.Joystick);
		};
		onTilt = delegate
		{
			OnRotateControls(ControlType.Tilt);
		};
		onTouch = delegate
		{
			OnRotateControls(ControlType.Touch);
		};
		// Every button is optional, and a missing one is skipped in wiring, unwiring and selection
		// updates alike.
		if (PaddelsButton != null)
		{
			PaddelsButton.onClick.AddListener(onPaddels);
		}
		if (JoystickButton != null)
		{
			JoystickButton.onClick.AddListener(onJoystick);
		}
		if (TiltButton != null)
		{
			TiltButton.onClick.AddListener(onTilt);
		}
		if (TouchButton != null)
		{
			TouchButton.onClick.AddListener(onTouch);
		}
		if (ToggleButton != null)
		{
			ToggleButton.onClick.AddListener(OnToggleAim);
		}
		if (PaddelsButton != null)
		{
			PaddelsButton.Selected = Singleton<Account>.Instance.MovementControls == ThrottleType.Paddels;
		}
		if (JoystickButton != null)
		{
			JoystickButton.Selected = Singleton<Account>.Instance.MovementControls == ThrottleType.Joystick;
		}
		if (TiltButton != null)
		{
			TiltButton.Selected = Singleton<Account>.Instance.RotateControls == ControlType.Tilt;
		}
		if (TouchButton != null)
		{
			TouchButton.Selected = Singleton<Account>.Instance.RotateControls == ControlType.Touch;
		}
		if (ToggleButton != null)
		{
			ToggleButton.Selected = Singleton<Account>.Instance.AutoAim;
		}
	}

	protected void OnDisable()
	{
		if (PaddelsButton != null)
		{
			PaddelsButton.onClick.RemoveListener(onPaddels);
		}
		if (JoystickButton != null)
		{
			JoystickButton.onClick.RemoveListener(onJoystick);
		}
		if (TiltButton != null)
		{
			TiltButton.onClick.RemoveListener(onTilt);
		}
		if (TouchButton != null)
		{
			TouchButton.onClick.RemoveListener(onTouch);
		}
		if (ToggleButton != null)
		{
			ToggleButton.onClick.RemoveListener(OnToggleAim);
		}
	}

	protected virtual void OnMovementControls(ThrottleType throttleType)
	{
		if (PaddelsButton != null)
		{
			PaddelsButton.Selected = throttleType == ThrottleType.Paddels;
		}
		if (JoystickButton != null)
		{
			JoystickButton.Selected = throttleType == ThrottleType.Joystick;
		}
		// Only the buttons and EventManager are touched here, and this class writes neither the
		// throttle nor the rotation choice into Account.
		EventManager.SetMovementControl((int)throttleType);
	}

	protected virtual void OnRotateControls(ControlType rotateControls)
	{
		if (TiltButton != null)
		{
			TiltButton.Selected = rotateControls == ControlType.Tilt;
		}
		if (TouchButton != null)
		{
			TouchButton.Selected = rotateControls == ControlType.Touch;
		}
		EventManager.SetCameraControl((int)rotateControls);
	}

	protected virtual void OnToggleAim()
	{
		if (ToggleButton != null)
		{
			// Reads the toggle's Selected state instead of flipping it, so the stored and
			// broadcast value is whatever the button holds when the click fires.
			Singleton<Account>.Instance.AutoAim = ToggleButton.Selected;
			EventManager.ToggleTargeting(ToggleButton.Selected);
		}
	}
}
