/*
 * Builds and shows the alert dialogs used around file import and export. The two exception
 * handlers look up the exception message in a fixed table to get a localization key, localize that
 * text and fill in any "info" data, then show an alert whose button opens a support email. The
 * email carries the raw message, the inner error and the path. When an inner exception exists, a
 * tagged "more info" link is appended to the alert body, and a click controller on the body text
 * opens a second popup with the details.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.CommonTools.Ui;
using I2.Loc;
using MaterialUI;
using CalraTo;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI
{
    public static class CommonFileDialogues
    {
        
        public static void ShowErrorException(string filePath, Exception ex)
        {
            LogManager.Trace($"{ex}");

            // Messages not in the table fall back to the raw message itself, which is then handed
            // to LocalizeHelper.Get as the key.
            string defaultKeyMessage = UserExceptionResults.TryGetValueOrDefault(ex.Message, ex.Message);
            string message = LocalizeHelper.Get(defaultKeyMessage, null);
            // The exception's "info" data entry fills the placeholders in the localized text;
            // without that entry the text is shown unformatted.
            if (ex.Data.Contains("info"))
                message = string.Format(message, ex.Data["info"]);
            string innerException = ex.InnerException == null ? string.Empty : $"{ScriptLocalization.common.error}: {ex.InnerException?.Message}";
            string emailBody = ex.Message + "\n\n" + innerException + "\n\n" + filePath;

            // The alert shows the localized text, but the email body keeps the unlocalized
            // message, the inner error and the path for support.
            var dialog = ShowFailedAlert(message + "\n\n" + filePath + "\n\n", ScriptLocalization.common.error, emailBody);
            // Without an inner exception, no more-info link is added and no click controller is
            // attached to the body text.
            if (ex.InnerException == null)
                return;

            string moreInfoText = CreateExceptionAlert(dialog, ex, filePath);

            // The link text can only be appended after the dialog exists, because
            // CreateExceptionAlert attaches its click handler to this dialog's body text.
            dialog.bodyText.text += moreInfoText;
        }
        
        /// <summary>
        /// Follows the same path as ShowErrorException, but with no file path in the body, the
        /// email or the more-info popup.
        /// </summary>
        public static void ShowGenericErrorException(Exception ex)
        {
            LogManager.Trace($"{ex}");

            string defaultKeyMessage = UserExceptionResults.TryGetValueOrDefault(ex.Message, ex.Message);
            string message = LocalizeHelper.Get(defaultKeyMessage, null);
            if (ex.Data.Contains("info"))
                message = string.Format(message, ex.Data["info"]);
            string innerException = ex.InnerException == null ? string.Empty : $"{ScriptLocalization.common.error}: {ex.InnerException?.Message}";
            string emailBody = ex.Message + "\n\n" + innerException + "\n";

            var dialog = ShowFailedAlert(message + "\n\n", ScriptLocalization.common.error, emailBody);
            if (ex.InnerException == null)
                return;

            string moreInfoText = CreateExceptionAlert(dialog, ex);

            dialog.bodyText.text += moreInfoText;
        }

        /// <summary>
        /// Keys are exception message codes and values are localization keys; many import codes
        /// share one generic key.
        /// </summary>
        private static readonly Dictionary<string, string> UserExceptionResults = new Dictionary<string, string>()
        {
            { "UDDF_UNSUPORTED_VERSION", "file/f_info_import_uddf_error_unsupported_version_0" },
            { "UDDF_MULTIPLE_UDDF_ROOT_ELEMENTS", "file/info_import_uddf_generic_error" },
            { "UDDF_XML_INVALID_END_TAG", "file/info_import_uddf_generic_error" },
            { "UDDF_XML_UNEXPECTED_TOKEN", "file/info_import_uddf_generic_error" },
            { "UDDF_XML_NO_DIVES_IDENTIFIED", "file/info_import_uddf_generic_error" },
            { "UDDF_XML_ERROR", "file/info_import_uddf_generic_error" },
            { "XML_INVALID_DIVE_INFO_MISSING_COMPULSORY_DATA", "file/info_import_uddf_generic_error" },
            { "IMPORT_DB_ERROR", "file/error_importing_file" },
            { "IMPORT_DB_ERROR_DETAILS", "file/error_importing_file" },
            { "ERROR_IMPORT_DATABASE_DIVELOG", "file/error_importing_file" },
            { "ERROR_IMPORT_DATABASE_CORRUPTMETA", "file/error_importing_file" },
            { "ERROR_IMPORT_DATABASE_CORRUPTSAMPLES", "file/error_importing_file" }
        };


        /// <summary>
        /// Caps the body at 2000 characters and the email at 4000 before showing the alert, whose
        /// action button opens support email with the capped text.
        /// </summary>
        public static DialogAlert ShowFailedAlert(string message, string title, string emailBody)
        {
            message = CapTextLength(message, 2000);
            emailBody = CapTextLength(emailBody, 4000);

            var dialog = DialogManager.ShowAlert(message, () => EmailUtil.OpenEmailSupport(emailBody),
                    ScriptLocalization.common.email, title, MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));

            return dialog;
        }

        /// <summary>
        /// For example, a 2500 character text with length 2000 keeps its first 2000 characters plus
        /// the notice suffix, so the result is longer than the cap by the suffix length.
        /// </summary>
        private static string CapTextLength(string text, int length = 2000)
        {
            if (text.Length > length)
            {
                text = text.Substring(0, length) + "... message truncated due to excessive length in CommonFileDialogues.CapTextLength()";
            }

            return text;
        }


        /// <summary>
        /// Returns the link text for the caller to append, and registers the click handler on the
        /// dialogue body; a null exception adds nothing and returns empty.
        /// </summary>
        public static string CreateExceptionAlert(DialogAlert dialogue, Exception ex, string filePath = null)
        {
            if (ex == null)
                return string.Empty;

            string innerException = ex.InnerException == null ? string.Empty : $"{ScriptLocalization.common.error}: {ex.InnerException?.Message}";

            // Single quotes are stripped from the detail text before it is embedded in the
            // moreinfo tag's quoted value.
            innerException = innerException.Replace("'", "");

            //make our dialog item our moreInfo popup dialog launcher
            TextClickController tccClickController = dialogue.bodyText.gameObject.AddComponent<TextClickController>();

            if (!string.IsNullOrEmpty(filePath))
                innerException += "\n\n" + filePath;
            string moreInfoText = "\n\n" + $"<moreinfo=\"{innerException}\">{ScriptLocalization.common.more_info}</moreinfo>";

            // The dictionary is filled by ProcessURLMailFormattedString and captured by the click
            // lambda, so later clicks look up the entries that call adds.
            Dictionary<string, (string, string)> actionDict = new Dictionary<string, (string Action, string Value)>();
            moreInfoText = DialogueSupport.ProcessURLMailFormattedString(moreInfoText, actionDict);

            // The ">" and "</" strings are handed to the controller as delimiters around the
            // clickable phrase.
            tccClickController.SetOnClickActions((phrase) => TextOnClickProcess(phrase, actionDict), ">", "</");

            return moreInfoText;
        }

        /// <summary>
        /// Only actions tagged "moreinfo" open a popup; phrases that are missing or have other
        /// actions are ignored.
        /// </summary>
        public static void TextOnClickProcess(string phraseClicked, Dictionary<string, (string, string)> textActionDict)
        {
            if (textActionDict.TryGetValue(phraseClicked, out var action))
            {
                if (action.Item1 == "moreinfo")
                    ShowMoreInfoPopup(action.Item2);
            }
        }

        public static void ShowMoreInfoPopup(string value)
        {
            DialogManager.ShowAlert(value, () => { }, ScriptLocalization.common.ok, ScriptLocalization.common.more_info,
                MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
        }

        public static DialogAlert ShowNotATordefenDatabase()
        {
            var dialog = DialogManager.ShowAlert(ScriptLocalization.file.info_not_compatible_database,
                    () => { },
                    ScriptLocalization.common.ok, ScriptLocalization.common.error,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));

            return dialog;
        }


        /// <summary>
        /// The prompt is modal and its dismiss button is hidden, leaving proceedAction's button as
        /// the only way to close it.
        /// </summary>
        public static void ShowUpdatePrompt(Action proceedAction)
        {
            var dialogAlert = MaterialUI.DialogManager.ShowAlert(ScriptLocalization.updates.update_database_prompt,
                proceedAction, ScriptLocalization.common.ok, ScriptLocalization.updates.label_update,
                MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.INFO));
            dialogAlert.isModal = true;
            dialogAlert.buttonSection.dismissiveButton.gameObject.SetActive(false);
        }

        public static void ShowNoDivesSelected()
        {
            DialogManager.ShowAlert(
                ScriptLocalization.file.please_select_a_dive_for_export,
                ScriptLocalization.file.no_dives_selected,
                MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
        }

        public static void ShowInvalidOrCorruptFile(string fileName)
        {
            DialogManager.ShowAlert(
                ScriptLocalization.file.body_file_invalid_corrupt + "\n\n" + fileName,
                ScriptLocalization.common.error,
                MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR));
        }
    }
}
