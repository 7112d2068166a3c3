/*
 * Turns dive computer connection and command-queue events into on-screen notifications and
 * platform toasts. The constructor subscribes to connection-controller and stored-device events.
 * When a device is reported connected, its agent's response relay and command queue are hooked,
 * guarded by the agent's NotifInitialized flag. Command start and completion are routed by
 * SubjectId to handlers that create, update or release notifications. Notifications live in
 * _notifications, keyed by the bare device id for connection messages or by device id plus
 * SubjectId for transfers. _downloadTransferUpdates and _currentlyTransferring track log-download
 * state per device.
 */
using ezobjectpools;
using LitMotion;
using QuabeRix.App.CommonTools.ScriptableObjects;
using QuabeRix.Mediation.CommandPattern;
using QuabeRix.Modules.DiveComputer.Bluetooth.Connection;
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Modules.DiveComputer.Persistence;
using QuabeRix.TELBETEC.Widgets.Notification;
using RalbeVia;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.LanguageSource;
using I2.Loc;
using Assets.Scripts.Platform;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using CachedLinkedDevice = QuabeRix.Modules.DiveComputer.Persistence.CachedLinkedDevice;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;


namespace QuabeRix.Modules.DiveComputer.Controllers
{
    using ICommand = QuabeRix.Mediation.CommandPattern.ICommand;
    public class DCNotifier
    {
        private readonly NotificationController _notifier;
        private readonly DeviceConnectionController _deviceConnectionController;
        private readonly DCAgentController _dcAgentContainerController;
        private readonly ImageLibrarySo _imageLibrary;

        // Maps
        private readonly Dictionary<string, Notification> _notifications = new Dictionary<string, Notification>();
        /// <summary>
        /// Count-changed handlers stored per download key, so DetachDiveUpdater can unsubscribe the
        /// same delegate instance that was added; a new lambda would not match on removal.
        /// </summary>
        private readonly Dictionary<string, Action> _downloadTransferUpdates = new Dictionary<string, Action>();
        /// <summary>
        /// Device ids whose log download notification is already set up; this stops a later
        /// download command on the same device from re-subscribing the count handler and resetting
        /// the label.
        /// </summary>
        private readonly List<string> _currentlyTransferring = new List<string>();

        // Notification constructor
        public DCNotifier(NotificationController toastScroller, DCAgentController dcAgentContainerController
            , DeviceConnectionController deviceConnectionController, ImageLibrarySo imageLibrary)
        {
            _notifier = toastScroller;
            _deviceConnectionController = deviceConnectionController;
            _dcAgentContainerController = dcAgentContainerController;
            _imageLibrary = imageLibrary;

            // Subscribing here means each DCNotifier binds once at construction; calling
            // BindEvents again would add duplicate handlers and show every notification twice.
            BindEvents();
        }
        //Bind
        public void BindEvents()
        {
            // Bind to connection events
            _deviceConnectionController.onStartConnection += OnConnectionHelperStart;
            // Both the updated and the added stored-device events count as a successful
            // connection, so either one shows the connected notice and wires up the agent.
            StoredDiveComputerController.OnStoredDiveComputerUpdated += OnConnectionHelperConnected;
            StoredDiveComputerController.OnStoredDiveComputerAdded += OnConnectionHelperConnected;
            DiveComputerCustomize.DCUnlockCodeSentSuccessfully += OnUnlockSuccess;

            _deviceConnectionController.onDisconnected += OnConnectionHelperDisconnected;
            // Failed connections go straight to NotiError, which shows the error code with a
            // tappable detail popup.
            _deviceConnectionController.onFailedConnection += NotiError;

        }
        //Connection helper start
        private void OnConnectionHelperStart(string deviceId, int connectionType)
        {
            // Devices without an agent model are ignored, so no connecting notice appears for
            // them.
            var dcAgent = _dcAgentContainerController.GetModelByDeviceId(deviceId);
            if (dcAgent == null) return;
            // Inserts a line break just before the {0} placeholder of the localized text, so the
            // device name lands on its own line; "Connecting to {0}" becomes "Connecting to ", a
            // newline, then the name.
            var notiText = string.Format(ScriptLocalization.dc_bt.f_connecting_to_0.Insert(ScriptLocalization.dc_bt.f_connecting_to_0.IndexOf("{0}"),Environment.NewLine), dcAgent.CustomOrDefaultName);
            var image = _imageLibrary.Get(dcAgent.CachedLinkedDevice.DeviceName);
            var notification = _notifier.Show(notiText, image);
            notification.ReleaseIn(5000);
            // Stored under the bare device id so the connected and disconnected handlers can find
            // this connecting notification.
            _notifications[deviceId] = notification;
        }

