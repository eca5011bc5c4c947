// Stand-in for UnityEngine.Debug: messages go to UnityStandIn.Host.Log; drawing does nothing.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Log.WriteLine(message ?? "Null");
        /// <summary>
        /// The context object is dropped; Unity uses it to select that object from the console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Host.Log.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Host.Log.WriteLine("Error: " + (message ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Host.Log.WriteLine("Exception: " + exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }
}
