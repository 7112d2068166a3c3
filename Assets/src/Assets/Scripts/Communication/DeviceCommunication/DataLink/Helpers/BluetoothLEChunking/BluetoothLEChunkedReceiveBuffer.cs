/*
 * Rebuilds a message from Bluetooth LE chunks. In each chunk, byte 0 is read as the frame number,
 * byte 1 as the total, and the remaining bytes as payload. Frame 0 starts a new buffer and marks
 * it complete right away, and later frames append their payload to it. Data returns an empty array
 * until Complete is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.BluetoothLEChunking
{
    public class BluetoothLEChunkedReceiveBuffer
    {
        private bool _complete;
        public const int HEADER_FRAMES_LENGTH = 2;
        private List<byte> _bt_receiveDataBuffer = new List<byte>();

        public bool Complete => _complete;

        public byte[] Data
        {
            get
            {
                if (!Complete)
                {
                    return new byte[0];
                }

                return _bt_receiveDataBuffer.ToArray();
            }
        }

        /// <summary>
        /// Chunks must be at least 2 bytes long, or the header read and payload sizing fail. For
        /// example, [0, 3, 10, 11] resets the buffer to [10, 11] and sets Complete.
        /// </summary>
        public void OnData(byte[] data)
        {
            byte frameNumber = data[0];
            byte totalFrames = data[1];
            byte[] payload = new byte[data.Length - HEADER_FRAMES_LENGTH];

            // Copies everything after the two header bytes. A header-only chunk gives an empty
            // payload.
            Array.Copy(data, HEADER_FRAMES_LENGTH, payload, 0, data.Length - HEADER_FRAMES_LENGTH);

            // (Re)initialize
            if (frameNumber == 0)
            {
                _bt_receiveDataBuffer = new List<byte>();

                foreach (byte b in payload)
                {
                    _bt_receiveDataBuffer.Add(b);
                }

                _complete = true;
            }
            else if (_bt_receiveDataBuffer != null)
            {
                foreach (byte b in payload)
                {
                    _bt_receiveDataBuffer.Add(b);
                }
            }

            // I think this is checking that we've received the expected number of packets
            if (frameNumber == (totalFrames + 1))
            {
                // For example, frameNumber 4 with totalFrames 3 sets Complete. Complete is never
                // set back to false by a later non-zero frame.
                _complete = true;
            }
        }

    }
}
