// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents (the Unity engine is not rebuilt here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate listener)
        {
            listeners.Add(listener);
        }

        // Drops every registration of the same method on the same target.
        protected void Remove(Delegate listener)
        {
            listeners.RemoveAll(l => l.Equals(listener));
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        // A copy, so listeners added or removed while invoking take effect next time.
        protected Delegate[] Listeners => listeners.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate d in Listeners)
            {
                ((UnityAction)d)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners)
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
