// Stand-in for UnityEngine.Debug (engine host): writes to the console (stderr) and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Set false to keep the console quiet (the messages still reach logMessageReceived).</summary>
        public static bool Echo = Environment.GetEnvironmentVariable("STANDIN_LOG") != "0";

        static void Write(LogType type, string message, string stackTrace = "")
        {
            if (Echo) Console.Error.WriteLine("[" + type + "] " + message);
            Application.Raise(message, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, Convert.ToString(message)); }
        /// <summary>
        /// The context argument is ignored here; in Unity it links the console entry to that
        /// object, which the editor highlights when the entry is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message)); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
    }
}
