/*
 * Shows a developer-menu button once the user status carries developer options. It also parses
 * those options into the static MCPLevel and Options that command collection reads. Start hides
 * the button and subscribes to status updates, and OnDestroy unsubscribes. ResolveDevOptions
 * parses each non-empty options string and then reveals the button. Clicking the button opens the
 * support-commands frame.
 */
using Assets.Scripts.Communication.Cloud;
using CalraTo;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using QuabeRix.TELBETEC.Frames;
using Assets.Scripts.Sync;

namespace QuabeRix.Modules.SWCConsole.Scripts
{
    public class DeveloperMenu : MonoBehaviour
    {
        public const string UNLOCK_FILE_NAME = ".unlocked";
        public static int MCPLevel = 0;
        public static string[] Options;
        private Button _button;

        /// <summary>
        /// Checked on every read: the menu counts as unlocked while this file exists in the
        /// persistent data folder.
        /// </summary>
        public static bool IsUnlocked => File.Exists(Path.Combine(Application.persistentDataPath, UNLOCK_FILE_NAME));

        public void Awake()
        {
            _button = GetComponent<Button>();
        }

        public void Start()
        {
            AppSyncServiceSync.onUserStatusUpdate += OnUserStatusUpdate;
            _button.gameObject.SetActive(false); // hide until confirmed the correct value is set
            _button.onClick.AddListener(Open);

        }

        public void OnDestroy()
        {
            AppSyncServiceSync.onUserStatusUpdate -= OnUserStatusUpdate;
        }

        void OnUserStatusUpdate(ResponseDto<UserStatusModel> response)
        {
            // Exceptions are logged and swallowed, leaving the button as it was. A braced string
            // that reaches SetJson ends here too, so the button stays hidden.
            try
            {
                string devOptionString = response.data?.UserDevOptions;
                // A null or empty options string leaves the button hidden.
                if (string.IsNullOrEmpty(devOptionString))
                    return;

                ResolveDevOptions(devOptionString);
            }
            catch (Exception e)
            {
                LogManager.Trace($"DeveloperMenu.OnUserStatusUpdate: {e.Message}", LogManager.LOGLEVEL.ERROR);
            }
        }

        void ResolveDevOptions(string devOptionString)
        {
            bool containsMCPSelect = devOptionString.Contains("MCPLevel");
            bool containsComma = devOptionString.Contains(",");
            bool containsArrayBrackets = devOptionString[0] == '[' && devOptionString[devOptionString.Length-1] == ']';
            bool containsJsonBrackets = devOptionString[0] == '{' && devOptionString[devOptionString.Length-1] == '}';

            if (containsMCPSelect)
            {
                // The order of checks sets precedence, so an MCPLevel string wins even if it has
                // commas. This takes the text after the first colon: "MCPLevel:3" yields "3".
                SetMCPLevel(devOptionString.Split(':')[1]);
            }
            else if (containsArrayBrackets)
            {
                // Strips the brackets, turning "[a, b]" into "a, b". This runs before the comma
                // case, which would otherwise leave the brackets on the first and last items.
                SetCSVList(devOptionString.Substring(1, devOptionString.Length - 2));   
            }
            else if (containsComma)
            {
                SetCSVList(devOptionString);
            }
            else if (containsJsonBrackets)
            {
                SetJson(devOptionString);
            }

            // Reached by every form. A single word with no comma or brackets still shows the
            // button without changing the level or options.
            _button.gameObject.SetActive(true);
        }

        public void SetMCPLevel(string level)
        {
            // Non-numeric text leaves the previous level unchanged.
            if (int.TryParse(level, out int n))
            {
                MCPLevel = n;
                LogManager.Trace($"DeveloperMenu.SetMCPLevel: {MCPLevel}", LogManager.LOGLEVEL.TRACE);
            }
        }

        public void SetCSVList(string csvList)
        {
            // Each entry is trimmed so that " b" matches the command name "b" in the override
            // check.
            Options = csvList.Split(',');
            for (int i = 0; i < Options.Length; i++)
            {
                Options[i] = Options[i].Trim();
            }
            LogManager.Trace("DeveloperMenu.SetDevOptions: " + Options.ToJson(), LogManager.LOGLEVEL.TRACE);
        }

        public void SetJson(string json)
        {
            throw new NotSupportedException("JSON developer options are not supported");
        }

        public void Open()
        {
            FrameInstantiator.Load("FAB_Frame_Desktop_SupportCommands", out Frame frame, out ConsoleCommandViewController controller);
            frame.Show();
        }
    }
}
