/*
 * Uses reflection to call an interface method by name on every component of a transform that
 * implements it; the MenuState overload picks IMenuOpen, IMenuClose or IMenuDisable for Open,
 * Close and Disable.
 */
using System.Reflection;
using UnityEngine;

namespace WelbeVel.UI
{
    public static class MenuUtilitys
    {
        public static void InterfaceFunctionCall(Transform transform, MenuState state)
        {
            switch(state)
            {
                case MenuState.Open:
                    InterfaceFunctionCall<IMenuOpen>(transform, "MenuOpen");
                    break;
                case MenuState.Close:
                    InterfaceFunctionCall<IMenuClose>(transform, "MenuClose");
                    break;
                case MenuState.Disable:
                    InterfaceFunctionCall<IMenuDisable>(transform, "MenuDisable");
                    break;
            }
        } 

        public static void InterfaceFunctionCall<T>(Transform transform, string methodName, object[] paratmeters = null) where T : class
        {
            // Only components on this transform itself are found, not those on its children.
            var ts = transform.GetComponents<T>();
            if (ts == null) return;

            // The method is looked up on the interface type, so a wrong name makes the call do
            // nothing; paratmeters stays null for parameterless methods.
            var methodInfo = typeof(T).GetMethod(methodName);
            if (methodInfo == null) return;

            foreach (var t in ts)
            {
                if (ts != null)
                    methodInfo.Invoke(t, paratmeters);
            }
        }
    }
}
