using System;
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.UI
{
    /// <summary>
    /// Shows one of its Menus at a time; the next and previous buttons step through them.
    /// </summary>
    public class UISwitchMenu : MonoBehaviour
    {
        public GameObject[] Menus;
        public UIButton NextButton;
        public UIButton PreviousButton;
        public IndexEvent OnIndexChanged = new IndexEvent();

        protected int _index;

        protected virtual void Start()
        {
            if (NextButton)
            {
                NextButton.onClick.AddListener(() => SetSelection(Mathf.Min(_index + 1, Menus.Length - 1)));
            }
            if (PreviousButton)
            {
                PreviousButton.onClick.AddListener(() => SetSelection(Mathf.Max(_index - 1, 0)));
            }
        }

        /// <summary>
        /// Shows the menu at index, hides the others and always raises OnIndexChanged.
        /// </summary>
        public void SetSelection(int index)
        {
            _index = index;
            for (int i = 0; i < Menus.Length; i++)
            {
                Menus[i].SetActive(i == index);
            }
            if (NextButton)
            {
                NextButton.Interactable = index < Menus.Length - 1;
            }
            if (PreviousButton)
            {
                PreviousButton.Interactable = index > 0;
            }
            OnIndexChanged.Invoke(index);
        }

        [Serializable]
        public class IndexEvent : UnityEvent<int>
        {
        }
    }
}
