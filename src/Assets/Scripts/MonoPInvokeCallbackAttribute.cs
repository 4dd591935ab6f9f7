/*
 * Attribute that accepts a Type argument but stores nothing from it.
 */
using System;

namespace Assets.Scripts
{
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
