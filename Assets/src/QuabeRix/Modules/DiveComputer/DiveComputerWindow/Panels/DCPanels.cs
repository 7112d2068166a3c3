/*
 * Coordinates the dive computer screens: it opens a navigator frame, then a list frame and a
 * detail panel inside the navigator's target transform. Further panels (dive log manifest,
 * firmware update, more options, queue, add-computer wizard, dialogs) are parented to that same
 * transform. Shared state ties these together: ShowDiveComputerDualView sets _dcPanelsParent and
 * _desktopPanelNav, ShowDiveComputerList sets _screenviewController, ShowDiveComputerPanel sets
 * _diveComputerPanelView, and later calls reuse them. Connection events from the device controller
 * reselect the connected agent in the list and panel, and a Bluetooth mode change disconnects
 * every known device. InitDiveComputerIMenuView must run before any connection event, since
 * OpenConnectedDevicePanel reads DiveComputerView without a null check.
 */
using System;
using System.Collections.Generic;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Bluetooth.Scanning;
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.Firmware;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.Firmware;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.TELBETEC.Frames;
using QuabeRix.TELBETEC.Widgets.ImageCropper;
using UnityEngine;
using Frame = QuabeRix.TELBETEC.Frames.Frame;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels
{
    public class DCPanels
    {
        private readonly FrameController _frameController;
        private readonly DeviceConnectionController _deviceConnectionController;
        private readonly DCAgentController _dcAgentController;
        private readonly FirmwareCache _firmwareCache;
        private readonly CustomDiveComputerService _customDiveComputerService;
        private readonly DiveComputerDownloadHandlerFactory _downloadHandlerFactory;
        private readonly BluetoothPersistentDeviceDiscover _bluetoothDeviceDiscover;
        public Action<ConnectToDiveComputerResult> OnComputerAdded;
        public Action OnAddDiveComputerCancelled;
        public Action OnPanelOpen;
        public Action OnPanelClose;
        /// <summary>
        /// Delegates supplied by the owner and passed on to child panels: the first removes a
        /// stored dive computer by its long id, and the second returns the stored list.
        /// </summary>
        private readonly Action<long> _forgetStoredDiveComputerAction;
        private readonly Func<StoredDiveComputer[]> _getStoredDiveComputers;
        
        DiveComputerWindowNavigator _desktopPanelNav;
        DiveComputerList.DiveComputerScreenViewController _screenviewController;
        DveComputerView.DiveComputerPanelView _diveComputerPanelView;
        /// <summary>
        /// Last Bluetooth mode seen. It starts at 0, so a first mode-change event carrying 0 is
        /// ignored and disconnects nothing.
        /// </summary>
        int _currentBluetoothMode = 0;
        /// <summary>
        /// Parent transform for child panels, taken from the navigator's Target. It stays null
        /// until ShowDiveComputerDualView runs, so panels opened before that get a null parent.
        /// </summary>
        UnityEngine.RectTransform _dcPanelsParent;

        public DiveComputerIMenuView DiveComputerView;
        

        public DCPanels(
            FrameController frameController,
            DeviceConnectionController deviceConnectionController,
            DCAgentController dcAgentController,
            FirmwareCache firmwareCache,
            DiveComputerDownloadHandlerFactory downloadHandlerFactory,
            CustomDiveComputerService customDiveComputerService,
            BluetoothPersistentDeviceDiscover bluetoothDeviceDiscover,
            Action<long> forgetDiveComputer,
            Func<StoredDiveComputer[]> getPersistentDiveComputers
            )
        {
            _frameController = frameController;
            _deviceConnectionController = deviceConnectionController;
            _dcAgentController = dcAgentController;
            _firmwareCache = firmwareCache;
            _downloadHandlerFactory = downloadHandlerFactory;
            _customDiveComputerService = customDiveComputerService;
            _bluetoothDeviceDiscover = bluetoothDeviceDiscover;
            _forgetStoredDiveComputerAction = forgetDiveComputer;
            _getStoredDiveComputers = getPersistentDiveComputers;

            // From here on, a Bluetooth mode change and each successful connection drive the
            // panels without any call from the owner.
            Settings.blueToothModeChange += OnBluetoothModeChangeCallback;
            _deviceConnectionController.onConnected += OpenConnectedDevicePanel;
        }

        void OnBluetoothModeChangeCallback(int state)
        {
            // Only a real change of mode drops connections: going from 0 to 1 disconnects all
            // known devices, and a second 1 does nothing.
            if (state == _currentBluetoothMode)
            {
                return;
            }

            _currentBluetoothMode = state;
            _deviceConnectionController?.DisconnectAllKnownDevices();
        }

        void OpenConnectedDevicePanel(ConnectToDiveComputerResult result)
        {
            // Connection events update panels only while DiveComputerView reports IsNewToothOpen
            // as true; otherwise the event is dropped.
            if (DiveComputerView.IsNewToothOpen() == false)
                return;

            var agent = _dcAgentController.GetModelByDeviceId(result.DeviceId);
            
            var dcWindow = _frameController.GetFrameFromType<DveComputerView.DiveComputerPanelView>();
            // When no panel frame exists yet, one is created for the agent. Control then
            // continues, so the navigator name and the list selection are updated as well.
            if (dcWindow == null)
            {
                //first connection and we don't have our scene
                ShowDiveComputerPanel(agent);
            }
            
            if (dcWindow != null && !dcWindow.IsVisible()) //frame created, and we are on a different screen
                return;

            // The null-conditional calls let this run before the navigator, list or panel exist;
            // any that are missing are skipped.
            _desktopPanelNav?.SetDiveComputerName(agent.CustomOrDefaultName);

            _screenviewController?.Reload();
            _diveComputerPanelView?.SetDiveComputer(agent);
            _screenviewController?.SetAgentSelected(agent);
        }

        public void ShowDiveComputerPlatform()
        {
            ShowDiveComputerDualView();
            OnPanelOpen?.Invoke();
        }

        public void CloseDiveComputerPlatform()
        {
            // Closes every stacked frame, not only the ones opened here, and then notifies
            // listeners.
            _frameController.CloseEntireStack();
            OnPanelClose?.Invoke();
        }

        private void ShowDiveComputerDualView()
        {
            // Reuses the navigator frame if it is already loaded: an open frame is shown again and
            // a closed one is opened.
            _frameController.GetOrLoad<DiveComputerWindowNavigator>("FAB_Desktop_DiveComputer_DualView", out var frame, out var navigator);
            if(frame.IsOpen())
                frame.Show();
            else
                frame.Open();

            navigator.Init(_frameController);
            
            // The navigator's Target becomes the parent for every panel loaded afterwards, so this
            // must happen before the list and the panel are shown.
            _dcPanelsParent = navigator.Target;
            _desktopPanelNav = navigator;
            
            // The agent can be null when no agents exist; ShowDiveComputerPanel then hides the
            // detail frame.
            var agent = GetAvailableAgent();
            
            ShowDiveComputerList();
            ShowDiveComputerPanel(agent);
        }

        /// <summary>
        /// Chooses the agent to display. It returns null when there are zero agents and the last
        /// connected agent when nothing is connected. Otherwise it returns the agent matching the
        /// first connected device's id.
        /// </summary>
        private DCDeviceAgent GetAvailableAgent()
        {
            if (_dcAgentController.AgentCount == 0)
                return null;

            if (_deviceConnectionController.IsADeviceConnected == false)
                return _dcAgentController.GetLastConnectedAgent();

            return _dcAgentController.GetModelByDeviceId(_deviceConnectionController.FirstConnectedDevice.DeviceId);
        }

        /// <summary>
        /// Unlike the dual view, this opens the detail panel only for a currently connected device
        /// and otherwise leaves it unopened.
        /// </summary>
        private void ShowDiveComputerMobile()
        {
            ShowDiveComputerList();
            if (_deviceConnectionController.IsADeviceConnected)
            {
                var connectedDevice = _deviceConnectionController.FirstConnectedDevice;
                var agent = _dcAgentController.GetModelByDeviceId(connectedDevice.DeviceId);
                ShowDiveComputerPanel(agent);
            }
        }

        private void ShowDiveComputerList()
        {
            _frameController.GetOrLoad("FAB_Desktop_Panel_DiveComputerList", out var diveComputerListFrame,
                out DiveComputerList.DiveComputerScreenViewController diveComputerListScreenView);
            
            // Init runs before Open and Reload, so the list already has its discoverer, services
            // and stored-device source when it first fills.
            diveComputerListScreenView.Init(this, _bluetoothDeviceDiscover, _customDiveComputerService, _dcAgentController, _getStoredDiveComputers);

            diveComputerListFrame.Open();
            diveComputerListScreenView.Reload();
            
            // Kept so that connection events and panel changes can reload the list and mark the
            // selected agent.
            _screenviewController = diveComputerListScreenView;
        }

        public void ShowDiveComputerPanel(DCDeviceAgent dcAgent)
        {
            // Closing the current panel first means each call starts from a closed frame before
            // Init and Open.
            _frameController.Close(
                _frameController.GetFrameFromType<DveComputerView.DiveComputerPanelView>());
            
            //If Desktop we won't have anything set to the parent we target so it will be at root level
            _frameController.GetOrLoad("FAB_Desktop_Panel_DiveComputer", out var frame,
                out DveComputerView.DiveComputerPanelView diveComputerPanelView, _dcPanelsParent);

            // The firmware lookup is passed as a lambda bound to _firmwareCache, so the panel
            // resolves the available firmware for each agent through FirmwareSupportUtil without
            // receiving the cache itself.
            diveComputerPanelView.Init(
                this,
                _customDiveComputerService,
                _downloadHandlerFactory,
                _deviceConnectionController, 
                (agent) => { return FirmwareSupportUtil.GetAvailableFirmware(agent, _firmwareCache); }
            );

            // With no agent, the frame is hidden and the method returns, leaving the stored panel
            // view, the navigator name and the list selection as they were.
            if (dcAgent == null)
            {
                frame.Hide();
                return;
            }

            frame.Open();
            diveComputerPanelView.SetDiveComputer(dcAgent);
            
            _desktopPanelNav?.SetDiveComputerName(dcAgent.CustomOrDefaultName);
            
            // Stored only for a real agent. ShowMore's update callback and connection events use
            // this reference.
            _diveComputerPanelView = diveComputerPanelView;

            _screenviewController?.SetAgentSelected(dcAgent);
        }

        public void ShowDiveLogManifest(DCDeviceAgent dcAgent)
        {
            _frameController.GetOrLoad("FAB_Frame_Desktop_DC_ManifestList", out var frame,
                out DiverLogManifest.DiveLogManifestPanel panel, _dcPanelsParent);

            // frame.Close is handed to the panel so that the panel can close its own frame.
            panel.Init(_downloadHandlerFactory, frame.Close);
            frame.Open();
            panel.SetData(dcAgent);
        }

        public void ShowImageCapture(Action<Texture2D> captureTextureResult)
        {
            var view = _dcPanelsParent;
            var controller = ImageCropperTextureView.Show(view, _frameController);
            // The capture callback forwards the texture first and then closes the cropper, so the
            // caller receives the texture while the cropper is still open.
            controller.OnCapture = (tex) =>
            {
                captureTextureResult.Invoke(tex);
                controller.Close();
            };
        }

        public void ShowCustomizeStartupText(CustomDiveComputerModel customDC, Action<string, string> onUpdateText)
        {
            var diag = MaterialUI.DialogManager.CreateCustomDialog<Customize.StartupTextViewComponent>("FAB_Modal_DiveComputer_StartupText");
            // Only an exact two-part split prefills the fields. A text with one newline fills both
            // fields; a text with no newline or with two newlines leaves both empty.
            var textSplit = customDC.StartupText.Split('\n');
            diag.LineOneText.text = "";
            diag.LineTwoText.text = "";
            if (textSplit.Length == 2)
            {
                diag.LineOneText.text = textSplit[0];
                diag.LineTwoText.text = textSplit[1];
            }

            diag.ConfirmButton.onClick.AddListener(() =>
            {
                // The fields are read at click time, so the caller receives whatever was edited in
                // the dialog.
                onUpdateText.Invoke(diag.LineOneText.text, diag.LineTwoText.text);
            });

            diag.Show();
        }

        public void ShowAddDiveComputer(List<string> existingDiveComputers)
        {
            // No wizard opens while a connection attempt is in progress, and none reopens while
            // its frame is already open.
            if (_deviceConnectionController.IsAttemptingConnection)
                return;

            _frameController.TryGetOrLoad("FAB_Desktop_Panel_AddComputer", out var frame, out DiveComputerAdd.DiveComputerAddWizard wizard, _dcPanelsParent);

            if (frame.IsOpen())
                return;

            wizard.Init(_deviceConnectionController, _bluetoothDeviceDiscover);
            wizard.OnCancelled = OnAddDiveComputerCancelled;
            wizard.OnComputerAdded = (result) =>
            {
                // The wizard reports only a result. The agent is looked up by the result's device
                // id, and its custom model is saved under the linked device's serial number.
                var agent = _dcAgentController.GetModelByDeviceId(result.DeviceId);

                // add manufacturing data to the custom dive computer model
                _customDiveComputerService.AddOrUpdate(agent.CachedLinkedDevice.SerialNumber, agent.CustomDiveComputer);

                // Order matters here: the wizard closes before the panel for the new agent opens,
                // and external listeners are told last.
                frame.Close();
                ShowDiveComputerPanel(agent);
                OnComputerAdded?.Invoke(result);
            };
            
            wizard.SetExistingDeviceIds(existingDiveComputers);
            
            frame.Open();
            // Scanning starts only after the frame is open and all callbacks are wired.
            wizard.StartHighPoweredScan();
        }

        internal void ShowFirmwareUpdate(DCDeviceAgent agent)
        {
            _frameController.GetOrLoad("FAB_Desktop_Panel_DCFirmwareUpdate", out var frame,
                out DiveComputerFirmwareOptions.FirmwareUpdatePanel panel, _dcPanelsParent);
            panel.Init(_firmwareCache, frame.Close);
            frame.Open();
            panel.SetAgent(agent);
        }

        internal void ShowMore(DCDeviceAgent agent)
        {
            // Loaded through FrameInstantiator rather than the frame controller's GetOrLoad, with
            // a new Load call each time this opens.
            FrameInstantiator.Load("FAB_Desktop_Panel_DCMore", out var frame, out DCMore.DCMorePanel panel, _dcPanelsParent);
            panel.Init(agent, this, _customDiveComputerService, frame.Close, _forgetStoredDiveComputerAction, (dcAgent) =>
            {
                // Relies on _diveComputerPanelView having been set by an earlier
                // ShowDiveComputerPanel call with a non-null agent. After changes in the More
                // panel, the callback refreshes the detail panel and the agent's auto-connect
                // subscription.
                _diveComputerPanelView.SetDiveComputer(dcAgent);
                DiveComputerCustomize.UpdateAutoConnectSubscription(dcAgent, _bluetoothDeviceDiscover);
            });
            frame.Open();
        }

        internal void ShowQueue(DCDeviceAgent dcAgent)
        {
            _frameController.GetOrLoad("FAB_Desktop_Panel_DCQueue", out var frame, out QueuePanel.DiveComputerUpcomingQueueDisplay view, _dcPanelsParent);
            view.Init(dcAgent, frame.Close);
            frame.Open();
        }

        public void InitDiveComputerIMenuView(Func<long, List<DiveLog>> getDiveLogs)
        {
            // Creates the menu view from this instance, the dive log lookup and the frame
            // controller; each call replaces the previous view.
            DiveComputerView = new DiveComputerIMenuView(this, getDiveLogs, _frameController);
        }
    }
}
