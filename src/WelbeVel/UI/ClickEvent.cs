using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace WelbeVel.UI
{
	/// <summary>
	/// The click event.
	/// </summary>
	public class ClickEvent : UnityEvent<PointerEventData>
	{
	}
}
