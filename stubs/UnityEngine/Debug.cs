// Stand-in for the Unity engine's Debug and LogType (UnityEngine), written for this project's scripts.
// Messages go to the console (unless EngineHost.LogToConsole is off) and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogError(object message) => Write(message?.ToString() ?? "Null", "", LogType.Error);

        public static void LogException(Exception exception) =>
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);

        static void Write(string text, string stackTrace, LogType type)
        {
            if (EngineHost.LogToConsole)
            {
                if (type == LogType.Log) Console.WriteLine(text);
                else Console.WriteLine("[" + type + "] " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
