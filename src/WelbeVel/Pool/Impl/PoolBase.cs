using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    /// <summary>
    /// Keeps inactive copies of a prefab under this object and lends them out, the longest idle
    /// first. A lent item comes back, inactive, when it raises OnReady.
    /// </summary>
    public class PoolBase : MonoBehaviour
    {
        protected Component _prefab;
        protected bool _resizable;
        protected Queue<IPoolableItem> _items = new Queue<IPoolableItem>();

        /// <summary>
        /// Fills the pool with capacity copies of prefab, which must carry an IPoolableItem.
        /// </summary>
        public void Instantiation(Component prefab, int capacity, bool resizable)
        {
            _prefab = prefab;
            _resizable = resizable;
            for (int i = 0; i < capacity; i++)
            {
                _items.Enqueue(Create());
            }
        }

        /// <summary>
        /// An active item. When none is left, a new one is made if the pool is resizable or force is
        /// set; otherwise null.
        /// </summary>
        public IPoolableItem Pop(bool force)
        {
            IPoolableItem item = null;
            if (_items.Count > 0)
            {
                item = _items.Dequeue();
            }
            else if (_resizable || force)
            {
                item = Create();
            }
            if (item != null)
            {
                item.GameObject.SetActive(true);
            }
            return item;
        }

        protected IPoolableItem Create()
        {
            Component copy = Instantiate(_prefab, transform);
            copy.gameObject.SetActive(false);
            IPoolableItem item = copy.GetComponent<IPoolableItem>();
            item.OnReady += () => Push(item);
            return item;
        }

        protected void Push(IPoolableItem item)
        {
            item.GameObject.SetActive(false);
            _items.Enqueue(item);
        }
    }
}
