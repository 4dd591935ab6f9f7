using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Garage
{
    /// <summary>
    /// A named list of items of which one, the current one, is shown; the next and previous
    /// buttons step through them. Found by its Name through GetInstance while it exists.
    /// </summary>
    public class ItemSelect<T> : MonoBehaviour where T : Component
    {
        protected static Dictionary<string, ItemSelect<T>> _instances = new Dictionary<string, ItemSelect<T>>();

        public string Name = string.Empty;
        public List<T> Items = new List<T>();
        public UIButton NextButton;
        public UIButton PreviousButton;

        protected int _currentItemIndex;

        public event Action OnItemChanged;

        public T CurrentItem
        {
            get
            {
                return Items.Count > 0 ? Items[_currentItemIndex] : null;
            }
        }

        public int CurrentItemIndex
        {
            get
            {
                return _currentItemIndex;
            }
            set
            {
                _currentItemIndex = value;
                ItemChanged();
            }
        }

        /// <summary>
        /// Null when no live ItemSelect has that name.
        /// </summary>
        public static ItemSelect<T> GetInstance(string name)
        {
            ItemSelect<T> instance;
            _instances.TryGetValue(name, out instance);
            return instance;
        }

        protected virtual void Awake()
        {
            _instances[Name] = this;
            if (NextButton)
            {
                NextButton.onClick.AddListener(() => CurrentItemIndex = (_currentItemIndex + 1) % Items.Count);
            }
            if (PreviousButton)
            {
                PreviousButton.onClick.AddListener(() => CurrentItemIndex = (_currentItemIndex + Items.Count - 1) % Items.Count);
            }
            ItemChanged();
        }

        protected virtual void OnDestroy()
        {
            if (GetInstance(Name) == this)
            {
                _instances.Remove(Name);
            }
        }

        /// <summary>
        /// Shows only the current item and tells the listeners.
        /// </summary>
        protected virtual void ItemChanged()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].gameObject.SetActive(i == _currentItemIndex);
            }
            if (OnItemChanged != null)
            {
                OnItemChanged();
            }
        }
    }
}
