/*
 * Shows a modal confirmation once a dive computer has been added. Show activates the frame, opens
 * the popup, picks the model image and fills the localised title and body with the friendly name.
 * Open and Close do nothing here, and IsOpen reports only whether the frame is active in the
 * hierarchy.
 */
using Assets.Scripts.UI.GUI.Mobile;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Assets.QuabeRix.Modules.DiveComputerWindow.Scripts;

namespace Assets.QuabeRix.Modules.DiveComputerPanels.DiveComputersView.Scripts
{
    public class DiveComputerAddedConfirmationView : MonoBehaviour, IMobileWindow
    {
        [SerializeField] private PopupSimple _popupSimple;
        [SerializeField] private ImageIconDiveComputerWidget _diveComputerImage;
        [SerializeField] private Text _title;
        [SerializeField] private Text _congrats;
        [SerializeField] private GameObject _frame;

        public void Show(string diveComputerNameFriendlyName)
        {
            _frame.SetActive(true);
            _popupSimple.ShowModal();
            _diveComputerImage.SetDiveComputerByModelName(diveComputerNameFriendlyName);
            _title.text = string.Format(ScriptLocalization.dc_bt.f_dc_connected_confirmation_title_0, diveComputerNameFriendlyName);
            // The body format string receives the friendly name twice, as both its first and its
            // second argument.
            _congrats.text = string.Format(ScriptLocalization.dc_bt.f_dc_connected_body_0_1, diveComputerNameFriendlyName, diveComputerNameFriendlyName);
        }

        public void Open()
        {
            
        }

        public void Close()
        {
        }

        public bool IsOpen()
        {
            return _frame.activeInHierarchy;
        }
    }
}
