/*
 * A MaterialUI dialog with two input fields for startup text lines, where the confirm and cancel
 * buttons both just hide the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Customize
{
    public class StartupTextViewComponent : MaterialDialog
    {
        public Button ConfirmButton;
        public Button CancelButton;
        public InputField LineOneText;
        public InputField LineTwoText;
        public GameObject _frame;

        /// <summary>
        /// Unity calls Awake once per instance, so each button gets its listener only once.
        /// </summary>
        public void Awake()
        {
            ConfirmButton.onClick.AddListener(() => Hide());
            CancelButton.onClick.AddListener(() => Hide());
        }
    }
}
