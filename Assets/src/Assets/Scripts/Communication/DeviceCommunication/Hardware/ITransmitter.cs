/*
 * Declares radio transmitter status: query one transmitter by type, list them all, or get notified
 * when a state changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.Hardware
{
    public interface ITransmitter
    {
        event EventHandler<TransmitterState> TransmitterStateChanged;
        Task<TransmitterState> GetTransmitterState(int TransmitterType);
        Task<List<TransmitterState>> EnumerateTransmitters();
    }
}
