/*
 * Backs a settings panel with an account-manager button, a test-dive visibility switch and
 * developer buttons that move, delete, copy or rebuild the users folder on disk. Awake wires the
 * buttons and restores the switch from player preferences. Init must then supply the panel router
 * and account store that the click handlers use. Backup, patch, wipe and restore all end with the
 * same completion alert on success, and all but backup reload the account store first. Backup and
 * restore share a sibling folder named after the users path plus a "_backup" suffix.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using RalbeVia;
using CalraTo;
using QuabeRix.TELBETEC.Buttons;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using QuabeRix.Modules.UserProfile.View;
using QuabeRix.Modules.UserProfile.Persistence;
using System.IO;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;

namespace QuabeRix.Modules.UserProfile.Panels.AdvancedOptions
{
    public class AdvancedOptionsPanel : MonoBehaviour
    {
        [Header("Developer Testing Buttons")]
        [SerializeField]
        private RowSwitchButton _testDiveVisibilityToggle;

        [SerializeField]
        private Button _clearSettings;
        [SerializeField]
        private Button _backupUsers;
        [SerializeField]
        private Button _wipeUsers;
        [SerializeField]
        private Button _restoreUsers;
        [SerializeField]
        private Button _patchOldAccounts;

        [Header("Release Options Buttons")]

        [SerializeField]
        private Button _manageAccountsButton;


        private UserAccounts _userAccounts;

        /// <summary>
        /// Runs before Init, so it only wires listeners and reads preferences; the stored
        /// collaborators are used only later, on click. The manage-accounts button is wired
        /// directly, while the developer buttons go through ?. so a null field among them is passed
        /// over.
        /// </summary>
        private void Awake()
        {
            _manageAccountsButton.onClick.AddListener(ManageAccounts);

            _clearSettings?.onClick.AddListener(ClearSettings);
            _backupUsers?.onClick.AddListener(BackupUsers);
            _wipeUsers?.onClick.AddListener(WipeUsers);
            _restoreUsers?.onClick.AddListener(RestoreUsers);
            _patchOldAccounts?.onClick.AddListener(PatchOldAccounts);

            // Set up hidden dives
            SetUpHiddenDives();
        }

        UserPanels _userPanels;
        /// <summary>
        /// Supplies the references used by ManageAccounts and the folder handlers; a click before
        /// this call finds them null.
        /// </summary>
        public void Init(UserPanels userPanels, UserAccounts userAccounts)
        {
            _userPanels = userPanels;
            _userAccounts = userAccounts;
        }

        /// <summary>
        /// Recursively deletes the users folder, runs the patcher, then reloads the store so its
        /// list matches disk. There is no try/catch here, so the users folder must exist or
        /// Directory.Delete throws out of the click.
        /// </summary>
        private void PatchOldAccounts()
        {
            Directory.Delete(UserAccountsPersistence.DefaultUsersPath,true);

            UserAccountPersistencePatcher.StartPatch();

            _userAccounts.ReloadProfileAccounts();
            ShowDoneAlert();
        }

        private void ManageAccounts()
        {
            _userPanels.ShowAccountManager();
        }

        private void ShowAccountPreview(string accountName)
        {
            var account = _userAccounts.KnownAccounts[accountName];
            _userPanels.ShowAccountPreview(account);
        }

        
        private void ClearSettings()
        {
            // All work happens in the confirmation callback. The device identifier is read before
            // DeleteAll and written back after it, so that one key survives the reset; swapping
            // those two steps would lose it.
            ApplicationDialogues.ShowClearAppSettings(delegate {
                if (Directory.Exists(CoreFirmwareHelper.FirmwarePath))
                {
                    Directory.Delete(CoreFirmwareHelper.FirmwarePath, true);
                }
                
                QuabeRix.App.SWAppVersion.SWCVersion.Clear();
                UserAccountsPersistence.Clear();

                string DeviceUniqueIdentifier = PlayerPrefs.GetString("DeviceUniqueIdentifier");
                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetString("DeviceUniqueIdentifier", DeviceUniqueIdentifier);
                ApplicationDialogues.ShowRestartDialogue();
            });
        }

        /// <summary>
        /// A stored 1 means show test dives; any other value, including the default 0, means hide.
        /// The switch and the static download flag get the same initial state, and each switch
        /// change writes both, so they agree on the next launch.
        /// </summary>
        private void SetUpHiddenDives()
        {
            int value = PlayerPrefs.GetInt("PREF_SHOW_TEST_DIVES", 0);
            _testDiveVisibilityToggle.SetInitialState(value == 1);
            DiveManifestDownloadUtil.AllowTestDiveInList = value == 1;
            _testDiveVisibilityToggle.OnValueChanged += delegate (bool state)
            {
                int value2 = state ? 1 : 0;

                PlayerPrefs.SetInt("PREF_SHOW_TEST_DIVES", value2);
                DiveManifestDownloadUtil.AllowTestDiveInList = state;
            };
        }

        private void ShowDoneAlert()
        {
            DialogManager.ShowAlert("Operation completed. Maybe. File stuff is up to the OS and there is no wait. So be patience and ideally when you close this dialog it will be done.", "Done!?!?!?!", MaterialIconHelper.GetIcon(MaterialIconEnum.DONE));
        }
        /// <summary>
        /// For a users path P, copies P_backup into P and reloads the store. An exception is logged
        /// and skips both the reload and the alert.
        /// </summary>
        private void RestoreUsers()
        {

            try
            {
                var originPath = UserAccountsPersistence.DefaultUsersPath + "_backup";
                var destinationPath = UserAccountsPersistence.DefaultUsersPath;

                Assets.Scripts.UI.CommonFileController.CopyDirectory(originPath, destinationPath);

                _userAccounts.ReloadProfileAccounts();
                ShowDoneAlert();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

        }

        /// <summary>
        /// Recreating the folder after the recursive delete leaves an existing but empty users
        /// folder for the reload to read.
        /// </summary>
        private void WipeUsers()
        {
            try
            {
                var destinationPath = UserAccountsPersistence.DefaultUsersPath;
                Directory.Delete(destinationPath, true);
                Directory.CreateDirectory(destinationPath);
                _userAccounts.ReloadProfileAccounts();
                ShowDoneAlert();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Any earlier backup is removed first because Directory.Move fails when the destination
        /// exists. The folder is moved, not copied, to P_backup, which leaves no folder at P, so an
        /// empty one is created there; RestoreUsers later copies the data back.
        /// </summary>
        private void BackupUsers()
        {
            try
            {
                string destinationPath1 = UserAccountsPersistence.DefaultUsersPath + "_backup";
                if (Directory.Exists(destinationPath1))
                {
                    Directory.Delete(destinationPath1, true);
                }

                var originPath = UserAccountsPersistence.DefaultUsersPath;
                var destinationPath = UserAccountsPersistence.DefaultUsersPath + "_backup";
                Directory.Move(originPath, destinationPath);
                Directory.CreateDirectory(originPath);

                ShowDoneAlert();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

        }
    }
}
