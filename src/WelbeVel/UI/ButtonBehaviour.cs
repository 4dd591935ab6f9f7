using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	/// <summary>
	/// The base class for button behaviour.
	/// </summary>
	[System.Serializable]
	public abstract class ButtonBehaviour : MonoBehaviour
	{
		/// <summary>
		/// The advanced settings.
		/// </summary>
		public ButtonSettings advancedSettings = new ButtonSettings();

		/// <summary>
		/// The UI button.
		/// </summary>
		[HideInInspector]
		public UIButton UIButton;

		/// <summary>
		/// The graphic.
		/// </summary>
		[HideInInspector]
		public Graphic Graphic;

		/// <summary>
		/// The target.
		/// </summary>
		[HideInInspector]
		public Transform Target;

		/// <summary>
		/// The rect transform.
		/// </summary>
		[HideInInspector]
		public RectTransform Rect;

		/// <summary>
		/// The text.
		/// </summary>
		[HideInInspector]
		public Text Text;

		/// <summary>
		/// This method is called when behaviour is Initialized.
		/// </summary>
		virtual public void Ini()
		{
		}

		/// <summary>
		/// This method is called when the interactable state is changed.
		/// </summary>
		/// <param name="value">If set to <c>true</c>.</param>
		virtual public void OnInteractable(bool value)
		{
		}

		/// <summary>
		/// This method is called when the selected state is changed.
		/// </summary>
		virtual public void OnSelected()
		{
		}

		/// <summary>
		/// This method is called on the pointer click event.
		/// </summary>
		/// <param name="eventData">The event data.</param>
		virtual public void OnPointerClick(PointerEventData eventData)
		{
		}

		/// <summary>
		/// This method is called on the pointer down event.
		/// </summary>
		/// <param name="eventData">The event data.</param>
		virtual public void OnPointerDown(PointerEventData eventData = null)
		{
		}

		/// <summary>
		/// This method is called on the pointer enter event.
		/// </summary>
		/// <param name="eventData">The event data.</param>
		virtual public void OnPointerEnter(PointerEventData eventData)
		{
		}

		/// <summary>
		/// This method is called on the pointer exit event.
		/// </summary>
		/// <param name="eventData">The event data.</param>
		virtual public void OnPointerExit(PointerEventData eventData)
		{
		}

		/// <summary>
		/// This method is called on the pointer up event.
		/// </summary>
		/// <param name="eventData">The event data.</param>
		virtual public void OnPointerUp(PointerEventData eventData = null)
		{
		}

		/// <summary>
		/// The button setting.
		/// </summary>
		[System.Serializable]
		public class ButtonSettings
		{
			/// <summary>
			/// The use enable.
			/// </summary>
			public bool UseEnable = true;

			/// <summary>
			/// The user disable.
			/// </summary>
			public bool UseDisable = true;

			/// <summary>
			/// The user interactable.
			/// </summary>
			public bool UseInteractable = true;

			/// <summary>
			/// The user pointer click.
			/// </summary>
			public bool UsePointerClick = true;

			/// <summary>
			/// The user pointer down.
			/// </summary>
			public bool UsePointerDown = true;

			/// <summary>
			/// The use pointer enter.
			/// </summary>
			public bool UsePointerEnter = true;

			/// <summary>
			/// The use pointer exit.
			/// </summary>
			public bool UsePointerExit = true;

			/// <summary>
			/// The use pointer up.
			/// </summary>
			public bool UsePointerUp = true;
		}
	}
}
