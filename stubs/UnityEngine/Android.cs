// Stands in for the engine's Java bridge: there is no Java VM; calls do nothing unless a fake answers for the Java class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        // the fake for this Java class answers (method or field name, arguments); no fake: nothing happens
        object Answer(string name, object[] args)
        {
            Func<string, object[], object> fake;
            lock (AndroidJavaClass.fakes)
                if (!AndroidJavaClass.fakes.TryGetValue(className, out fake)) return null;
            return fake(name, args);
        }
        T Answer<T>(string name, object[] args)
        {
            object r = Answer(name, args);
            if (r is T) return (T)r;
            // an object result stays usable so that chained calls do nothing too
            if (r == null && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }
        public void Call(string methodName, params object[] args) { Answer(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Answer(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        // by Java class name: answers (method or field name, arguments) for calls on that class and its objects
        public static readonly Dictionary<string, Func<string, object[], object>> fakes = new Dictionary<string, Func<string, object[], object>>
        {
            // the player's activity, which runs code handed to its UI thread at once
            { "com.unity3d.player.UnityPlayer", (name, args) => name == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : null },
            { "com.unity3d.player.UnityPlayerActivity", (name, args) =>
                {
                    if (name == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable) ((AndroidJavaRunnable)args[0])();
                    return null;
                } },
            // the billing SDK's exit dialog: the player cancels
            { "cn.cmgame.billing.api.GameInterface", (name, args) =>
                {
                    if (name == "exit" && args.Length == 2 && args[1] is AndroidJavaProxy) ((AndroidJavaProxy)args[1]).Invoke("onCancelExit", null);
                    return null;
                } },
            // the channel SDK's payment: nothing can be paid here, each payment fails
            { "com.sdk.manager.SdkManager", (name, args) =>
                {
                    if (name == "onPay" && args.Length == 2 && args[1] is AndroidJavaProxy) ((AndroidJavaProxy)args[1]).Invoke("onFail", null);
                    return null;
                } },
        };
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        // a call from the Java side: the C# method of that name and argument count runs
        public virtual object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.GetParameters().Length == args.Length) return m.Invoke(this, args);
            return null;
        }
    }
}
