// Stand-in for IngameDebugConsole's DebugLogManager: every log message of the run, collected from the moment the plugins load, for GetAllLogs.
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace IngameDebugConsole
{
    public class DebugLogManager : MonoBehaviour
    {
        private static DebugLogManager _instance;
        private static readonly StringBuilder _logs = new StringBuilder();

        /// <summary>The manager in the scene; one is made on first use when the scene holds none.</summary>
        public static DebugLogManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<DebugLogManager>() ?? new GameObject("IngameDebugConsole").AddComponent<DebugLogManager>();
                return _instance;
            }
        }

        /// <summary>The console sits in the first scene, so it hears the run from its start: collection begins when this assembly loads.</summary>
#pragma warning disable CA2255 // a plug-in assembly that starts with the app, as the console starts with the first scene
        [ModuleInitializer]
        internal static void StartCollecting()
        {
            Application.logMessageReceivedThreaded += OnLogMessage;
        }
#pragma warning restore CA2255

        private static void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            lock (_logs)
            {
                _logs.Append(type).Append(": ").Append(condition).Append('\n');
                if (type == LogType.Exception || type == LogType.Error)
                    _logs.Append(stackTrace).Append('\n');
            }
        }

        /// <summary>Every message since the start, one "Type: message" a line (errors with their stack trace).</summary>
        public string GetAllLogs()
        {
            lock (_logs) return _logs.ToString();
        }
    }
}
