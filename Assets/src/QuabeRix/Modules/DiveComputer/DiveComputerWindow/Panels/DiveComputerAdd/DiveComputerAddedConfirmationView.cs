/*
 * Shows a modal confirmation once a dive computer has been added. Show activates the frame, opens
 * the popup and marks it for destruction on hide, then fills the model image, title and body text
 * from the single friendly name it is given.
 */
using Assets.QuabeRix.Modules.DiveComputerPanels.DiveComputersView.Scripts;
using I2.Loc;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd
{
    public class DiveComputerAddedConfirmationView : MaterialDialog
    {
        #region  --- SerializeFields ---

        [SerializeField] private PopupSimple _popupSimple;
        [SerializeField] private ImageIconDiveComputerWidget _diveComputerImage;
        [SerializeField] private Text _title;
        [SerializeField] private Text _congrats;
        [SerializeField] private GameObject _frame;

        #endregion ---  SerializeFields ---

        public void Show(string diveComputerNameFriendlyName)
        {
            _frame.SetActive(true);
            _popupSimple.ShowModal();
            _popupSimple.destroyOnHide = true;

            _diveComputerImage.SetDiveComputerByModelName(diveComputerNameFriendlyName);
            _title.text = string.Format(ScriptLocalization.dc_bt.f_dc_connected_confirmation_title_0, diveComputerNameFriendlyName);
            // The same friendly name is passed for both placeholders of the body format string, so
            // it can appear in two places in the message.
            _congrats.text = string.Format(ScriptLocalization.dc_bt.f_dc_connected_body_0_1, diveComputerNameFriendlyName, diveComputerNameFriendlyName);
        }
    }
}
