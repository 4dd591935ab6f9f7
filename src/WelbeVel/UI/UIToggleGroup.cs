using System;
using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Buttons of which exactly one is selected; a tap on an interactable one selects it.
    /// </summary>
    public class UIToggleGroup : MonoBehaviour
    {
        public UIButton[] Toggles;

        [SerializeField]
        protected int _selectedIndex;

        /// <summary>
        /// Raised with the index when a toggle is tapped, not when SelectedIndex is set in code.
        /// </summary>
        public event Action<int> OnSelected;

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                for (int i = 0; i < Toggles.Length; i++)
                {
                    Toggles[i].Selected = i == value;
                }
            }
        }

        protected virtual void Start()
        {
            for (int i = 0; i < Toggles.Length; i++)
            {
                int index = i;
                Toggles[i].onClick.AddListener(() => OnToggleClick(index));
            }
            SelectedIndex = _selectedIndex;
        }

        protected virtual void OnToggleClick(int index)
        {
            SelectedIndex = index;
            if (OnSelected != null)
            {
                OnSelected(index);
            }
        }
    }
}
