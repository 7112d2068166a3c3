/*
 * Builds a modal linear progress dialog that tells the user the firmware list is being retrieved,
 * with localized title and body text, and hides it when its close button is pressed.
 */
using UnityEngine;
using MaterialUI;
using I2.Loc;

namespace QuabeRix.Modules.DiveComputer.Legacy
{
    public class FirmwareManifestDownloadDialogueUI
    {
        public DialogProgress FirmwareUpdateManifestRetrieval;
        public DialogProgress _dialog;
        
        /// <summary>
        /// Must run before FirmwareUpdateManifestRetrieval is used, since that field is only set
        /// here, and each call creates a new dialog. destroyOnHide is false, so a hidden dialog
        /// stays reusable.
        /// </summary>
        public void InitializeUIDialogues()
        {
            FirmwareUpdateManifestRetrieval = DialogManager.CreateProgressLinear();
            FirmwareUpdateManifestRetrieval.titleSection.SetTitle(ScriptLocalization.dc_bt.firmware_update, null);
            FirmwareUpdateManifestRetrieval.bodyText.text = ScriptLocalization.dc_bt.firmware_retrieve_firmware_list;
            FirmwareUpdateManifestRetrieval.destroyOnHide = false;
            FirmwareUpdateManifestRetrieval.isModal = true;
            FirmwareUpdateManifestRetrieval.closeButton.onClick.AddListener(CloseButtonClicked);
        }

        private void CloseButtonClicked()
        {
            FirmwareUpdateManifestRetrieval.Hide();
        }
    }
}
