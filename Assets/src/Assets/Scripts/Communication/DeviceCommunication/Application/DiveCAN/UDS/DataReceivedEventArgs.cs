using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    /// <summary>
    /// A chunk of bytes as it came off the Bluetooth link, not yet framed.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public byte[] Data { get; set; }

        public DataReceivedEventArgs(byte[] data)
        {
            Data = data;
        }
    }
}
