using System;
using System.Linq;

namespace DiveCANNetwork.DiveCAN
{
    /// <summary>
    /// One DiveCAN link frame: source, target, length (message type and data), message type, data.
    /// </summary>
    public class DiveCANLinkMessage
    {
        public int SourceAddress { get; }
        public int TargetAddress { get; }
        public int MessageType { get; }
        public byte[] Data { get; }
        public byte[] DataGram { get; }

        public DiveCANLinkMessage(int sourceAddress, int targetAddress, int messageType, byte[] data)
        {
            SourceAddress = sourceAddress;
            TargetAddress = targetAddress;
            MessageType = messageType;
            Data = data ?? new byte[0];
            DataGram = new byte[] { (byte)sourceAddress, (byte)targetAddress, (byte)(Data.Length + 1), (byte)messageType }
                .Concat(Data).ToArray();
        }

        /// <summary>
        /// Returns null when the frame is shorter than its header.
        /// </summary>
        public static DiveCANLinkMessage Parse(byte[] dataGram)
        {
            if (dataGram == null || dataGram.Length < 4)
            {
                return null;
            }
            return new DiveCANLinkMessage(dataGram[0], dataGram[1], dataGram[3], dataGram.Skip(4).ToArray());
        }
    }
}
