// Stand-in for the Unity engine (UnityEngine): Debug (log to Console.Out, raising Application.logMessageReceived) and LogType.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Logging that prints each message to standard output and passes it to Application; LogType
    /// lacks Unity's Assert and orders its values differently.
    /// </summary>
    public enum LogType { Log, Warning, Error, Exception }

    public static class Debug
    {
        // Host setting (Unity: true in development builds).
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object text) => Write(LogType.Log, text);
        public static void LogWarning(object text) => Write(LogType.Warning, text);
        public static void LogError(object text) => Write(LogType.Error, text);

        public static void LogException(Exception error)
        {
            Emit(LogType.Exception, error.GetType().Name + ": " + error.Message, error.StackTrace ?? "");
        }

        static void Write(LogType type, object text)
        {
            Emit(type, text?.ToString() ?? "null", type == LogType.Error ? new System.Diagnostics.StackTrace(2, false).ToString() : "");
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            string prefix = type switch
            {
                LogType.Warning => "[Warning] ",
                LogType.Error => "[Error] ",
                LogType.Exception => "[Exception] ",
                _ => "",
            };
            Console.Out.WriteLine(prefix + condition);
            if (type == LogType.Exception && stackTrace.Length > 0) Console.Out.WriteLine(stackTrace);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