        private void OnConnectionHelperConnected(CachedLinkedDevice cld)
        {

         Debug.Log("OnConnectionHelperConnected");
            DCDeviceAgent dcAgent = _dcAgentContainerController.GetModelByDeviceId(cld.DeviceID);
            if (dcAgent == null) return;
            // Drops the connecting notification's map entry; that notification was already set to
            // release 5000 ms after it was shown.
            _notifications.TryGetValue(cld.DeviceID, out Notification connectingNotification);
            _notifications.Remove(cld.DeviceID);
            var notiText = string.Format(ScriptLocalization.dc_bt.f_dc_connected_confirmation_title_0 +  Environment.NewLine, dcAgent.CustomOrDefaultName);
            var image = _imageLibrary.Get(dcAgent.CachedLinkedDevice.DeviceName);

            var notification = _notifier.Show(notiText, image);
            notification.ReleaseIn(4000);
            PlatformToastHelper.ShowToast(ScriptLocalization.dc_bt.dc_connected, true);
            // The flag on the agent makes these subscriptions happen once per agent; without it,
            // each later connected event for the same device would add another set of handlers and
            // duplicate every command notification.
            if (!dcAgent.NotifInitialized)
            {
                dcAgent.ConnectionRelay.OnReportDiveComputerResponse += DiveComputerResponse;

                // The lambdas capture dcAgent so the handlers know which device a command belongs
                // to; because they are anonymous, they cannot be unsubscribed later.
                dcAgent.DCCommandQ.OnStartCommand += e => { DiveComputerCommandNotifOnStart(dcAgent, e); };
                dcAgent.DCCommandQ.OnCommandComplete += e => { DiveComputerCommandNotifEnd(dcAgent, e); };
                dcAgent.NotifInitialized = true;
            }
           
        }

  

        private void OnConnectionHelperDisconnected(ConnectedOneTimeDevice device, DisconnectResult result)
        {
            // Without an active user account, no disconnect notice is shown.
            if (!UserAccountsPersistence.HasActiveUser) return;
            DCDeviceAgent dcAgent = _dcAgentContainerController.GetModelByDeviceId(device.DeviceId);
            if (dcAgent == null) return;

            _notifications.TryGetValue(device.DeviceId, out Notification connectingNotification);
            // A connecting notification still in the map is cut to 1000 ms so it does not linger
            // beside the disconnect notice.
            connectingNotification?.ReleaseIn(1000);

            var notiText = ScriptLocalization.dc_bt.dc_disconnected + "\n" + dcAgent.CustomOrDefaultName;
            var image = _imageLibrary.Get(dcAgent.CachedLinkedDevice.DeviceName);
            var notification = _notifier.Show(notiText, image);
            notification.ReleaseIn(5000);
            PlatformToastHelper.ShowToast(ScriptLocalization.dc_bt.dc_disconnected, true);
        }

    

        // Command Added
        private void DiveComputerCommandNotifOnStart(DCDeviceAgent dcAgent, ICommand command)
        {
            var eventCommand = command.SubjectId;
            // Log downloads share one counted notification, plain actions get a timed message, and
            // firmware and startup image transfers get a progress notification; any other
            // SubjectId shows nothing.
            switch (eventCommand)
            {
                case "DOWNLOAD_DIAG_LOG":
                case "DOWNLOAD_LOG":
                    DiveComputerDownloadTransferStart(dcAgent);
                    break;
                case "ENABLE_AI":
                case "REVERT_STARTUP_IMAGE":
                case "DOWNLOAD_STARTUP_TEXT":
                    DisplayAction(dcAgent, command);
                    break;
                case "DOWNLOAD_FIRMWARE":
                case "DOWNLOAD_STARTUP_IMAGE":
                    DiveComputerStartTransferUpdate(dcAgent);
                    break;
               

            }
        }

        // Command Removed
        private void DiveComputerCommandNotifEnd(DCDeviceAgent dcAgent, ICommand command)
        {
            var eventCommand = command.SubjectId;
            // Individual log download commands only detach the progress slider, while the
            // LOGS_COMPLETE, DIAG_LOGS_COMPLETE and CLEAR markers tear down the whole download
            // notification.
            switch (eventCommand)
            {
                case "DOWNLOAD_DIAG_LOG":
                case "DOWNLOAD_LOG":
                    DiveComputerDownloadDetach(dcAgent);
                    break;
                case "DOWNLOAD_LOGS_COMPLETE":
                case "DOWNLOAD_DIAG_LOGS_COMPLETE":
                case "CLEAR":
                    ReleaseDownloadTransfers(dcAgent);
                    break;
                case "DOWNLOAD_FIRMWARE":
                case "DOWNLOAD_STARTUP_IMAGE":
                    DiveComputerEndTransferUpdate(dcAgent);
                    break;
            }
        }

