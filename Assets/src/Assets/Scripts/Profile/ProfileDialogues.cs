/*
 * Static helpers that build and show the profile, sync, login, support and account-management
 * dialogs through the MaterialUI DialogManager, wiring each button to callbacks supplied by the
 * caller. Most methods show a dialog and return nothing. The ones that return a DialogAlert, or a
 * progress callback, give the caller a way to close or update the dialog later. The pending-change
 * prompt keeps a static open flag and raises two static events, so other code can react when it is
 * shown and when it closes. Most texts come from I2 Localization, but the developer, wipe and beta
 * dialogs use hard-coded English strings.
 */
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Extensions;
using Assets.Scripts.Persistence;
using Assets.Scripts.Sync;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.UI.Helpers;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using I2.Loc;
using MaterialUI;
using CalraTo;
using RalbeVia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Profile
{
    /// <summary>
    /// Declared as a creatable asset, but every member here is static, so the dialogs use no
    /// per-instance state.
    /// </summary>
    [CreateAssetMenu(menuName = "Tordefen/UI/Dialogues/Profile")]
    public class ProfileDialogues : ScriptableObject
    {
        /// <summary>
        /// Raised after the pending-change prompt has been shown. It is not raised when a prompt is
        /// already open and the call returns early.
        /// </summary>
        public static Action displayProceedWithPendingChangeShown;
        /// <summary>
        /// Raised when the pending-change prompt closes. The flag is true for the affirmative OK
        /// button and false for the neutral continue button. The second argument is the caller's
        /// continue action, passed through unchanged.
        /// </summary>
        public static Action<bool, Action> displayQuitWithPendingChangeClosed;
        /// <summary>
        /// Stops a second pending-change prompt from stacking on the first. It is set before the
        /// prompt is shown and cleared by either of its buttons.
        /// </summary>
        private static bool IsOpenQuitWithPendingChange;

        #region Display

        public static void DisplayCouldNotSyncDialogue(SyncFailureReason reason)
        {
            // Only the numeric code of the reason reaches the dialog.
            DisplayCouldNotSyncDialogue(reason.Code);
        }

        public static DialogAlert DisplayCouldNotSyncDialogue(int code, Action confirmAction = null)
        {
            // The message for the code is passed through LocalizeHelper before display, because
            // GetUserMessage's result is not shown as-is.
            var reasonMessage = CloudSyncFailureReasons.GetUserMessage(code);
            reasonMessage = LocalizeHelper.Get(reasonMessage);
            // For a code of 42, the body is the localized message, a blank line, then the
            // localized error-code label followed by 42. The neutral button opens the sync
            // troubleshooting dialog.
            var dialog = DialogManager.ShowAlert(string.Format("{0}\n\n{1} {2}", reasonMessage, ScriptLocalization.common.error_code_string, code),
                     action: confirmAction,
                     affirmativeButtonText: ScriptLocalization.common.ok,
                     title: ScriptLocalization.sync.could_not_sync,
                     icon: MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR),
                     neutralAction: ShowSyncTroubleShooting,
                     neutralButtonText: ScriptLocalization.common.troubleshooting);
            return dialog;
        }

        /// <summary>
        /// Handle the popup on the UI.
        /// </summary>
        /// <param name="reason"></param>
        public static void DisplayLoginTimoutDialogue(LoginResponse reason)
        {
            // Uses a single line break, unlike the could-not-sync body, and appends the response's
            // failureCode after the error-code label. No action runs on OK.
            var dialog = DialogManager.ShowAlert(string.Format("{0}\n{1} {2}", ScriptLocalization.profile.login_timeout_description, ScriptLocalization.common.error_code_string, reason.failureCode),
                            action: null,
                            affirmativeButtonText: ScriptLocalization.common.ok,
                            title: ScriptLocalization.profile.login_timeout_title,
                            icon: MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
        }

        public static void DisplayProceedWithPendingChange(string noSyncContinueButtonName, Action actionToContinueNoMatterWhat)
        {
            // A second call while the prompt is open returns at once. It shows nothing, raises no
            // event, and never runs that call's continue action.
            if (IsOpenQuitWithPendingChange)
                return;
            IsOpenQuitWithPendingChange = true;

            // ShowPendingSyncChanges puts the first callback on its affirmative OK button and the
            // second on its neutral button, which carries noSyncContinueButtonName.
            ShowPendingSyncChanges(() =>
            {
                // The OK button only reports true and clears the flag. It does not run the
                // continue action.
                displayQuitWithPendingChangeClosed?.Invoke(true, actionToContinueNoMatterWhat);
                IsOpenQuitWithPendingChange = false;
            },
            () =>
            {
                displayQuitWithPendingChangeClosed?.Invoke(false, actionToContinueNoMatterWhat);
                IsOpenQuitWithPendingChange = false;
                // Runs after the flag is cleared, so the continue action may open this prompt
                // again without being blocked.
                actionToContinueNoMatterWhat?.Invoke();
            }, noSyncContinueButtonName);
            // Fires as soon as the modal is created, before the user has answered.
            displayProceedWithPendingChangeShown?.Invoke();
        }

        public static DialogAlert ShowPendingSyncChanges(Action continueAction, Action cancelAction, string continueLabel = null)
        {
            // The alert is created, initialized, then shown with ShowModal, so it opens as a
            // modal. The alert is returned so the caller can close it.
            var alert = DialogManager.CreateAlert();
            alert.Initialize(
                                bodyText: ScriptLocalization.sync.prompt_quit_body,
                                action: continueAction,
                                affirmativeButtonText: ScriptLocalization.common.ok,
                                title: ScriptLocalization.sync.syncing_in_progress_text,
                                icon: MaterialIconHelper.GetIcon(MaterialIconEnum.INFO),
                                neutralAction: cancelAction,
                                neutralButtonText: continueLabel ?? ScriptLocalization.common.l_continue);
            alert.ShowModal();
            return alert;
        }

        public static DialogAlert DisplayWaitWhileSyncing()
        {
            var dialog = DialogManager.ShowAlert(bodyText: ScriptLocalization.sync.please_wait_while_syncing,
                title: ScriptLocalization.common.please_wait
                );
            // No action or button text is passed here. The caller keeps the returned dialog so it
            // can be closed once syncing ends.
            dialog.isModal = true;
            return dialog;
        }

        public static DialogAlert ShowSyncError(SyncProcessContext context)
        {
            var result = context.SyncV3Result;
            // The error code is derived from the result's own status code. Only the first failure
            // reason's developer message is used, and LINQ First throws if the result holds no
            // reasons.
            var errorCode = result.GetFailureStatusCode(result.StatusCode);
            var developerMessage = result.GetSyncFailureReasons().First().DeveloperMessage;

            return ShowSyncError(errorCode, developerMessage);
        }

        public static DialogAlert ShowSyncError(int statusCode, string error)
        {
            // Status code 6003 shows nothing and returns null, so callers of either overload must
            // accept a null dialog.
            if (statusCode == 6003)
                return null;
            // The error text is cut with SmartSubString(0, 300) before it feeds the friendly
            // message. The full text still goes to the error log on the next line.
            var message = LanguageSyncErrorFriendly.GetErrorMessage(statusCode, error.SmartSubString(0, 300));
            LogManager.Trace("Error Occurred that requires fixing\n" + error, LogManager.LOGLEVEL.ERROR);
            // The localized template receives the status code as {0} and the friendly message as
            // {1}. The alert is then made modal.
            var dialog = DialogManager.ShowAlert(ScriptLocalization.common.f_error_code_0_1.EFormat(statusCode, message),
                ScriptLocalization.common.error,
                icon: MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING));
            dialog.isModal = true;
            return dialog;
        }

        public static void ShowSessionExpired(string accountId)
        {
            // Shows an information alert with a single close button. No action is passed, so
            // closing it triggers nothing here.
            var dialog = DialogManager.ShowAlert(ScriptLocalization.profile.login_panel_session_expired,
                    title: ScriptLocalization.sync.status_offline,
                    affirmativeButtonText: ScriptLocalization.common.close,
                    icon: MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }

        public static void ShowLoginTroubleShooting()
        {
            // The support email link fills the {0} slot of the localized login troubleshooting
            // text.
            var text = string.Format(ScriptLocalization.support.f_profile_login_troubleshooting_0, UrlGetter.SupportEmailLink);
            // The same dictionary goes to both the formatting call and SupportHandler, so the
            // handler sees whatever the formatting step stored in it.
            var dict = new Dictionary<string, (string, string)>();
            var dialog = DialogManager.ShowAlert(DialogueSupport.ProcessURLMailFormattedString(text, dict, "0000EE"),
                        action: () => { },
                        affirmativeButtonText: ScriptLocalization.common.close,
                        title: ScriptLocalization.common.troubleshooting,
                        icon: MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
            // Must run after the alert exists, because it is handed the shown dialog together with
            // the dictionary filled during formatting.
            DialogueSupport.SupportHandler(dialog, dict, ScriptLocalization.support.profile_email_support_questionaire);
        }

        public static void ShowSyncTroubleShooting()
        {
            // Same pattern as login troubleshooting but with the syncing text. It is also the
            // neutral-button action of the could-not-sync alert.
            var text = string.Format(ScriptLocalization.support.f_profile_syncing_troubleshooting_0, UrlGetter.SupportEmailLink);
            var dict = new Dictionary<string, (string, string)>();
            var dialog = DialogManager.ShowAlert(DialogueSupport.ProcessURLMailFormattedString(text, dict, "0000EE"),
                        action: () => { },
                        affirmativeButtonText: ScriptLocalization.common.close,
                        title: ScriptLocalization.common.troubleshooting,
                        icon: MaterialIconHelper.GetIcon(MaterialIconEnum.INFO)
                        );
            DialogueSupport.SupportHandler(dialog, dict, ScriptLocalization.support.profile_email_support_questionaire);
        }

        public static void ShowAccountSelectionDialogue(Action<string> onUserSelected, string overrideTitle = null, string filterAccount = null)
        {
            // A null title falls back to the localized export-account label.
            var title = overrideTitle ?? ScriptLocalization.support.label_export_account;

            var userAccounts = UserAccountModelFactory.CreateExistingProfiles();
            // The names are the keys of the existing-profile map. The callback captures this same
            // array, so a chosen index maps straight back to its name; for example, index 1 of [a,
            // b] yields b.
            var profileNames = userAccounts.Keys.ToArray();
            var selectionDialogue = DialogManager.ShowRadioList(
                profileNames,
                (chosenIndex) =>
                {
                    // Only confirm reports a selection. Cancel runs an empty action, so
                    // onUserSelected is never called in that case.
                    onUserSelected.Invoke(profileNames[chosenIndex]);
                },
                ScriptLocalization.common.confirm,
                title,
                MaterialIconHelper.GetIcon(MaterialIconEnum.INFO),
                () =>
                {
                    // Cancel - nothing to do
                },
                ScriptLocalization.common.cancel
            );
        }

        public static void ShowDataTroublePrompt(Action reportButtonAction)
        {
            // Confirm only closes the alert, and the second button runs the caller's report
            // action. The alert is passed straight into DialogManagerTool.LockDialog.
            DialogManagerTool.LockDialog(DialogManager.ShowAlert(ScriptLocalization.support.body_database_recovery_problem,
                () => { }, // confirm recovery essentially the same as closing
                                                                        ScriptLocalization.common.confirm,
                                                                        ScriptLocalization.common.error,
                                                                        MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR),
                                                                        reportButtonAction,
                                                                        ScriptLocalization.support.label_report), false);
        }

        public static void ShowDeleteAccountDialogue(Action confirmDelete)
        {
            // Only a delete button is wired to a callback here. No cancel button is supplied.
            var dialog = DialogManager.ShowAlert(ScriptLocalization.profile.b_delete_local_account,
                        confirmDelete,
                        ScriptLocalization.common.delete,
                        ScriptLocalization.profile.delete_known_account,
                        MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING));
        }

        public static void ShowDeleteLocalData(Action confirmDelete)
        {
            // Uses the same body as account deletion but a different title, and adds a cancel
            // button whose action does nothing.
            var dialog = DialogManager.ShowAlert(ScriptLocalization.profile.b_delete_local_account,
                                    confirmDelete,
                                    ScriptLocalization.common.delete,
                                    ScriptLocalization.profile.delete_local_data,
                                    MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING),
                                    () => { },
                                    ScriptLocalization.common.cancel);
        }

        internal static void ShowDataRepairDialogue(string corruptAccountDisplayName, Action goToCorruptAccount, Action continueSync)
        {
            // The continue button runs continueSync. The dialog is made modal after it is shown.
            var dialog = DialogManager.ShowAlert(ScriptLocalization.profile.account_recovery_complete, () => { continueSync.Invoke(); }, ScriptLocalization.common.l_continue, ScriptLocalization.common.label_complete, MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING));
            dialog.isModal = true;
        }

        /// <summary>
        /// Shows a linear progress dialog and returns an updater. Each call to the updater moves
        /// the bar, rewrites the body text, and hides the dialog on the last step.
        /// </summary>
        public static Action<int, int> ShowLinearProgress(string bodyText,
            bool lockDialog = true)
        {
            var progress = DialogManager.ShowProgressLinear(
                                       bodyText: bodyText);
            // When lockDialog is true, the progress dialog is passed to
            // DialogManagerTool.LockDialog before the updater is returned.
            if (lockDialog)
            {
                DialogManagerTool.LockDialog(progress, false);
            }
                 
            return (current, total) =>
            {
                // The float cast avoids integer division. With current 3 and total 4, the fraction
                // is 0.75 rather than 0.
                var p = ((float)current) / total;
                progress.progressIndicator.SetProgress(p, true);
                // bodyText is reused as a format string on every update, with {0} as current and
                // {1} as total; for example, "{0} of {1}" becomes "3 of 4".
                progress.SetBodyText(string.Format(bodyText, current, total));

                // Hides only when current equals total exactly. A count that jumps past total
                // leaves the dialog open.
                if (current == total)
                {
                    progress.Hide();
                }
            };

        }

        internal static void ConfirmEmailUpdate(string email, Action confirmCallback)
        {
            // The email is placed into a hard-coded English body. Cancel does nothing, and confirm
            // runs the caller's callback.
            var bodyText = $"Confirm changing the email to {email}. Doing so will require logging in again.";
            var title = "Confirm Email Update";
            var dialog = DialogManager.ShowAlert(bodyText,
                            confirmCallback,
                            ScriptLocalization.common.confirm,
                            title,
                            MaterialIconHelper.GetIcon(MaterialIconEnum.INFO),
                            () => { }, // no change
                            ScriptLocalization.common.cancel);
        }

        internal static void CreateCloudMockAccount(Action mockCallback, Action realCallback)
        {
            // Shows hard-coded English text with no icon. The affirmative Mock button runs
            // mockCallback, and the neutral Real button runs realCallback.
            var bodyText = "Do you want to create a local amock account that will be used for testing. This will not be a real account and will not be able to sync with the cloud. This is only for testing flow purposes and not the online system";
            var title = "Create Mock Account";
            var dialog = DialogManager.ShowAlert(bodyText,
                mockCallback,
                "Mock",
                title,
                null,
                realCallback,
                "Real");
        }

        public static DialogAlert ShowDatabaseUpdatingAlert()
        {
            // Shown with a please-wait title and an update icon. Both buttons are then hidden.
            var dialog = DialogManager.ShowAlert(ScriptLocalization.updates.update_process_generic,
                ScriptLocalization.common.please_wait,
                icon: MaterialIconHelper.GetIcon(MaterialIconEnum.UPDATE));
            // With the affirmative and dismissive buttons deactivated, the alert offers no button
            // to close it, so the returned dialog is how the caller closes it.
            dialog.buttonSection.affirmativeButton.gameObject.SetActive(false);
            dialog.buttonSection.dismissiveButton.gameObject.SetActive(false);
            return dialog;
        }

        internal static void ShowWipeOnlineData(Action<bool> confirmCallback)
        {
            var bodyText = "This will wipe all data from the cloud. This will not delete local data. This action cannot be undone.";
            var title = "Wipe Online Data";
            // Confirm reports true and cancel reports false to the same callback, so the caller
            // handles both answers in one place.
            var dialog = DialogManager.ShowAlert(bodyText,
                            () => { confirmCallback.Invoke(true); },
                            ScriptLocalization.common.confirm,
                            title,
                            MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING),
                            () => { confirmCallback.Invoke(false); },
                            ScriptLocalization.common.cancel);
        }

        internal static void ShowWipeOnlineDataComplete()
        {
            // An information alert with the localized complete title and no action.
            var dialog = DialogManager.ShowAlert("Online dive log data has been deleted. This has not deleted any local data.",
                ScriptLocalization.common.label_complete,
                icon: MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }

        internal static void ShowWipeOlineError()
        {
            // An error alert with hard-coded English text and no action.
            var dialog = DialogManager.ShowAlert("There was an error completing the action or the process was incomplete. Please try again. If this continues please contact support",
            ScriptLocalization.common.error,
            icon: MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
        }

        internal static void ShowBetaDialog()
        {
            var bodyText = new StringBuilder();
            // The body is built line by line with Environment.NewLine and <b> tags for bold text.
            // OK runs an empty action.
            bodyText.Append($"Welcome to the Tordefen Cloud Location Beta{Environment.NewLine}{Environment.NewLine}");
            bodyText.Append($"Please take note of the following:{Environment.NewLine}");
            bodyText.Append($"- This is a beta of changes in how the app logs your <b>dive location</b>.{Environment.NewLine}");
            bodyText.Append($"- We would love your <b>feedback</b> about this feature.{Environment.NewLine}");
            bodyText.Append($"- Your <b>normal account</b> access is <b>restricted</b> in this beta.{Environment.NewLine}");
            bodyText.Append($"- This beta will <b>expire</b> September 15th 2025{Environment.NewLine}");
            var title = "Dive Location Beta";
            var dialog = DialogManager.ShowAlert(bodyText.ToString(),
                () => { },
                ScriptLocalization.common.ok,
                title,
                MaterialIconHelper.GetIcon(MaterialIconEnum.WARNING)
                );
        }

        public static DialogAlert ShowBackupList(List<string> backupStatuses) 
        {
            // The statuses are joined one per line, then the default backup intervals are added.
            // With statuses [a, b] and intervals 1 and 7, the body reads "a\nb\n\nCurrent
            // Intervals in Days: 1, 7".
            var bodyText = string.Join("\n", backupStatuses) + "\n\nCurrent Intervals in Days: " + string.Join(", ", DatabaseBackupUtil.DefaultBackupIntervalsInDays);
            return DialogManager.ShowAlert(bodyText, () => { }, ScriptLocalization.common.ok, "Backup List", MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }

        #endregion
    }
}
