/*
 * In-memory transmitter that holds the state of one internal classic-BT antenna. Callers can
 * replace that state, and it raises TransmitterStateChanged when they do.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.Hardware.Mock
{
    public class MockTransmitter : ITransmitter
    {
        private TransmitterState _transmitterState = new TransmitterState
        {
            TransmitterStatus = TransmitterStatus.CommunicationFunctional,
            TransmitterType = TransmitterType.InternalAntennaClassicBT
        };

        public event EventHandler<TransmitterState> TransmitterStateChanged;

        public void ChangeTransmitterState(TransmitterState newState)
        {
            // States for any other transmitter type are dropped silently, with no event.
            if (newState.TransmitterType != TransmitterType.InternalAntennaClassicBT) return;
            _transmitterState = newState;
            TransmitterStateChanged?.Invoke(this, _transmitterState);
        }
        
        public async Task<List<TransmitterState>> EnumerateTransmitters()
        {
            // Builds the single-entry list through GetTransmitterState, so it reflects the latest
            // ChangeTransmitterState.
            return new List<TransmitterState>(){await GetTransmitterState(TransmitterType.InternalAntennaClassicBT)};
        }

        public async Task<TransmitterState> GetTransmitterState(int transmitterType)
        {
            // Only the classic-BT type gets the stored state. Any other type value gets a new
            // TransmitterNotFound state for that type.
            if (transmitterType == TransmitterType.InternalAntennaClassicBT) return _transmitterState;
            return new TransmitterState()
            {
                TransmitterType = transmitterType,
                TransmitterStatus = TransmitterStatus.TransmitterNotFound
            };
        }
    }
}
