/*
 * Splits a payload into Bluetooth LE packets of at most mtuBytes each. Each packet starts with a
 * 2-byte header: byte 0 holds the packet count and byte 1 holds the zero-based packet index. With
 * the default MTU of 20, a 45-byte payload becomes ceil(45/18) = 3 packets of 20, 20 and 11 bytes.
 * An empty payload still gives one header-only packet [1, 0]. Counts and indexes above 255 wrap in
 * the byte casts. A helper formats packets as text for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.BluetoothLEChunking
{
    public static class BluetoothLeChunker
    {
        public const int HEADER_FRAMES_LENGTH = 2;
        public const int DEFAULT_MTU_BYTES = 20;
        public static List<byte[]> ChunkData(byte[] data, int mtuBytes = DEFAULT_MTU_BYTES)
        {
            int numPackets = 1;
            int frameNumber = 0;

            List<byte[]> chunkedData = new List<byte[]>();

            if (data.Length > mtuBytes - HEADER_FRAMES_LENGTH)
            {
                numPackets = (int)Math.Ceiling((float)data.Length / (mtuBytes - HEADER_FRAMES_LENGTH));
            }

            for (int i = 0; i < numPackets; i++)
            {
                int maxPacketSize = mtuBytes - HEADER_FRAMES_LENGTH;
                int currentBytePosition = i * maxPacketSize;
                // The last packet holds only the bytes that remain, so it can be shorter than the
                // MTU.
                byte[] packet = new byte[Math.Min(maxPacketSize, data.Length - currentBytePosition) + HEADER_FRAMES_LENGTH];

                Array.Copy(data, currentBytePosition, packet, HEADER_FRAMES_LENGTH, Math.Min(maxPacketSize, data.Length - currentBytePosition));

                packet[0] = (byte)numPackets;
                packet[1] = (byte)frameNumber;

                frameNumber++;
                chunkedData.Add(packet);
            }

            return chunkedData;
        }

        public static string ChunkDataToOutputString(List<byte[]> data)
        {
            string output = "";
            foreach (var packet in data)
            {
                // Prints each packet as its decimal bytes in square brackets, one packet per line.
                output += "[" + String.Join(",", packet) + "]\n";
            }
            return output;
        }
    }
}
