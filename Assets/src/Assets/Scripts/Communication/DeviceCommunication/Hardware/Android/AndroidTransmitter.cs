/*
 * Android side of the transmitter contract, plus a Java proxy that turns native state-change
 * callbacks into C# transmitter states. The transmitter itself answers from fixed values: a single
 * internal classic-BT antenna that is always reported functional.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using UnityEngine;

namespace Assets.Scripts.Communication.DeviceCommunication.Hardware.Android
{
    public class AndroidTransmitter : ITransmitter
    {
        private static AndroidJavaObject _nativeTransmitter;
        public event EventHandler<TransmitterState> TransmitterStateChanged;
        private TransmitterStateCallback _stateCallback;

        public AndroidTransmitter()
        {
        }
        

        public async Task<List<TransmitterState>> EnumerateTransmitters()
        {
            return  new List<TransmitterState>(){new TransmitterState(){TransmitterType = TransmitterType.InternalAntennaClassicBT, TransmitterStatus = TransmitterStatus.CommunicationFunctional}};
        }
        /// <summary>
        /// Echoes whichever type is requested with a functional status, so no type is reported as
        /// not found.
        /// </summary>
        public async Task<TransmitterState> GetTransmitterState(int TransmitterType)
        {
            return new TransmitterState(){TransmitterType = TransmitterType, TransmitterStatus = TransmitterStatus.CommunicationFunctional};
        }

    }

    /// <summary>
    /// Unity routes calls made on the Java interface named in the base constructor to the C# method
    /// of the same name, here OnStateChanged.
    /// </summary>
    public class TransmitterStateCallback : AndroidJavaProxy
    {
        private readonly Action<TransmitterState> _onTransmitterStateChange;

        public TransmitterStateCallback(Action<TransmitterState> onTransmitterStateChange) : base("com.shearwater.swc.transmitter.ITransmitterStateCallback")
        {
            _onTransmitterStateChange = onTransmitterStateChange;
        }

        public void OnStateChanged(AndroidJavaObject state)
        {
            // The Java state object is converted to the C# DTO before the null-checked callback
            // runs, so the conversion happens even when no callback was given.
            var deserialized = state.ToCSharpDto<TransmitterState>();
            _onTransmitterStateChange?.Invoke(deserialized);
        }
    }
}
