/*
 * Contract for a command-line transport that is handed a connection, sends command strings and
 * signals when a command completes.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    interface IDeviceTransport : ILinkStatusDispatcher
    {
        event EventHandler CommandComplete;
        void SendCommand(string commandLine);

        IDeviceConnection deviceConnection { set; }
    }
}
