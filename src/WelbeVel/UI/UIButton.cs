/*
 * Turns event-system pointer callbacks into onClick and into calls on every ButtonBehaviour found
 * under the button in Start. The interactable and selected flags live in two serialized fields,
 * and the property setters and pointer handlers all go through Notify, which asks each behaviour's
 * advancedSettings whether it wants that kind of event. Notify does nothing until Start has
 * gathered the behaviours. So the first OnEnable, which runs before Start, shows no state, and
 * Start calls ShowState again.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// The game's button: raises onClick on a tap while interactable and passes every pointer,
    /// interactable and selected change on to the ButtonBehaviours on it and its children.
    /// </summary>
    public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        #region Public fields
        public Text Text;
        /// <summary>
        /// A toggle flips Selected on each tap, before onClick is raised.
        /// </summary>
        public bool IsToggle;
        public UnityEvent onClick = new UnityEvent();
        #endregion

        #region Protected fields
        /// <summary>
        /// Setting this field directly, as the inspector does, tells no behaviour; only the
        /// Interactable property notifies them.
        /// </summary>
        [SerializeField]
        protected bool _interactable = true;
        [SerializeField]
        protected bool _selected;
        protected ButtonBehaviour[] _behaviours;
        #endregion

        #region Properties
        public bool Interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                _interactable = value;
                // There is no check for an unchanged value, so assigning the same value notifies
                // the behaviours again.
                Notify(s => s.UseInteractable, b => b.OnInteractable(value));
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                // Every behaviour hears this, whatever its settings; OnSelected gets no value,
                // which is on the UIButton each behaviour receives in Start.
                Notify(s => true, b => b.OnSelected());
            }
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Behaviours are gathered in Start, once every component of the object exists; events
        /// before that reach only onClick.
        /// </summary>
        protected virtual void Start()
        {
            _behaviours = GetComponentsInChildren<ButtonBehaviour>();
            foreach (var behaviour in _behaviours)
            {
                behaviour.UIButton = this;
                // GetComponent gives null where the behaviour's object has no Graphic or
                // RectTransform.
                behaviour.Graphic = behaviour.GetComponent<Graphic>();
                behaviour.Target = behaviour.transform;
                behaviour.Rect = behaviour.GetComponent<RectTransform>();
                // Each behaviour, including those on children, gets this button's one Text.
                behaviour.Text = Text;
                behaviour.Ini();
            }
            ShowState();
        }

        protected virtual void OnEnable()
        {
            ShowState();
        }
        #endregion

        #region Pointer event methods
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Notify(s => s.UsePointerDown, b => b.OnPointerDown(eventData));
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Notify(s => s.UsePointerUp, b => b.OnPointerUp(eventData));
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A tap on a non-interactable button neither toggles nor raises onClick, but it still
            // reaches the behaviours below.
            if (_interactable)
            {
                if (IsToggle)
                {
                    // Set through the property, so the behaviours see the new selection before the
                    // onClick listeners run.
                    Selected = !_selected;
                }
                onClick.Invoke();
            }
            Notify(s => s.UsePointerClick, b => b.OnPointerClick(eventData));
        }
        #endregion

        public void SetButtonState(ButtonState state, bool value)
        {
            // ButtonState.None matches no case and changes nothing; Active hides or shows the
            // whole object, and showing it again runs OnEnable and so ShowState.
            switch (state)
            {
                case ButtonState.Interactable:
                    Interactable = value;
                    break;
                case ButtonState.Selected:
                    Selected = value;
                    break;
                case ButtonState.Active:
                    gameObject.SetActive(value);
                    break;
            }
        }

        /// <summary>
        /// Brings the behaviours' look in line with the current state when the button appears.
        /// </summary>
        protected void ShowState()
        {
            // Filters on UseEnable, not UseInteractable, so a behaviour that turns on only
            // UseInteractable is not refreshed here.
            Notify(s => s.UseEnable, b => b.OnInteractable(_interactable));
        }

        protected void Notify(Func<ButtonBehaviour.ButtonSettings, bool> use, Action<ButtonBehaviour> call)
        {
            if (_behaviours == null)
            {
                return;
            }
            foreach (var behaviour in _behaviours)
            {
                if (use(behaviour.advancedSettings))
                {
                    call(behaviour);
                }
            }
        }
    }
}
