/*
 * Declares the legacy transfer state machine. State records which transfer stage is under way, and
 * commands are queued and then started with BeginUploadCommandQueue. Events mark manifest
 * building, manifest and dive log downloads, received device lists and completed firmware uploads.
 */
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector
{
    public interface ITransferStateMachine
    {
        ConnectorTransferState State { get; set; }

        event EventHandler OnBuildingManifest;
        event EventHandler OnManifestDownloadComplete;
        event EventHandler OnDiveLogsDownloadComplete;
        event EventHandler<DiveLogDownloadedEventArgs> OnDiveLogDownloadComplete;
        event EventHandler<DeviceListEventArgs> OnDeviceListReceived;
        event EventHandler OnFirmwareUploadComplete;

        void QueueCommand(ConnectorCommand command);
        IEnumerable<ConnectorCommand> GetQueuedCommands();
        void BeginUploadCommandQueue(); 

        void Dispose();
    }
}
