// Stand-in for UnityEngine.UI's Selectable, Button and ColorBlock (the Unity engine is not rebuilt here).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    // Tracks pointer and interactable state and tints its target graphic to match.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        private bool isInteractable = true;
        private bool isPointerDown;
        private bool isPointerInside;

        public Transition transition { get; set; } = Transition.ColorTint;

        public Graphic targetGraphic { get; set; }

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };

        public bool interactable
        {
            get { return isInteractable; }
            set
            {
                isInteractable = value;
                DoStateTransition(CurrentState, false);
            }
        }

        private SelectionState CurrentState
        {
            get
            {
                if (!isInteractable)
                {
                    return SelectionState.Disabled;
                }
                if (isPointerDown)
                {
                    return SelectionState.Pressed;
                }
                return isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>
        /// eventData is ignored here, so any button presses the control; Unity's Selectable reacts
        /// to the left button only and also selects the object in the EventSystem.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
            DoStateTransition(CurrentState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
            DoStateTransition(CurrentState, false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            DoStateTransition(CurrentState, false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            DoStateTransition(CurrentState, false);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy || transition != Transition.ColorTint || targetGraphic == null)
            {
                return;
            }
            Color tint = state == SelectionState.Pressed ? colors.pressedColor
                : state == SelectionState.Highlighted ? colors.highlightedColor
                : state == SelectionState.Disabled ? colors.disabledColor
                : colors.normalColor;
            targetGraphic.CrossFadeColor(tint * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Only an active, enabled and interactable button reports the click.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity, the pointer button is not checked and parent CanvasGroups are not
            // consulted; Unity invokes onClick for a left click only.
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }
}
