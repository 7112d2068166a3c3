/*
 * Shows one legacy DiveComputer's description and serial number, and passes its connect and remove
 * buttons on to two public callbacks. Assigning the DiveComputer property refreshes both texts at
 * once. The callbacks are read when a button is clicked, so they can be set or replaced after
 * Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.Legacy
{
    using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;

    /// <summary>
    /// The selected dive computer of the legacy import window: its name and serial number, with
    /// connect and remove buttons.
    /// </summary>
    public class DiveComputerStatusUI : MonoBehaviour
    {
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _serialNumberText;
        [SerializeField] private Button _connectButton;
        [SerializeField] private Button _removeButton;

        public Action onConnectButtonPressed;
        public Action onRemoveButtonPressed;

        private DiveComputer _diveComputer;

        public DiveComputer DiveComputer
        {
            get => _diveComputer;
            set
            {
                _diveComputer = value;
                // A null computer, or a null description or serial number, shows as an empty text.
                _nameText.text = value?.Description ?? "";
                _serialNumberText.text = value?.SerialNumber ?? "";
            }
        }

        private void Awake()
        {
            _connectButton.onClick.AddListener(() => onConnectButtonPressed?.Invoke());
            _removeButton.onClick.AddListener(() => onRemoveButtonPressed?.Invoke());
        }

        public void SetActive(bool active)
        {
            // Hides or shows the whole panel.
            gameObject.SetActive(active);
        }
    }
}
