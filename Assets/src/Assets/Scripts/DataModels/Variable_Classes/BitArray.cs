/*
 * Reads and writes bits most significant first over one memory stream shared by a BinaryWriter and
 * a BinaryReader, so both move the same stream position. WriteBit gathers bits in a pending byte
 * and writes it out once eight are collected. ReadBit reads stream bytes, or the pending byte once
 * the stream is used up, and keeps a bit offset into the current byte. ToByteArray returns the
 * stream bytes plus any pending partial byte.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using System;
using System.IO;

namespace Assets.Scripts.DataModels.Variable_Classes
{
    public class BitArray
    {
        /// <summary>
        /// A given array is wrapped directly at a fixed size and reading starts at its first byte;
        /// without one, the stream starts empty and grows as bytes are written.
        /// </summary>
        public BitArray(byte[] input = null)
        {
            if (input != null)
            {
                bytes = input;
                binaryWriter = new BinaryWriter(new MemoryStream(bytes));
            }
            else
            {
                binaryWriter = new BinaryWriter(new MemoryStream());
            }
            binaryReader = new BinaryReader(binaryWriter.BaseStream);
        }

        public int Length
        {
            get
            {
                // Based on the bytes in the stream, plus any bits not yet flushed.
                return (Convert.ToInt32(binaryWriter.BaseStream.Length) * 8) + Convert.ToInt32(writeBitPosition);
            }
        }

        int ReaderBitsAvailable()
        {
            return Convert.ToInt32(binaryReader.BaseStream.Length - binaryReader.BaseStream.Position) * 8;
        }

        /// <summary>
        /// Unread stream bits plus pending bits, minus the offset already read in the current byte;
        /// e.g. 2 bytes left, 3 pending bits and offset 5 give 16 + 3 - 5 = 14.
        /// </summary>
        public int BitsAvailable()
        {
            return Convert.ToInt32(binaryReader.BaseStream.Length - binaryReader.BaseStream.Position) * 8 + Convert.ToInt32(writeBitPosition) - Convert.ToInt32(readBitPosition);
        }

        public bool ReadBit()
        {
            // Running out is only logged; the read still goes ahead.
            if (BitsAvailable() < 1)
            {   
                LogManager.Trace("Reached end of bit array! ", LogManager.LOGLEVEL.GENERAL);
            }
            UInt32 currentByte;
            bool fromStream = false;

            if (ReaderBitsAvailable() == 0 && writeBitPosition > readBitPosition)
            {
                currentByte = outstandigBits & 0xff;
            }
            else
            {
                currentByte = Convert.ToUInt32(binaryReader.ReadByte() & 0xff);
                fromStream = true;
            }
            // Shifting by the offset lifts the wanted bit to the top; e.g. byte 64 at offset 1
            // gives 128, so the bit is 1.
            int result = (((byte)currentByte << (byte)readBitPosition) & 128) == 128 ? 1 : 0;

            readBitPosition++;

            // After the eighth bit the offset wraps to 0 and the byte stays consumed; before that,
            // a stream byte is stepped back so the next call reads it again.
            if (readBitPosition == 8)
            {
                readBitPosition = 0;
                return result == 1;
            }
            if (fromStream)
            {
                binaryReader.BaseStream.Position--;
            }

            return result == 1;
        }

        public byte ReadByte()
        {
            if (BitsAvailable() < 8)
            {
                LogManager.Trace("Reached end of Bit Array! Cannot read another byte!");
            }
            byte result = 0;
            for (int i = 0; i < 8; i++)
            {
                result <<= 1;

                if (ReadBit())
                {
                    result |= 1;
                }
            }
            return result;
        }

        public void WriteBit(bool bit)
        {
            byte numBit = (byte)(bit ? 1 : 0);
            // Bits fill from bit 7 downward, the order ReadBit uses; e.g. true, false, true leave
            // 160 pending with writeBitPosition 3.
            byte bitShift = (byte)(7 - writeBitPosition);

            UInt32 shiftedBit = Convert.ToUInt32(numBit << bitShift);

            outstandigBits |= shiftedBit;
            writeBitPosition++;

            if (writeBitPosition == 8)
            {
                // Writes the completed byte to the stream.
                binaryWriter.Write((byte)outstandigBits);
                outstandigBits = 0;
                writeBitPosition = 0;
            }
        }

        public byte[] ToByteArray()
        {
            byte[] val;

            using (var memoryStream = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int count;

                // Copies the whole stream, then restores the shared position.
                long savedPosition = binaryReader.BaseStream.Position;
                binaryReader.BaseStream.Position = 0;
                while ((count = binaryReader.Read(buffer, 0, buffer.Length)) != 0)
                {
                    memoryStream.Write(buffer, 0, count);
                }
                binaryReader.BaseStream.Position = savedPosition;
                // The partial byte goes last with its unfilled low bits zero, e.g. pending bits
                // 101 give 160.
                if (writeBitPosition > 0)
                {
                    memoryStream.WriteByte((byte)outstandigBits);
                }
                val = memoryStream.ToArray();
            }

            return val;
        }

        public void WriteBits(bool value, int count)
        {
            // A negative count is only logged; the loop then writes nothing.
            if (count < 0)
            {
                LogManager.Trace("Illegal argument in write bits", LogManager.LOGLEVEL.ERROR);
            }

            while (count-- > 0)
            {
                WriteBit(value);
            }
        }

        BinaryReader binaryReader;
        BinaryWriter binaryWriter;
        byte[] bytes;
        uint readBitPosition = 0;
        uint outstandigBits = 0;
        uint writeBitPosition = 0;

    }
}
