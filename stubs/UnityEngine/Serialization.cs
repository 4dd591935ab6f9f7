// Stand-in for Unity's serializer: a new component's serialized fields start filled, never null.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives each null serialized, non-readonly field up the class chain an empty value, filling
    /// nested [Serializable] objects the same way.
    /// </summary>
    internal static class Serialization
    {
        // Unity gives serialized strings, arrays, lists, UnityEvents and [Serializable] classes
        // a value when it creates a component; a null field of those kinds is filled here.
        public static void FillDefaults(object target, int depth = 0)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsNotSerialized && !field.IsInitOnly;
                    if (serialized && field.GetValue(target) == null && NewValue(field.FieldType, depth) is object value)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        static object NewValue(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType || typeof(Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return Activator.CreateInstance(type);
            }
            // Nesting stops after seven class levels here; Unity's limit is ten.
            if (depth < 7 && type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = Activator.CreateInstance(type);
                FillDefaults(value, depth + 1);
                return value;
            }
            return null;
        }
    }
}
