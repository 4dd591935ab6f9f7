using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.UI
{
	/// <summary>
	/// button state group
	/// </summary>
	public class ButtonStateGroup : MonoBehaviour
	{
		/// <summary>
		/// The button state.
		/// </summary>
		[SerializeField]
		protected State _buttonState;

		/// <summary>
		/// The active button.
		/// </summary>
		[Space]
		public UIButton ActiveButton;

		/// <summary>
		/// The in active button.
		/// </summary>
		public UIButton InActiveButton;

		/// <summary>
		/// The selected button.
		/// </summary>
		public UIButton SelectedButton;

		/// <summary>
		/// The on click.
		/// </summary>
		[Header("Events")]
		public UnityEvent OnClick;

		/// <summary>
		/// Gets the button state.
		/// </summary>
		/// <value>The state of the button.</value>
		public State ButtonState
		{
			get
			{
				return _buttonState;
			}
			set
			{
				_buttonState = value;
				// Setting the property always reapplies the state, so assigning the same value
				// again still refreshes which child buttons are shown.
				SetState(_buttonState);
			}
		}

		/// <summary>
		/// This method is called when the object is created.
		/// </summary>
		virtual protected void Awake()
		{
			SetState(_buttonState);
		}

		/// <summary>
		/// This method is called to set the state.
		/// </summary>
		/// <param name="buttonState">Button state.</param>
		virtual public void SetState(State buttonState)
		{
			// None leaves both the stored state and the visible buttons untouched.
			if (buttonState != State.None)
			{
				_buttonState = buttonState;

				SetButtonActive(ActiveButton, buttonState == State.Active, true);
				// The inactive button never gets the click listener, so clicking it cannot raise
				// OnClick.
				SetButtonActive(InActiveButton, buttonState == State.InActive, false);
				SetButtonActive(SelectedButton, buttonState == State.Selected, true);
			}
		}

		/// <summary>
		/// This method is called to set the buttons's text.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetText(string text)
		{
			if (ActiveButton != null)
			{
				// Assumes each assigned button has a Text; a button without one throws here.
				ActiveButton.Text.text = text;
			}
			if (InActiveButton != null)
			{
				InActiveButton.Text.text = text;
			}
			if (SelectedButton != null)
			{
				SelectedButton.Text.text = text;
			}
		}

		/// <summary>
		/// This method sets the button's active state.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="value">If set to <c>true</c> value.</param>
		/// <param name="useEvent">If set to <c>true</c> use event.</param>
		virtual protected void SetButtonActive(UIButton button, bool value, bool useEvent = false)
		{
			if (button == null)
			{
				return;
			}

			button.gameObject.SetActive(value);

			if (useEvent == true)
			{
				if (value == true)
				{
					// The listener is added once however often the button is shown; it is removed
					// again when that button is hidden.
					button.onClick.RemoveListener(OnButtonClick);
					button.onClick.AddListener(OnButtonClick);
				}
				else
				{
					button.onClick.RemoveListener(OnButtonClick);
				}
			}
		}

		/// <summary>
		/// This method is called to invoke the on click event.
		/// </summary>
		virtual protected void OnButtonClick()
		{
			if (OnClick != null)
			{
				OnClick.Invoke();
			}
		}
	}
}
