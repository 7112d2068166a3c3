/*
 * Every method wraps a DialogManager call using localized text from ScriptLocalization. The
 * informational ones show and return. The list ones pass the picked entries to a callback. Confirm
 * turns a two-button alert into a Task<bool> through a TaskCompletionSource.
 * onConnectionWindowDismissed is a static hook that only the troubleshooting error alert raises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.UI.GUI.LanguageSource;
using I2.Loc;
using ManifestRecordParsers;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.Firmware;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using FirmwareInformation = QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager.FirmwareInformation;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common
{
    /// <summary>
    /// The dialogues the dive computer panels and controllers show; the asking ones give the
    /// diver's answer as a task.
    /// </summary>
    public static class DiveComputerDialogues
    {
        /// <summary>
        /// A single static slot shared by all callers; assigning replaces the previous handler, and
        /// a null slot is skipped.
        /// </summary>
        public static Action onConnectionWindowDismissed;

        public static void ShowErrorDialogue(int errorCode, string errorMessage)
        {
            // The title is the localized error word followed by the code in brackets, e.g. code 5
            // gives "[5]" after it; the body is the friendly text chosen from the code and raw
            // message.
            DialogManager.ShowAlert(LanguageBTErrorMessageFriendly.GetErrorMessage(errorCode, errorMessage),
                $"{ScriptLocalization.common.error} [{errorCode}]");
        }

        /// <summary>
        /// A computer with queued or running commands is busy: the diver is told so.
        /// </summary>
        public static bool IsDiveComputerBusy(DCDeviceAgent dcAgent)
        {
            // Returns false without any dialog when nothing is queued; a true result always shows
            // an alert as a side effect.
            if (dcAgent.DCCommandQ.TotalCommands() == 0) return false;
            DialogManager.ShowAlert(ScriptLocalization.common.please_wait, ScriptLocalization.common.transfer_in_progress_string);
            return true;
        }

        public static void ShowNoNewDivesToDownload()
        {
            DialogManager.ShowAlert(ScriptLocalization.dc_bt.display_manifest_no_new_dives, ScriptLocalization.dc_bt.download_dives);
        }

        public static void ShowAvailableDives(string[] options, List<ManifestRecordDto> manifestRecords,
            Action<List<ManifestRecord>> onSelectedDivesConfirmed, Action onDismissed)
        {
            // The selected entries go, with the full manifest list, to
            // FilterManifestSelectionForDownload, and only the records it returns reach
            // onSelectedDivesConfirmed.
            DialogManager.ShowCheckboxList(options,
                selected => onSelectedDivesConfirmed(DiveManifestDownloadUtil.FilterManifestSelectionForDownload(selected, manifestRecords)),
                ScriptLocalization.common.ok, ScriptLocalization.dive_list.dives, null, onDismissed, ScriptLocalization.common.cancel);
        }

        /// <summary>
        /// The error alert whose dismissal raises onConnectionWindowDismissed, with a button to the troubleshooting hints.
        /// </summary>
        public static void ShowErrorDialogueWithCodeMessageTroubleShootDismissAction(int errorCode, string errorMessage)
        {
            // The OK button raises the hook; the second button opens a further alert whose text
            // depends on Application.isMobilePlatform.
            DialogManager.ShowAlert(LanguageBTErrorMessageFriendly.GetErrorMessage(errorCode, errorMessage),
                () => onConnectionWindowDismissed?.Invoke(), ScriptLocalization.common.ok,
                $"{ScriptLocalization.common.error} [{errorCode}]", null,
                () => DialogManager.ShowAlert(UnityEngine.Application.isMobilePlatform ? ScriptLocalization.dc_bt.trouble_shooting_mobile : ScriptLocalization.dc_bt.trouble_shooting_desktop,
                    ScriptLocalization.common.troubleshooting), ScriptLocalization.common.troubleshooting);
        }

        public static void ShowDiagnosticDownloadError()
        {
            DialogManager.ShowAlert(ScriptLocalization.dc_bt.diagnostic_download_failed, ScriptLocalization.dc_bt.download_diagnostics);
        }

        public static void ShowDiagnosticDownloadComplete(string folderPath)
        {
            // The folder path goes on its own line under the message.
            DialogManager.ShowAlert(ScriptLocalization.dc_bt.on_diagnostics_downloaded + Environment.NewLine + folderPath,
                ScriptLocalization.dc_bt.download_diagnostics);
        }

        public static void ShowFirmwareTransferSuccess()
        {
            DialogManager.ShowAlert(ScriptLocalization.dc_bt.firmware_transfer_success, ScriptLocalization.dc_bt.firmware_transfer_success_title);
        }

        public static void ShowNoFirmwareUpdateAvailable()
        {
            DialogManager.ShowAlert(ScriptLocalization.dc_bt.no_firmware_update_available, ScriptLocalization.dc_bt.no_firmware_title_string);
        }

        public static void ShowNoFirmwareLanguageAvailable(string language)
        {
            DialogManager.ShowAlert(string.Format(ScriptLocalization.dc_bt.f_there_is_no_language_available_0, language),
                ScriptLocalization.dc_bt.no_language_available);
        }

        /// <summary>
        /// Lists the languages the firmware comes in; the one picked is installed.
        /// </summary>
        public static void ShowAvailableLanguagesFirmware(DCDeviceAgent dcAgent, List<FirmwareInformation> firmwareInfo)
        {
            // Distinct lists each language once even when several firmware entries share it; the
            // picked index points into this array, not into firmwareInfo.
            var languages = firmwareInfo.Select(info => info.Language).Distinct().ToArray();
            DialogManager.ShowRadioList(languages,
                index => FirmwareSupportUtil.UpdateFromLanguage(languages[index], dcAgent, firmwareInfo),
                ScriptLocalization.common.ok, ScriptLocalization.common.computer_language, null, null, ScriptLocalization.common.cancel);
        }

        public static Task<bool> ShowFirmwareUpdateVersionAsync(int version, DCDeviceAgent dcAgent)
        {
            // The version number is formatted into the message, and the computer's display name
            // goes on the next line.
            return Confirm(string.Format(ScriptLocalization.dc_bt.f_update_firmware_with_new_version_0, version) + Environment.NewLine + dcAgent.CustomOrDefaultName,
                ScriptLocalization.dc_bt.firmware_update);
        }

        public static Task<bool> ConfirmFirmwareFileUpdate()
        {
            return Confirm(ScriptLocalization.dc_bt.install_firmware_file, ScriptLocalization.dc_bt.install_firmware_from_file);
        }

        private static Task<bool> Confirm(string body, string title)
        {
            // TrySetResult makes only the first answer count. The task finishes only through one
            // of the two button callbacks.
            var answer = new TaskCompletionSource<bool>();
            DialogManager.ShowAlert(body, () => answer.TrySetResult(true), ScriptLocalization.common.confirm, title, null,
                () => answer.TrySetResult(false), ScriptLocalization.common.cancel);
            return answer.Task;
        }
    }
}
