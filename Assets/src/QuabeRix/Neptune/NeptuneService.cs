/*
 * Routes the quaritor.Neptune logger's output into the Unity console. Init sets the starting level
 * to INFO and installs the output delegates, and SetLogLevel can change the level afterwards.
 */
using quaritor;
using UnityEngine;

namespace QuabeRix.Neptune
{
    /// <summary>
    /// Service that initializes the Neptune libraries and sets up the logging.
    /// </summary>
    public class NeptuneService
    {
        public static void Init()
        {
            InitLogger();
        }

        public static void SetLogLevel(quaritor.Neptune.LogLevel level)
        {
            quaritor.Neptune.Logger.SetLogLevel(level);
        }

        private static void InitLogger()
        {
            quaritor.Neptune.Logger.SetLogLevel(quaritor.Neptune.LogLevel.INFO);
            // Each delegate forwards one kind of message to its matching Debug method, so errors
            // and exceptions keep their console severity.
            quaritor.Neptune.Logger.LogMessage = (log) => Debug.Log(log);
            quaritor.Neptune.Logger.LogError = (log) => Debug.LogError(log);
            quaritor.Neptune.Logger.LogException = (log) => Debug.LogException(log);
        }
    }
}
