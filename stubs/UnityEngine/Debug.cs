// Stand-in for the Unity engine's Debug log: everything goes to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message, Object context)
        {
            // Here the context only appends its name to the text, while Unity links the message to
            // that object in its Console.
            Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()) + (context != null ? " (" + context.name + ")" : ""));
        }
        public static void Log(object message) { Write("", message, null); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception, context); }
    }
}
