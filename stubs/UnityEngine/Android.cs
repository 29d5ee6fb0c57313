// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// AndroidJavaObject and AndroidJavaClass: the device side is absent, so calls are printed and answer default.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Print((this is AndroidJavaClass ? "AndroidJavaClass(" : "AndroidJavaObject(") + className + Args(args, ", ") + ")");
        }
        static string Args(object[] args, string lead) => args == null || args.Length == 0 ? "" : lead + string.Join(", ", args.Select(a => a is Array x ? "[" + string.Join(", ", x.Cast<object>()) + "]" : a?.ToString() ?? "null"));
        void Print(string line) { if (Engine.logEnabled) Console.WriteLine(line); }
        void Called(string method, object[] args) => Print(className + "." + method + "(" + Args(args, "") + ")");

        public void Call(string methodName, params object[] args) => Called(methodName, args);
        /// <summary>
        /// Call&lt;T&gt;, CallStatic&lt;T&gt;, Get&lt;T&gt; and GetStatic&lt;T&gt; only print the
        /// call and give default here, unlike Unity, which returns the Java method's result or the
        /// field's value.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Called(methodName, args); return default; }
        public void CallStatic(string methodName, params object[] args) => Called(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) { Called(methodName, args); return default; }
        public T Get<T>(string fieldName) { Called(fieldName, null); return default; }
        public T GetStatic<T>(string fieldName) { Called(fieldName, null); return default; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