        // Will be happening when an unlock code was sent to a dc
        private void OnUnlockSuccess()
        {
            var notiText = ScriptLocalization.dive_computer.unlock + "\n" + ScriptLocalization.common.success;
            _notifier.Show(notiText, "").ReleaseIn(5000);
        }

        //Accept code display strings for events that need to just display the start of the action
        private void DisplayAction(DCDeviceAgent dcAgent, ICommand command)
        {

            // The text is looked up in CommandEvent.CommandDisplayStrings by SubjectId, and the
            // notification releases itself after 7000 ms.
            var notiString = CommandEvent.CommandDisplayStrings[command.SubjectId];
            var image = _imageLibrary.Get(dcAgent.CachedLinkedDevice.DeviceName);
            var notification = _notifier.Show(notiString, image);

            notification.ReleaseIn(7000);
        }
        private void DiveComputerDownloadTransferStart(DCDeviceAgent dcAgent)
        {
            var command = dcAgent.DCCommandQ.CurrentCommand();
            // The key is device id plus SubjectId: "A1" and "DOWNLOAD_LOG" give "A1DOWNLOAD_LOG",
            // so diag log downloads on the same device get a separate notification.
            var key = dcAgent.DeviceId + command.SubjectId;
            var exists = _notifications.TryGetValue(key, out Notification notification);

            // Counts queued commands with this SubjectId; with 3 queued, the content reads the
            // localized "remaining" followed by ": 3".
            var numCommands = dcAgent.DCCommandQ.GetNumCommandsWithId(command.SubjectId);
            var buff = ScriptLocalization.common.remaining + string.Format(": {0}", numCommands);

            // The first download command creates the notification, and later ones reuse it, so one
            // notification covers the whole batch.
            if (!exists)
            {
                var image = _imageLibrary.Get(dcAgent.CachedLinkedDevice.DeviceName);
                var ttl = ScriptLocalization.dc_bt.download_dives;
                notification = _notifier.Show(ttl, image);
                _notifications[key] = notification;
            }
            // Only the first download per device attaches the count-changed handler and shows the
            // view; the device id stays listed until DisconnectAndReleaseNoti removes it.
            if (!_currentlyTransferring.Contains(dcAgent.DeviceId))
            {
                notification.Content.Label = ScriptLocalization.dc_bt.download_dives;
                var cmdCountChangeAction = new Action(() => { UpdateDiveLogCount(dcAgent, command); });
                dcAgent.DCCommandQ.OnCommandCountChanged += cmdCountChangeAction;
                _downloadTransferUpdates[key] = cmdCountChangeAction;
                notification.View.Value.gameObject.SetActive(true);
                _currentlyTransferring.Add(dcAgent.DeviceId);
            }
            notification.Content.Value = buff;
            notification.SetActiveIcon();

            notification.Update();
            // Progress is subscribed at each download start and removed by
            // DiveComputerDownloadDetach at each command's end, keeping the slider tied to the
            // running command.
            dcAgent.ConnectionRelay.OnDCTransferProgress += notification.Slider.SetProgress;
        }
        /// <summary>
        /// Runs on every queue count change, using the command captured at subscription to rebuild
        /// the key; it returns without effect once the notification is gone.
        /// </summary>
        private void UpdateDiveLogCount(DCDeviceAgent dcAgent, ICommand command)
        {
            var key = dcAgent.DeviceId + command.SubjectId;
            var exists = _notifications.TryGetValue(key, out Notification notification);

            if (!exists) return;
            var numCommands = dcAgent.DCCommandQ.GetNumCommandsWithId(command.SubjectId);
            var buff = ScriptLocalization.common.remaining + string.Format(": {0}", numCommands);
            notification.Content.Value = buff;
            notification.Update();
        }

        /// <summary>
        /// Only the progress slider is unsubscribed; the notification stays up for the next
        /// download command in the batch.
        /// </summary>
        private void DiveComputerDownloadDetach(DCDeviceAgent dcAgent)
        {
            var command = dcAgent.DCCommandQ.CurrentCommand();
            var key = dcAgent.DeviceId + command.SubjectId;
            var exists = _notifications.TryGetValue(key, out Notification notification);
            if (!exists) return;
            dcAgent.ConnectionRelay.OnDCTransferProgress -= notification.Slider.SetProgress;
        }

