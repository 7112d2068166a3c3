/*
 * A Unity view for a device scanning panel: a toggle and progress indicator for the scan, a list
 * of discovered devices and a list of linked devices whose panel subtitle counts connected
 * entries. Initialize must run first, since it stores the controller's callbacks and passes the
 * selection callbacks to both lists. Toggle changes only ask the controller to start or stop
 * scanning; the shown scan state changes only when the controller answers with ShowScanEnabled or
 * ShowScanDisabled. Many public methods are async void and await WaitForEndOfFrame, so their UI
 * changes land at the end of the current frame rather than during the call.
 */
#nullable enable
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList;
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.UI.GUI.Mobile.Details;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel
{
    public class ScanningPanelView : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private GameObject progressIndicator;
        [SerializeField]
        private DiscoDevicesList _discoveredDevicesList;
        [SerializeField]
        private PanelToggle _linkedDevicesPanelToggle;
        [SerializeField]
        private LnkedDevsList? _linkedDevicesList;


        private Action _onStartScanAction = default!;
        private Action _onStopScanAction = default!;
        /// <summary>
        /// Holds the scan state last shown by ShowScanEnabled or ShowScanDisabled; OnToggleChanged
        /// compares against it so the toggle's own change events do not trigger the callbacks
        /// twice.
        /// </summary>
        private bool _scan_enabled;
        private Action<DiscoveredDeviceModel> _onDeviceSelectedAction = default!;
        private Action<LinkedDeviceModel> _onLinkedDeviceSelectedAction = default!;

        public void Initialize(
            Action<DiscoveredDeviceModel> onDeviceSelectedAction,
            Action<LinkedDeviceModel> onLinkedDeviceSelectedAction,
            Action onStartScanAction,
            Action onStopScanAction)
        {
            _onDeviceSelectedAction = onDeviceSelectedAction;
            _onLinkedDeviceSelectedAction = onLinkedDeviceSelectedAction;
            _onStartScanAction = onStartScanAction;
            _onStopScanAction = onStopScanAction;
            // The toggle is optional; without one, scans can only start through OnToggleChanged
            // called from elsewhere.
            toggle?.onValueChanged?.AddListener(OnToggleValueChanged);
            _discoveredDevicesList.Initialize(_onDeviceSelectedAction);
            _linkedDevicesList?.Initialize(_onLinkedDeviceSelectedAction);
        }



        public async void Open()
        {
            await new WaitForEndOfFrame();
            gameObject.SetActive(true);
        }


        public async void Close()
        {
            // Hides the panel first, then asks the controller to stop scanning, so closing always
            // ends a running scan.
            await new WaitForEndOfFrame();
            gameObject.SetActive(false);
            _onStopScanAction?.Invoke();
        }


        public void OnToggleChanged(bool toggleEnabled)
        {
            // Setting toggle.isOn in ShowScanEnabled or ShowScanDisabled fires this handler again;
            // since _scan_enabled is set before isOn, that echo returns here. Example: the user
            // switches on while _scan_enabled is false, so the start callback runs, but
            // _scan_enabled stays false until the controller calls ShowScanEnabled.
            if (toggleEnabled == _scan_enabled)
            {
                return;
            }
            else if (toggleEnabled == true)
            {
                _onStartScanAction?.Invoke();
            }
            else
            {
                _onStopScanAction?.Invoke();
            }
        }

        public async void ShowScanEnabled()
        {
            await new WaitForEndOfFrame();
            _scan_enabled = true;
            // The discovered list is emptied only when a scan starts, so devices from the last
            // scan stay listed after it stops.
            _discoveredDevicesList.Clear();
            if (progressIndicator != null)
            {
                progressIndicator.SetActive(_scan_enabled);
            }

            if (toggle != null)
            {
                toggle.isOn = true;
            }
        }

        public async void ShowScanDisabled()
        {
            await new WaitForEndOfFrame();
            _scan_enabled = false;
            if (progressIndicator != null)
            {
                progressIndicator.SetActive(_scan_enabled);
            }

            if (toggle != null)
            {
                toggle.isOn = false;
            }
        }

        public async void AddDiscoveredDevice(DiscoveredDeviceModel btDevicePanelData)
        {
            await new WaitForEndOfFrame();
            // The device id is the key used later by UpdateDevice, Remove and GetComponentFor.
            _discoveredDevicesList.Add(btDevicePanelData, btDevicePanelData.deviceId);
        }

        public async void UpdateDiscoveredDevice(DiscoveredDeviceModel btDevicePanelData)
        {
            await new WaitForEndOfFrame();
            _discoveredDevicesList.UpdateDevice(btDevicePanelData, btDevicePanelData.deviceId);
        }

        public async void RemoveDiscoveredDevice(DiscoveredDeviceModel btDevicePanelData)
        {
            await new WaitForEndOfFrame();
            _discoveredDevicesList.Remove(btDevicePanelData.deviceId);
        }

        public void DeviceDisconnected(string deviceId)
        {
            // Ids not in the discovered list are ignored.
            DiscoveredDeviceModel? deviceModel = _discoveredDevicesList.GetComponentFor(deviceId)?.DiscoveredDeviceModel;
            if(deviceModel == null)
            {
                return;
            }
            // The state text is written into the item's own model, then UpdateDevice redraws the
            // item from it.
            deviceModel.DeviceState = "Disconnected";
            _discoveredDevicesList.UpdateDevice(deviceModel, deviceModel.deviceId);
        }

        public async void ShowDeviceConnected(string deviceId)
        {
            await new WaitForEndOfFrame();
            DiscoveredDeviceModel? deviceModel = _discoveredDevicesList.GetComponentFor(deviceId)?.DiscoveredDeviceModel;
            if (deviceModel == null)
            {
                return;
            }
            // Changes the model's state text without calling UpdateDevice, unlike
            // DeviceDisconnected.
            deviceModel.DeviceState = "Connected";

        }

        public async void AOBTDeviceConnected(LinkedDeviceModel btDevicePanelData)
        {
            await new WaitForEndOfFrame();
            _linkedDevicesList.UpdateDevice(btDevicePanelData, btDevicePanelData.deviceId);
            updateSubTitle();
        }

        private void updateSubTitle()
        {
            // Counts linked items whose model is Connected over all linked items; with three items
            // of which two are connected the subtitle reads "Connected: 2/3".
            _linkedDevicesPanelToggle.TitleSubText.text = String.Format(
                  "Connected: {0}/{1}",
                  _linkedDevicesList.Items.Count(component => { return component.DiscoveredDeviceModel.Connected; }),
                  _linkedDevicesList.Count);
        }

        public async void AOBTDeviceUpdated(LinkedDeviceModel btDevicePanelData)
        {
            await new WaitForEndOfFrame();
            LogManager.Trace("In update  view: " + btDevicePanelData.deviceId, LogManager.LOGLEVEL.DEBUG);
            _linkedDevicesList.UpdateDevice(btDevicePanelData, btDevicePanelData.deviceId);

            updateSubTitle();
        }

        public void ShowOneTimeConnectFailed(ConnectToDiveComputerResult connectResult)
        {
            // Looks up the discovered item by the result's device id; if none is listed, logs an
            // error and changes nothing.
            DiscoveredDeviceModel? deviceModel = _discoveredDevicesList.GetComponentFor(connectResult.DeviceId)?.DiscoveredDeviceModel;
            if(deviceModel == null)
            {
                LogManager.Trace("Connect failed: Discovered Device Model is null", LogManager.LOGLEVEL.ERROR);
                return;
            }
            // The shown state carries the error code, for example "Connect failed 5" for code 5,
            // while the log also gets the message.
            deviceModel.DeviceState = string.Format("Connect failed {0}", connectResult.ErrorCode);
            LogManager.Trace(String.Format("Could not connect to {0:2X}. {1}: {2}", connectResult.DeviceId, connectResult.ErrorCode, connectResult.ErrorMessage), LogManager.LOGLEVEL.ERROR);
            _discoveredDevicesList.UpdateDevice(deviceModel, deviceModel.deviceId);
        }

        public void OnTransferProgress(LinkedDeviceModel linkedDeviceModel)
        {
            // Copies only the progress fields from the incoming model into the model already held
            // by the linked item, then reuses AOBTDeviceUpdated so the item and subtitle refresh
            // at the end of the frame; unknown ids are ignored.
            LinkedDeviceModel? deviceModel = _linkedDevicesList.GetComponentFor(linkedDeviceModel.deviceId)?.DiscoveredDeviceModel;
            if(deviceModel == null)
            {
                return;
            }
            deviceModel.ProgressStatus = linkedDeviceModel.ProgressStatus;
            deviceModel.Progress = linkedDeviceModel.Progress;
            AOBTDeviceUpdated(deviceModel);
        }

        private void OnToggleValueChanged(bool enabled)
        {
            // Private bridge for the toggle's onValueChanged event, added in Initialize.
            OnToggleChanged(enabled);
        }
    }
}
