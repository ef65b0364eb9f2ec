// Stand-in for Unity's Android bridge: AndroidJavaObject, AndroidJavaClass, AndroidJNIHelper.
using System;

namespace UnityEngine
{
    /// The Android side: each call prints "java: class.member(args)" and gives a new object for object results, else default.
    public class AndroidJavaObject : IDisposable
    {
        readonly string _className;

        public AndroidJavaObject(string className)
        {
            _className = className;
        }

        T Result<T>(string member, object[] args)
        {
            Console.WriteLine($"java: {_className}.{member}({string.Join(", ", args)})");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(_className + "." + member) : default;
        }

        public T GetStatic<T>(string fieldName) => Result<T>(fieldName, new object[0]);

        public T Call<T>(string methodName, params object[] args) => Result<T>(methodName, args);

        public void Call(string methodName, params object[] args) => Result<object>(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(methodName, args);

        public void CallStatic(string methodName, params object[] args) => Result<object>(methodName, args);

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug;
    }
}