        private void ReleaseDownloadTransfers(DCDeviceAgent dcAgent)
        {
            var command = dcAgent.DCCommandQ.CurrentCommand();
            // CLEAR matches both branches and tears down both the dive log and diag log
            // notifications, while each completion marker tears down only its own kind.
            if (command.SubjectId == "DOWNLOAD_LOGS_COMPLETE" || command.SubjectId == "CLEAR")
            {
                var key = dcAgent.DeviceId + "DOWNLOAD_LOG";
                DetachDiveUpdater(key, dcAgent);
                DisconnectAndReleaseNoti(dcAgent, "DOWNLOAD_LOG");
            }

            if (command.SubjectId == "DOWNLOAD_DIAG_LOGS_COMPLETE" || command.SubjectId == "CLEAR")
            {
                var key = dcAgent.DeviceId + "DOWNLOAD_DIAG_LOG";
                DetachDiveUpdater(key, dcAgent);
                DisconnectAndReleaseNoti(dcAgent, "DOWNLOAD_DIAG_LOG");
            }

            // After a completion marker, DisplayAction shows its display string; CLEAR ends
            // without a message.
            if (string.Equals(command.SubjectId, "CLEAR")) return;
            DisplayAction(dcAgent, command);
        }
        /// <summary>
        /// Unsubscribes the slider, hides and releases the view, then drops the map entry. The
        /// device leaves _currentlyTransferring even when no notification is found, so its next
        /// download starts fresh.
        /// </summary>
        private void DisconnectAndReleaseNoti(DCDeviceAgent dcAgent, string command)
        {
            _currentlyTransferring.Remove(dcAgent.DeviceId);
            var exists = _notifications.TryGetValue(dcAgent.CachedLinkedDevice.DeviceID + command, out Notification notification);
            if (!exists) return;
            dcAgent.ConnectionRelay.OnDCTransferProgress -= notification.Slider.SetProgress;
            notification.View.Value.gameObject.SetActive(false);
            notification.Release.Invoke();
            _notifications.Remove(dcAgent.DeviceId + command);
        }

        /// <summary>
        /// Each firmware or startup image command gets a new notification with no timed release,
        /// overwriting any entry under the same key; DiveComputerEndTransferUpdate releases it.
        /// </summary>
        private void DiveComputerStartTransferUpdate(DCDeviceAgent dcAgent)
        {
            var command = dcAgent.DCCommandQ.CurrentCommand();
            var key = dcAgent.DeviceId + command.SubjectId;


            var notiText = CommandEvent.CommandDisplayStrings[command.SubjectId];
            var image = _imageLibrary.Get(dcAgent.CachedLinkedDevice.DeviceName);

            var notification = _notifier.Show(notiText, image);
            notification.SetActiveIcon();

            notification.Update();
            _notifications[key] = notification;
            // Listen for progress updates & add it to the view
            dcAgent.ConnectionRelay.OnDCTransferProgress += notification.Slider.SetProgress;


        }
        private void DiveComputerEndTransferUpdate(DCDeviceAgent dcAgent)
        {
            Debug.Log("Releasing Transfer Notification");
            var command = dcAgent.DCCommandQ.CurrentCommand();
            var key = dcAgent.DeviceId + command.SubjectId;
            var exists = _notifications.TryGetValue(key, out Notification notification);
            if (!exists) return;
            dcAgent.ConnectionRelay.OnDCTransferProgress -= notification.Slider.SetProgress;
            notification.Release.Invoke();
            _notifications.Remove(key);
        }
        /// <summary>
        /// Removes the key whether or not a handler was stored under it.
        /// </summary>
        private void DetachDiveUpdater(string key, DCDeviceAgent dcAgent)
        {
            var exists = _downloadTransferUpdates.TryGetValue(key, out Action onUpdate);
            if (exists)
            {
                dcAgent.DCCommandQ.OnCommandCountChanged -= onUpdate;
            }
            _downloadTransferUpdates.Remove(key);
        }
        /// <summary>
        /// Successful responses are ignored; only failures produce a notification.
        /// </summary>
        private void DiveComputerResponse(IResponseDTO response)
        {
            if (response.Success)
            {
                return;
            }
            NotiError(response);
        }
        /// <summary>
        /// Puts the error code in the title with the Bluetooth image, a short friendly message as
        /// content, and an error icon; tapping the content opens the full dialogue through
        /// ResponseHandler.GetErrorPopup. No timed release is set.
        /// </summary>
        private void NotiError(IResponseDTO response)
        {
            Debug.LogError(response.ErrorMessage);
            var notification = _notifier.Show(ScriptLocalization.common.error + string.Format(": {0}", response.ErrorCode), "Bluetooth");
            notification.View.Value.gameObject.SetActive(true);
            notification.Content.Value = LanguageBTErrorMessageFriendly.GetShortErrorMessage(response.ErrorCode,response.ErrorMessage);
            notification.SetErrorIcon();
            notification.Content.Action += () => ResponseHandler.GetErrorPopup(response)?.Invoke();

            notification.Update();
        }
    }
}
