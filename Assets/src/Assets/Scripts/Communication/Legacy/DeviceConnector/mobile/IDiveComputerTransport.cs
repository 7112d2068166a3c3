/*
 * Declares the mobile transport that carries legacy commands. SendCommand sends one command, while
 * commands collected in CommandQueueCommands are started by BeginUploadCommandQueue. Its events
 * cover command completion, link status, progress, device lists, manifest and dive log downloads,
 * and firmware upload. TransportStateState and GetDeviceList are read-write properties, not
 * methods, holding the transfer stage and the device array.
 */
using Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS;
using Assets.Scripts.Communication.Legacy.DeviceConnector.Commands;
using System;
using System.Collections.Generic;
using DiveCANDeviceVO = QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveCANDeviceVO;

namespace Assets.Scripts.Communication.Legacy.DeviceConnector.mobile
{
    public interface IDiveComputerTransport
    {
        event EventHandler<CommandCompleteEventArgs> CommandComplete;
        event EventHandler<LinkStatusInfoEventArgs> LinkStatusInfo;
        event EventHandler<LinkStatusErrorEventArgs> LinkStatusError;
        event EventHandler<TransferProgressEventArgs> TransferProgress;
        event EventHandler<DeviceListEventArgs> DeviceListReceived;
        event EventHandler OnBuildingManifest;
        event EventHandler OnManifestDownloadComplete;
        event EventHandler<DiveLogDownloadedEventArgs> OnDiveLogDownloadComplete;
        event EventHandler OnDiveLogsDownloadComplete;
        event EventHandler OnFirmwareUploadComplete;

        ConnectorTransferState TransportStateState { get; set; }
        DiveCANDeviceVO[] GetDeviceList { get; set; }
        List<ConnectorCommand> CommandQueueCommands { get; set; }

        void SendCommand(ConnectorCommand commandLine);
        void BeginUploadCommandQueue();
    }
}
