/*
 * Lets device connectors keep the Unity app running in the background while a connection attempt
 * is in progress, and report the result. BeginConnectionBackgroundMode saves the current
 * runInBackground setting and forces it on, and EndConnectionBackgroundMode restores the saved
 * value. EmitConnectResult ends background mode before raising DiveComputerConnectResult, so a
 * subclass needs only to call Begin at the start and EmitConnectResult when the attempt finishes.
 */
using System;
using UnityEngine;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection
{
    using Application = UnityEngine.Application;
    /// <summary>
    /// Abstract class that defines a LogAction, the basic EmitConnectResult <c>event</c>, and logs background mode changes during connection.
    /// </summary>
    public abstract class DeviceConnectorBase
    {
        private bool _connectionBackgroundModeEnabled;
        private bool _previousRunInBackground;

        public Action<string> LogAction { get; set; } = _ => { };

        public event EventHandler<ConnectToDiveComputerResult>? DiveComputerConnectResult;

        protected void BeginConnectionBackgroundMode()
        {
            // A repeated Begin call returns here, so the saved value stays the one from before the
            // first call and is not overwritten with the forced true.
            if (_connectionBackgroundModeEnabled)
            {
                return;
            }

            _previousRunInBackground = Application.runInBackground;
            Application.runInBackground = true;
            _connectionBackgroundModeEnabled = true;
            LogAction($"BeginConnectionBackgroundMode(prev={_previousRunInBackground})");
        }

        protected void EndConnectionBackgroundMode()
        {
            if (!_connectionBackgroundModeEnabled)
            {
                return;
            }

            Application.runInBackground = _previousRunInBackground;
            _connectionBackgroundModeEnabled = false;
            LogAction($"EndConnectionBackgroundMode(restored={_previousRunInBackground})");
        }

        protected void EmitConnectResult(ConnectToDiveComputerResult result, object? sender = null)
        {
            EndConnectionBackgroundMode();
            DiveComputerConnectResult?.Invoke(sender ?? this, result);
        }
    }
}
