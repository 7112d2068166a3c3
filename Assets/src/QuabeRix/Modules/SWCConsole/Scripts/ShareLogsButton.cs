/*
 * Lets a UI button trigger SWCConsoleCommands.ShareFullLog through a parameterless instance
 * method.
 */
using Assets.Scripts.Utility;
using UnityEngine;

namespace QuabeRix.Modules.SWCConsole.Scripts
{
    public class ShareLogsButton : MonoBehaviour
    {
        public void ShareFullLogs()
        {
            SWCConsoleCommands.ShareFullLog();
        }
    }
}
