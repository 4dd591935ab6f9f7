// Stand-in for the pointer side of Unity's EventSystem: a host's tap on an object (the Unity engine is not rebuilt here).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Pointer down on every handler of the object, then up on all, then click on all.
        // Only enabled behaviours on an active object receive them, and a handler's exception is
        // logged without stopping the others, as in Unity.
        public static void Click(GameObject go)
        {
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData()));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData()));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData()));
        }

        private static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (T handler in go.GetComponents<T>())
            {
                if (handler is not Behaviour b || b.isActiveAndEnabled)
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
}
