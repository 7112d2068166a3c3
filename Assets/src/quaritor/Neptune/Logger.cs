using System;

namespace quaritor.Neptune
{
    public enum LogLevel
    {
        DEBUG,
        INFO
    }

    /// <summary>
    /// The Neptune library's log sinks; the host sets them and the level below which messages are dropped.
    /// </summary>
    public static class Logger
    {
        public static LogLevel Level { get; private set; } = LogLevel.INFO;
        public static Action<string> LogMessage;
        public static Action<string> LogError;
        public static Action<Exception> LogException;

        public static void SetLogLevel(LogLevel level)
        {
            Level = level;
        }
    }
}
