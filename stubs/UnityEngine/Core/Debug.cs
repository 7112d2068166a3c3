// Stand-in for the Unity engine: Debug and its logger, writing to the console; Application.logMessageReceived hears every line.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        /// <summary>
        /// Fixed at true here, while Unity gives false in a release player build.
        /// </summary>
        public static bool isDebugBuild => true;

        /// <summary>
        /// The context object is never used, while Unity links the Console message to that object.
        /// </summary>
        internal static void Write(LogType type, object message, Object context)
        {
            if (!unityLogger.logEnabled) return;
            var text = message == null ? "Null" : message.ToString();
            var stack = type == LogType.Exception || type == LogType.Error ? new StackTrace(2, false).ToString() : "";
            var line = type == LogType.Log ? text : type + ": " + text;
            if (type == LogType.Log) Console.Out.WriteLine(line); else Console.Error.WriteLine(line);
            Application.RaiseLog(text, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (!unityLogger.logEnabled) return;
            Console.Error.WriteLine(exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
    }
}
