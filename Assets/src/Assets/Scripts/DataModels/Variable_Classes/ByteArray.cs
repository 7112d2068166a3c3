using System;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace Assets.Scripts.DataModels.Variable_Classes
{
    /// <summary>
    /// Growable byte buffer used when assembling and slicing log data. Every write allocates a new
    /// array one write larger.
    /// </summary>
    public class ByteArray
    {

        /// <summary>
        ///This constructor initializes a new instance of the ByteArray class.
        /// </summary>
        /// <param name="input"></param>
        public ByteArray(byte[] input = null)
        {
            if (input != null)
            {
                // Keeps the caller's array without copying it, until the first write replaces it.
                data = input;
            }
            else
            {
                data = new byte[0];
            }
        }

        /// <summary>
        /// This method returns the number of bytes held, or 0 when there is no data.
        /// </summary>
        public int Length()
        {
            if (data != null)
            {
                return data.Length;
            }
            return 0;
        }

        /// <summary>
        ///This method returns the byte[] class of data[] class variable
        /// </summary>
        public byte[] GetAllByteArrayData()
        {
            return data;
        }

        /// <summary>
        ///This method returns the data at a particular index position
        /// </summary>
        /// <param name="index"></param>
        public byte GetByteArrayDataAt(int index)
        {
            return data[index];
        }

        /// <summary>
        ///This method returns count bytes starting at position from
        /// </summary>
        public byte[] GetByteArrayDataFromToo(int from, int count)
        {
            byte[] arrayToReturn = new byte[count];

            // An out-of-range request is only logged; the copy loop still runs and throws once it
            // passes the end.
            if (from + count > data.Length)
            {
                LogManager.Trace("GetByteArrayDataFromToo Out of Range, From: " + from.ToString() + " Count: " + count.ToString() + " data.Length: " + data.Length.ToString(), LogManager.LOGLEVEL.ERROR);
            }

            for (int i = 0; i < count; i++)
            {
                arrayToReturn[i] = data[from + i];
            }
            return arrayToReturn;
        }

        public override string ToString()
        {
            string returnString = "{ ";
            foreach (byte b in data)
            {
                returnString += b.ToString() + ", ";
            }

            returnString += " }";
            return returnString;
        }

        /// <summary>
        /// This method writes a single byte into the array.
        /// </summary>
        /// <param name="value"></param>
        public void WriteByte(UInt32 value)
        {
            // Convert.ToByte throws for values above 255 rather than truncating them.
            byte[] newArry = new byte[data.Length + 1];
            data.CopyTo(newArry, 0);
            newArry[newArry.Length - 1] = Convert.ToByte(value);

            data = newArry;
        }

        /// <summary>
        /// This method writes the byte[]class value passed into the array.
        /// </summary>
        /// <param name="dataToWrite"></param>
        public void WriteBytes(byte[] dataToWrite)
        {
            WriteBytes(dataToWrite, 0, dataToWrite.Length);
        }

        /// <summary>
        /// This method writes the byte[]class value offsetted and of length passed into the array.
        /// </summary>
        /// <param name="dataToWrite"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        public void WriteBytes(byte[] dataToWrite, int offset, int length)
        {
            byte[] newArry = new byte[data.Length + length];

            data.CopyTo(newArry, 0);

            int wroteSoFar = data.Length;
            // Copies length bytes from offset in the source array; a range outside dataToWrite
            // throws partway through, after the new array has been allocated.
            for (int i = 0; i < length; i++)
            {
                newArry[wroteSoFar + i] = dataToWrite[offset + i];
            }

            data = new byte[newArry.Length];
            newArry.CopyTo(data, 0);
        }

        /// <summary>
        /// The byte array this class is operating on.
        /// </summary>
        private byte[] data;

        private Array _data;
    }
}
