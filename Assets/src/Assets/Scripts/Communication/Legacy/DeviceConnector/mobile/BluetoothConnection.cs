/*
 * Drives one dive-computer link through the shared console daemon. Initialize starts a scan, and
 * the daemon's discovery events are re-raised as DeviceDiscovered, recording each device's
 * connection type. ConnectTo uses that type to connect and wraps the result in a link adaptor.
 * From then on Send writes frames and the adaptor's frame-ready event drives reads. Progress and
 * failures reach listeners through ReportStatus as info or error events.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Windows;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Communication.DeviceCommunication.PlatformHelpers.Windows10;
using Assets.Scripts.Communication.Legacy.DeviceConnector.pc;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Daemon;
using SWC_CONSOLE_SCHEMA.Commands;
using UnityEngine;
using DiveComputer = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.mobile
{
    /// <summary>
    /// The legacy link to one dive computer, carried by the console daemon: scan, connect, frames out and in.
    /// </summary>
    public class BluetoothConnection : IBluetoothConnection
    {
        /// <summary>
        /// Sent as the scan command's ConnectionType.
        /// </summary>
        private const int SCAN_TYPE_DONT_CARE = 4;
        /// <summary>
        /// How long each scan, connect and frame read waits for the daemon, in milliseconds (20 s).
        /// </summary>
        private const int TIMEOUT_MS = 20000;
        private static BluetoothConnection m_Instance;
        /// <summary>
        /// Device id to connection type, filled by discovery events. ConnectTo reads it.
        /// </summary>
        private readonly Dictionary<string, int> _connectionTypes = new Dictionary<string, int>();
        private BTDesktopDaemon _daemon;
        /// <summary>
        /// True only when the Daemon getter created the daemon. CloseOwnDaemon disposes only in
        /// that case.
        /// </summary>
        private bool _ownDaemon;
        private ConsoleDaemonDiveComputerDataLinkAdaptor _link;
        /// <summary>
        /// On by default: frames are logged as dash-separated hex until EnableLogging(false).
        /// </summary>
        private bool _logging = true;

        public static BluetoothConnection instance => m_Instance ?? (m_Instance = new BluetoothConnection());

        public event EventHandler DeviceConnected;
        public event EventHandler DeviceDisconnected;
        public event EventHandler<DeviceDiscoveredEvent> DeviceDiscovered;
        public event EventHandler<DataReceivedEventArgs> DataReceived;
        public event EventHandler<LinkStatusInfoEventArgs> LinkStatusInfo;
        public event EventHandler<LinkStatusErrorEventArgs> LinkStatusError;
        public event EventHandler OnBluetoothFailedInitialization;

        /// <summary>
        /// The daemon the app already runs; when none is handed on, the first use starts one of its own.
        /// </summary>
        public BTDesktopDaemon Daemon
        {
            get
            {
                if (_daemon == null)
                {
                    // The setter clears _ownDaemon, so the flag must be set after this assignment
                    // or it would be lost.
                    Daemon = new BTDesktopDaemon(Debug.LogError, Debug.Log);
                    _ownDaemon = true;
                }
                return _daemon;
            }
            set
            {
                _daemon = value;
                _ownDaemon = false;
                // Each assignment subscribes to the daemon being assigned. The connection type is
                // stored before listeners hear of the device, so an immediate ConnectTo finds it.
                _daemon.DeviceDiscovered += (sender, device) =>
                {
                    _connectionTypes[device.Id] = device.ConnectionType;
                    OnFoundPeripheral(device.Id, device.Name, device.ConnectionType.ToString());
                };
            }
        }

        public void OnFoundPeripheral(string address, string name, string service)
        {
            DeviceDiscovered?.Invoke(this, new DeviceDiscoveredEvent { Address = address, Name = name, Service = service });
        }

        /// <summary>
        /// async void: exceptions are caught here because no caller can observe them. A daemon that
        /// fails to start ends in OnBluetoothFailedInitialization.
        /// </summary>
        public async void Initialize(DiveComputer dc = null)
        {
            try
            {
                ReportStatus(false, LinkStatusCode.SCANNING, "Scanning");
                var receipt = Daemon.SendCommand(new ScanCommand { CommandName = "scan", ConnectionType = SCAN_TYPE_DONT_CARE });
                var result = await Daemon.ExpectResponse<ScanForDevicesResult>(TIMEOUT_MS, receipt);
                // A timed-out scan arrives here too, as Success false with the daemon timeout
                // message.
                if (!result.Success)
                {
                    ReportStatus(true, LinkStatusCode.SCAN_ERROR, result.ErrorMessage);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                OnBluetoothFailedInitialization?.Invoke(this, EventArgs.Empty);
            }
        }

        public async void ConnectTo(string deviceid)
        {
            ReportStatus(false, LinkStatusCode.CONNECTING, deviceid);
            // An id never seen in discovery leaves connectionType at 0.
            _connectionTypes.TryGetValue(deviceid, out var connectionType);
            var receipt = Daemon.SendCommand(new ConnectCommand { CommandName = "connect", ConnectionType = connectionType, DeviceID = deviceid });
            var result = await Daemon.ExpectResponse<ConnectionResultResponse>(TIMEOUT_MS, receipt);
            if (!result.Success)
            {
                ReportStatus(true, LinkStatusCode.CONNECT_ERROR, result.ErrorMessage);
                return;
            }
            // The adaptor takes the connection type the daemon replied with, not the one that was
            // sent.
            _link = new ConsoleDaemonDiveComputerDataLinkAdaptor(deviceid, result.ConnectionType, Daemon);
            _link.OnFrameReady += OnFrameReady;
            // A disconnect reported by the daemon goes through LinkClosed, the same path an
            // explicit Disconnect takes.
            _link.OnDeviceDisconnected += (sender, id) => LinkClosed();
            ReportStatus(false, LinkStatusCode.CONNECTED_DIVE_CAN, deviceid);
            DeviceConnected?.Invoke(this, EventArgs.Empty);
        }

        private async void OnFrameReady(object sender, EventArgs e)
        {
            // Taken before the await, so the read targets the link that raised the event even if
            // _link is cleared meanwhile.
            var link = _link;
            var frame = await link.readFrameAsync(TIMEOUT_MS);
            if (!frame.Success)
            {
                ReportStatus(true, LinkStatusCode.RECEIVE_ERROR, frame.ErrorMessage);
                return;
            }
            if (_logging)
            {
                Debug.Log("BluetoothConnection < " + BitConverter.ToString(frame.Data));
            }
            DataReceived?.Invoke(this, new DataReceivedEventArgs(frame.Data));
        }

        public async void Send(byte[] data)
        {
            if (_link == null)
            {
                // Sending with no link only reports an error; nothing is written to the daemon.
                ReportStatus(true, (int) LinkstatusErrorCode.WriteNotSupported, "Not connected");
                return;
            }
            if (_logging)
            {
                Debug.Log("BluetoothConnection > " + BitConverter.ToString(data));
            }
            var result = await _link.SendAsync(data);
            if (!result.Success)
            {
                ReportStatus(true, LinkStatusCode.SEND_ERROR, result.ErrorMessage);
            }
        }

        public async void Disconnect(Action OnSuccess = null)
        {
            // No daemon was ever started or handed on, so there is nothing to stop.
            if (_daemon == null)
            {
                OnSuccess?.Invoke();
                return;
            }
            if (_link == null)
            {
                // With no link, a scan may still be running. stopscan is sent without waiting for
                // a reply and success is reported at once.
                _daemon.SendCommand(new Command { CommandName = "stopscan" });
                OnSuccess?.Invoke();
                return;
            }
            await _link.Disconnect();
            LinkClosed();
            OnSuccess?.Invoke();
        }

        private void LinkClosed()
        {
            // Guards against a second run when the daemon's disconnect event and an explicit
            // Disconnect both arrive, so the status and DeviceDisconnected fire only once.
            if (_link == null)
            {
                return;
            }
            _link = null;
            ReportStatus(false, LinkStatusCode.DIVE_COMPUTER_DISCONNECTED, "Disconnected");
            DeviceDisconnected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops the daemon only when this connection started it; a daemon handed on by the app stays.
        /// </summary>
        public void CloseOwnDaemon()
        {
            if (_ownDaemon)
            {
                // The link rides on this daemon, so it is dropped along with it. The next use of
                // Daemon starts a fresh one.
                _daemon.Dispose();
                _daemon = null;
                _link = null;
            }
        }

        public void ReportStatus(bool isError, int code, string text)
        {
            if (isError)
            {
                LinkStatusError?.Invoke(this, new LinkStatusErrorEventArgs(code, text));
            }
            else
            {
                // Info events carry the code and text joined by a comma: code 7 with text "abc"
                // becomes "7,abc".
                LinkStatusInfo?.Invoke(this, new LinkStatusInfoEventArgs(code + "," + text));
            }
        }

        public void EnableLogging(bool enable)
        {
            _logging = enable;
        }

        /// <summary>
        /// Only logs the request; no priority is changed over the daemon.
        /// </summary>
        public void ChangeBTLEPriority(int priority, string reason)
        {
            if (_logging)
            {
                Debug.Log($"BluetoothConnection priority {priority}: {reason}");
            }
        }
    }
}
