// Stand-in for UnityEngine's Java bridge: calls go to the C# stand-in of the Java class (stubs/AndroidSdk).
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal Type javaClass; // the stand-in type named like the Java class

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        public void Dispose()
        {
        }

        object Invoke(string methodName, object[] args)
        {
            MethodInfo method = javaClass.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static)
                ?? throw new MissingMethodException(javaClass.FullName, methodName);
            return method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            javaClass = typeof(AndroidJavaClass).Assembly.GetType(className)
                ?? throw new TypeLoadException("Java class not found: " + className);
        }
    }
}
