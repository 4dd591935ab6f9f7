using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// The message box menu opened by MenuManager.MessageBox: a tap on either button closes it,
    /// then runs that button's callback.
    /// </summary>
    public class MessageMenu : MonoBehaviour
    {
        public MessageType MessageType;
        public Text TitelText;
        public Text MessageText;
        public UIButton ConformButton;
        /// <summary>
        /// Left empty on Okay boxes.
        /// </summary>
        public UIButton CancelButton;

        protected Action _onConformClick;
        protected Action _onCancelClick;

        /// <summary>
        /// Index of this menu in MenuManager.Menus, used to close it.
        /// </summary>
        public int MenuIndex { get; set; }

        public string Message
        {
            get
            {
                return MessageText.text;
            }
            set
            {
                MessageText.text = value;
            }
        }

        public string Titel
        {
            get
            {
                return TitelText.text;
            }
            set
            {
                TitelText.text = value;
            }
        }

        protected virtual void Start()
        {
            ConformButton.onClick.AddListener(() => Close(_onConformClick));
            if (CancelButton)
            {
                CancelButton.onClick.AddListener(() => Close(_onCancelClick));
            }
        }

        public void Initialize(Action onConformClick, Action onCancelClick)
        {
            _onConformClick = onConformClick;
            _onCancelClick = onCancelClick;
        }

        /// <summary>
        /// Closes first, so a callback may open another message box of the same type.
        /// </summary>
        protected void Close(Action callback)
        {
            MenuManager.Instance.CloseMenu(MenuIndex);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
