/*
 * Static helpers that show application-level MaterialUI alerts with localized text. They cover a
 * restart notice, critical-error alerts, a generic exception alert and a confirmation for clearing
 * settings. The confirm button of a critical alert emails the exception through EmailUtil and then
 * runs an optional callback, and these alerts are made modal. ShowErrorException builds its body
 * from the exception and inner exception messages, and appends formatted details only when an
 * inner exception exists.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI;
using I2.Loc;
using MaterialUI;
using Newtonsoft.Json;
using CalraTo;
using SWC_CONSOLE_SCHEMA;
using UnityEngine;

namespace Assets.Scripts {
    public class ApplicationDialogues {
        private static readonly Dictionary<string, string> UserExceptionResults = new Dictionary<string, string>();

        public static void ShowRestartDialogue() {
            // The confirm action is empty, so the dialog only informs the user.
            DialogManager.ShowAlert(ScriptLocalization.common.restart_app,
                () => { },
                ScriptLocalization.common.ok, ScriptLocalization.common.alert, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }

        public static void ShowCriticalStartupError(Exception ex, int errorCode = -1, Action confirmActionOptional = null) {
            var lastLogs = "";
            
            // Logs through Unity's exception log. ShowCriticalError logs through LogManager
            // instead and includes the system and code.
            Debug.LogException(ex);

            // On confirm, the email is sent first and the optional callback runs after it, so the
            // callback runs only once the send call has returned.
            var dialogAlert = DialogManager.ShowAlert(ScriptLocalization.support.critical_startup_alert_body, () => {                                                          
                Scripts.Utility.EmailUtil.SendExceptionEmail(ex, errorCode, lastLogs);
                confirmActionOptional?.Invoke();
            }, ScriptLocalization.common.email, ScriptLocalization.common.error, MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
            // Modality is applied to the alert after ShowAlert returns it.
            dialogAlert.isModal = true;
        }

        /// <summary>
        /// Names the area where a critical error occurred. Its only use here is the log text
        /// written by ShowCriticalError.
        /// </summary>
        public enum ApplicationSystem {
            None,
            Startup,
            Database,
            Sync,
            DiveView,
            DiveFeed,
            DiveList,
            Profile,
            Bluetooth
        }

        public static void ShowCriticalError(ApplicationSystem system, Exception ex, int errorCode = -1, Action confirmActionOptional = null) {
            var lastLogs = "";

            // For example, system Database with the default code produces "Critical Error at
            // system Database [-1]", then a newline and the exception's full text.
            LogManager.Trace($"Critical Error at system {system} [{errorCode}]\n{ex}", LogManager.LOGLEVEL.ERROR);

            // Shows the same body text, buttons and icon as ShowCriticalStartupError.
            var dialogAlert = DialogManager.ShowAlert(ScriptLocalization.support.critical_startup_alert_body, () => {                                                          
                Scripts.Utility.EmailUtil.SendExceptionEmail(ex, errorCode, lastLogs);
                confirmActionOptional?.Invoke();
            }, ScriptLocalization.common.email, ScriptLocalization.common.error, MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
            dialogAlert.isModal = true;
        }

        public static void ShowErrorException(Exception ex) {
            LogManager.Trace($"{ex}", LogManager.LOGLEVEL.ERROR);

            var forUserMessage = "There was an error.";
            if(ex.Data.Contains("info")) {
                forUserMessage = string.Format(forUserMessage, ex.Data["info"]);
            }

            // An inner message "Timeout" becomes the localized error word, a colon and "Timeout".
            // Without an inner exception this part is empty, so the body is the outer message
            // followed by two newlines and a final newline.
            var innerException = ex.InnerException == null ? string.Empty : ScriptLocalization.common.error + ": " + ex.InnerException?.Message;
            var showMessage = ex.Message + "\n\n" + innerException + "\n";

            // The returned alert is kept so that more detail can be appended to its body below.
            var dialogAlert = CommonFileDialogues.ShowFailedAlert(forUserMessage, ScriptLocalization.common.error, showMessage);

            //No inner exception, prettify exception is pointless.
            if(ex.InnerException == null) {
                return;
            }

            // The formatted details are added to the body text of the alert that is already
            // showing.
            var prettyDebug = CommonFileDialogues.CreateExceptionAlert(dialogAlert, ex);
            dialogAlert.bodyText.text += prettyDebug;
        }

        public static void ShowClearAppSettings(Action confirmAction) {
            // confirmAction runs only from the clear-settings button, and cancel closes the alert
            // with a no-op. The title uses the generic confirm string.
            DialogManager.ShowAlert(ScriptLocalization.support.clear_app_settings_desc, confirmAction,
                ScriptLocalization.support.clear_app_settings, ScriptLocalization.common.confirm, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO),
                () => { }, ScriptLocalization.common.cancel);
        }
    }
}
