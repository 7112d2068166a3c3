/*
 * Initialize copies the model into the row once, so later changes to the model do not show until
 * Initialize runs again. Pointer clicks and submit events both go to OnSubmit. OnSubmit runs the
 * model's own onOptionSelected and then the list's callback.
 */
using System;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList
{
    /// <summary>
    /// Row view for one device found by a scan: its name, state and signal; a click selects it.
    /// </summary>
    public class DiscoveredDeviceComponent : MonoBehaviour, IPointerClickHandler, ISubmitHandler, Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList.IListComponent<DiscoveredDeviceModel>
    {
        [SerializeField] private Text _diveComputerName;
        [SerializeField] private Text _deviceState;
        [SerializeField] private ImageIconBarSignalStrengthWidget _signalStrength;

        /// <summary>
        /// Kept so the same model can be handed back on selection.
        /// </summary>
        private DiscoveredDeviceModel _model;
        private Action<DiscoveredDeviceModel> _onSelected;

        public DiscoveredDeviceModel DiscoveredDeviceModel => _model;

        public void Initialize(DiscoveredDeviceModel model, Action<DiscoveredDeviceModel> onSelected)
        {
            _model = model;
            _onSelected = onSelected;
            _diveComputerName.text = model.diveComputerText;
            _deviceState.text = model.DeviceState;
            _signalStrength.SetSignalIconStrength(model.SignalStrength);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click reuses the submit path, so mouse and navigation selection behave the same.
            OnSubmit(eventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            // The model's callback runs before the list's; either may be null.
            _model.onOptionSelected?.Invoke();
            _onSelected?.Invoke(_model);
        }
    }
}
