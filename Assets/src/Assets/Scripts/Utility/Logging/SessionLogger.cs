/*
 * Keeps an in-memory history of log entries, each stamped with local time and a class and method
 * name, and renders it as text. Log either takes the class and method directly or pulls them from
 * the current Unity stack trace through StackTraceParser. Both paths go through PopulateLog, which
 * pushes the entry, hands its formatted line to OnLog if one is set, and trims the history to the
 * newest 500 entries. GetStringLog replays the stack oldest first, so the text reads in time
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Utility.Logging
{
    public class LogObject
    {
        public DateTime timestamp;
        public string message;
        public string className;
        public string method;
        public string parameters;
        public string stacktrace;
    }

    public class SessionLogger
    {
        private Stack<LogObject> _logStack = new Stack<LogObject>();
        private Stack<LogObject> _pool = new Stack<LogObject>();
        private int _maxSize = 500;
        private StringBuilder _outLogbuilder = new StringBuilder();
        private StringBuilder _lineBuilder = new StringBuilder();

        public Action<string> OnLog;

        public SessionLogger(int size)
        {
            
        }

        public void Log(string message, string className, string method)
        {
            PopulateLog(message, className, method);
        }

        public void Log(string message)
        {
            // Item2 and Item3 are the class and method of the first frame the parser matches; both
            // are empty strings when nothing matches.
            var st = StackTraceParser.Parse(UnityEngine.StackTraceUtility.ExtractStackTrace());
            PopulateLog(message, st.Item2, st.Item3);
        }

        private void PopulateLog(string message, string className, string methodName)
        {
            LogObject lo = new LogObject();
            lo.timestamp = DateTime.Now;
            lo.message = message;
            lo.className = className;
            lo.method = methodName;
            _logStack.Push(lo);

            if (OnLog != null)
            {
                var log = GetFormattedLine(lo);
                OnLog(log);
            }

            // The oldest entry is at the bottom of the stack, so the stack is rebuilt
            // from the newest entries, dropping the oldest one.
            if (_logStack.Count > _maxSize)
            {
                _logStack = new Stack<LogObject>(_logStack.Take(_maxSize).Reverse());
            }
        }

        public string GetStringLog(string format = "[{0}] {1}.{2}: {3}\n")
        {
            _outLogbuilder.Clear();

            // Enumerating a Stack yields the newest entry first, so Reverse restores arrival
            // order.
            foreach (var l in _logStack.Reverse())
            {
                _lineBuilder.Clear();
                var outLine = GetFormattedLine(l);
                _outLogbuilder.Append(outLine);
            }

            return _outLogbuilder.ToString();
        }

        public string GetFormattedLine(LogObject logObject, string format = "[{0}] {1}.{2}: {3}\n")
        {
            return string.Format(format, logObject.timestamp, logObject.className, logObject.method, logObject.message, logObject.parameters, logObject.stacktrace);
        }
    }
}
