// Stand-in for IngameDebugConsole's DebugLogManager: collects every log message of the run for GetAllLogs.
using System.Text;
using UnityEngine;

namespace IngameDebugConsole
{
    public class DebugLogManager : MonoBehaviour
    {
        private static DebugLogManager _instance;
        private readonly StringBuilder _logs = new StringBuilder();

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

        private void Awake()
        {
            if (_instance == null) _instance = this;
            Application.logMessageReceived -= OnLogMessage;
            Application.logMessageReceived += OnLogMessage;
        }

        private void OnDestroy()
        {
            Application.logMessageReceived -= OnLogMessage;
            if (_instance == this) _instance = null;
        }

        private void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            lock (_logs)
            {
                _logs.Append(type).Append(": ").Append(condition).Append('\n');
                if (type == LogType.Exception || type == LogType.Error)
                    _logs.Append(stackTrace).Append('\n');
            }
        }

        /// <summary>Every message since the manager started, one "Type: message" a line.</summary>
        public string GetAllLogs()
        {
            lock (_logs) return _logs.ToString();
        }
    }
}
