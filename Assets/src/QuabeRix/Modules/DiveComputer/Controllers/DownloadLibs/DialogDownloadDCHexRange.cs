/*
 * Edits a device memory address range in a modal dialog and keeps the start, end and size fields
 * in step. When editing of a field ends, its handler parses the text in base 16 or base 10, as set
 * by the hex toggle. The handler then clamps the value against the dialog's bounds and the other
 * endpoint, and UpdateText rewrites all three fields. ShowDialog creates the dialog, fixes
 * MinAddress and MaxAddress to the range it is given, seeds both endpoints, and wires the OK and
 * cancel buttons to the caller's callbacks.
 */
using MaterialUI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs
{
    public class DialogDownloadDCHexRange : DialogAlert
    {
        [SerializeField]
        private Toggle _hexToggle;
        [SerializeField]
        private InputField _startAddressInputField;
        [SerializeField]
        private InputField _endAddressInputField;
        [SerializeField]
        private InputField _sizeInputField;
        /// <summary>
        /// These bounds are set once by ShowDialog, and every edit handler clamps against them.
        /// </summary>
        public uint MinAddress { get; private set; }
        public uint MaxAddress { get; private set; }
        public uint StartAddress { get; private set; }
        public uint EndAddress { get; private set; }

        /// <summary>
        /// This flag only changes how field text is parsed and shown; the stored addresses are
        /// plain numbers, so flipping it shows the same values in the other base.
        /// </summary>
        private bool _isHex = false;

        /// <summary>
        /// The listeners use onEndEdit, so partial text is not parsed while the user is still
        /// typing.
        /// </summary>
        public void Awake()
        {
            _startAddressInputField.onEndEdit.AddListener(OnStartAddressChanged);
            _endAddressInputField.onEndEdit.AddListener(OnEndAddressChanged);
            _sizeInputField.onEndEdit.AddListener(OnSizeValueChanged);
            _hexToggle.onValueChanged.AddListener(OnHexToggleChanged);
        }

        public void SetStartAddress(uint address)
        {
            StartAddress = address;
            UpdateText();
        }

        public void SetEndAddress(uint address)
        {
            EndAddress = address;
            UpdateText();
        }

        private void OnHexToggleChanged(bool isHex)
        {

            _isHex = isHex;
            UpdateText();
        }

        private void OnSizeValueChanged(string sizeString)
        {
            // Convert.ToUInt32 throws from inside this listener on malformed text or text outside
            // the uint range; with hex on, "200" parses to 512.
            UInt32 size = _isHex ? Convert.ToUInt32(sizeString, 16) : Convert.ToUInt32(sizeString, 10);
            EndAddress = StartAddress + size;

            // For example, Start 4096 and size "200" in hex give End 4608, which is then held
            // between MinAddress + 128 and MaxAddress.
            EndAddress = (uint)Mathf.Clamp(EndAddress, MinAddress + 128, MaxAddress );
            UpdateText();
        }

        private void OnEndAddressChanged(string address)
        {
            EndAddress = _isHex ? Convert.ToUInt32(address, 16) : Convert.ToUInt32(address, 10);
            // End is kept at least 128 above Start and no higher than MaxAddress, so with Start
            // 4096 a typed End of 4100 becomes 4224.
            EndAddress = (uint)Mathf.Clamp(EndAddress, StartAddress + 128, MaxAddress);
            UpdateText();
        }

        private void OnStartAddressChanged(string address)
        {
            StartAddress = _isHex ? Convert.ToUInt32(address, 16) : Convert.ToUInt32(address, 10);
            // Start is kept between MinAddress and 128 below End, which keeps the same 128 minimum
            // span from the other side.
            StartAddress = (uint)Mathf.Clamp(StartAddress, MinAddress, EndAddress - 128);
            UpdateText();
        }

        /// <summary>
        /// SetTextWithoutNotify is used so that refreshing the fields from code raises no change
        /// events.
        /// </summary>
        private void UpdateText()
        {
            // If End ever fell below Start, this uint subtraction would wrap to a very large
            // size.
            var size = EndAddress - StartAddress;
            if (_isHex)
            {
                // X2 prints uppercase hex padded to at least two digits, so 4096 shows as "1000"
                // and 10 shows as "0A".
                _sizeInputField.SetTextWithoutNotify(string.Format("{0:X2}", size));
                _startAddressInputField.SetTextWithoutNotify(string.Format("{0:X2}", StartAddress));
                _endAddressInputField.SetTextWithoutNotify(string.Format("{0:X2}", EndAddress));
            }
            else
            {
                _sizeInputField.SetTextWithoutNotify(string.Format("{0}", size));
                _startAddressInputField.SetTextWithoutNotify(string.Format("{0}", StartAddress));
                _endAddressInputField.SetTextWithoutNotify(string.Format("{0}", EndAddress));
            }
        }

        public static DialogDownloadDCHexRange ShowDialog(uint startAddress, 
                                                          uint endAddress, 
                                                          Action<DialogDownloadDCHexRange> onOk = null, 
                                                          Action onCancel = null)
        {
            DialogDownloadDCHexRange dialog = DialogManager.CreateCustomDialog<DialogDownloadDCHexRange>("FAB_DialogDownoadDCHexRange");
            dialog.Show();
            // The bounds are assigned before the endpoints, so the limits start out equal to the
            // initial range.
            dialog.MinAddress = startAddress;
            dialog.MaxAddress = endAddress;
            dialog.SetStartAddress(startAddress);
            dialog.SetEndAddress(endAddress);
            dialog.bodyText.text += $"\n\nMin Start Address {startAddress}({startAddress:X2})" 
                                 + $"\nMax End Address {endAddress}({endAddress:X2})";
            
            // OK passes the dialog itself so the callback can read StartAddress and EndAddress;
            // the dialog is hidden only after the callback returns.
            dialog.buttonSection.affirmativeButton.buttonObject.onClick.AddListener(() =>
            {
                Debug.Log($"Start Address Affirmative Button {dialog.StartAddress}({dialog.StartAddress:X2})");
                onOk?.Invoke(dialog);
                dialog.Hide();
            });
            dialog.buttonSection.dismissiveButton.buttonObject.onClick.AddListener(() =>
            {
                Debug.Log("Start Address Dismissive Button");
                onCancel?.Invoke();
                dialog.Hide();
            });

            return dialog;
        }
    }
}
