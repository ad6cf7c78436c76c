// Stand-in of the Unity engine: AndroidJavaObject and AndroidJavaClass (a device stand-in: calls are printed, answers are defaults).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Package names the device has installed; empty unless a test fills it.</summary>
        public static List<string> installedApps = new List<string>();

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Engine.Print("Android: new " + className + "(" + Args(args) + ")");
        }
        internal AndroidJavaObject(string className, bool quiet) { this.className = className; }

        public T Get<T>(string fieldName) { return Answer<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
        public T Call<T>(string methodName, params object[] args) { Print(methodName, args); return Answer<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Print(methodName, args); return Answer<T>(methodName); }
        public void Call(string methodName, params object[] args) { Print(methodName, args); }
        public void Dispose() { }

        void Print(string method, object[] args) { Engine.Print("Android: " + className + "." + method + "(" + Args(args) + ")"); }
        /// <summary>default(T), but a Java object answer is a stand-in object (named after the member) so chained calls go on.</summary>
        T Answer<T>(string member)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + member, true);
            return default(T);
        }
        static string Args(object[] args)
        {
            if (args == null) return "";
            var parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object a = args[i];
                parts[i] = a == null ? "null" : a is string s ? "\"" + s + "\"" : a is AndroidJavaObject j ? j.className : Convert.ToString(a, CultureInfo.InvariantCulture);
            }
            return string.Join(", ", parts);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
