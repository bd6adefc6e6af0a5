// Stand-in for the Unity engine (UnityEngine): Debug (log to Console.Out, raising Application.logMessageReceived) and LogType.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Host setting (Unity: true in development builds).
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            string condition = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
            Emit(LogType.Exception, condition, exception?.StackTrace ?? "");
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Emit(type, text, type == LogType.Error ? new System.Diagnostics.StackTrace(2, false).ToString() : "");
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            string prefix = type switch
            {
                LogType.Warning => "[Warning] ",
                LogType.Error => "[Error] ",
                LogType.Exception => "[Exception] ",
                LogType.Assert => "[Assert] ",
                _ => "",
            };
            Console.Out.WriteLine(prefix + condition);
            if (type == LogType.Exception && stackTrace.Length > 0) Console.Out.WriteLine(stackTrace);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
