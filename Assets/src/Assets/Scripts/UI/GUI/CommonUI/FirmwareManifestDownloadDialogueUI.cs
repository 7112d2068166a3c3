/*
 * Builds a reusable modal linear progress dialog with a localized firmware-update title and a body
 * saying the firmware list is being retrieved. InitializeUIDialogues must run before
 * FirmwareUpdateManifestRetrieval is shown. The close button only hides the dialog, and because
 * destroyOnHide is false the same instance can be shown again later.
 */
using I2.Loc;
using MaterialUI;
using UnityEngine.Events;

namespace Assets.Scripts.UI.GUI.CommonUI
{
    public class FirmwareManifestDownloadDialogueUI
    {
        public DialogProgress FirmwareUpdateManifestRetrieval;
        public DialogProgress _dialog;


        // creates the UI objects for the gui
        public void InitializeUIDialogues()
        {
            FirmwareUpdateManifestRetrieval = DialogManager.CreateProgressLinear();
            FirmwareUpdateManifestRetrieval.titleSection.SetTitle(ScriptLocalization.dc_bt.firmware_update);
            FirmwareUpdateManifestRetrieval.bodyText.text = ScriptLocalization.dc_bt.firmware_retrieve_firmware_list;
            FirmwareUpdateManifestRetrieval.destroyOnHide = false; //don't destroy, the dialog is kept for reuse
            FirmwareUpdateManifestRetrieval.isModal = true;
            FirmwareUpdateManifestRetrieval.closeButton.onClick.AddListener(CloseButtonClicked);
        }

        /// <summary>
        /// Hiding rather than destroying keeps the field valid for the next show.
        /// </summary>
        private void CloseButtonClicked()
        {
            FirmwareUpdateManifestRetrieval.Hide();
        }
    }
}
