/*
 * Event set shared by connections and transports for reporting link information, link errors and
 * transfer progress to listeners.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public interface ILinkStatusDispatcher
    {
        event EventHandler<LinkStatusInfoEventArgs> LinkStatusInfo;
        event EventHandler<LinkStatusErrorEventArgs> LinkStatusError;
        event EventHandler<TransferProgressEventArgs> TransferProgress;
    }
}
