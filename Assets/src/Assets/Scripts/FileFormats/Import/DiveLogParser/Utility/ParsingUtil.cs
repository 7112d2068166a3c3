using Assets.Scripts.FileFormats.Import.DiveLogParser.PNF;
using System;
using System.Linq;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
  public static class ParsingUtil
  {
    #region Private Static Constants
    private const string HEXADECIMAL_FORMAT = "X2";
    #endregion

    #region Public Static Methods
    /// <summary>
    /// Parse word takes dive log bytes and based on an offset, pulls together the next two bytes
    /// in the array and returns its value as a 32bit unsigned integer.
    /// 
    /// Word, Byte, Byte
    ///         ^
    ///         |
    ///      offset
    /// </summary>
    /// <param name="byteArray">The byte array containing the dive log information</param>
    /// <param name="offset">The distance from the beginning of the log to start combining bytes</param>
    /// <returns></returns>
    public static uint ParseWord(byte[] byteArray, uint offset)
    {
      // When the second byte would fall past the end of the array, this logs an error and returns
      // 0 instead of throwing. Callers cannot tell this from a real zero.
      if ((offset + 1) >= byteArray.Length)
      {
        LogManager.Trace("Error parsing word", LogManager.LOGLEVEL.ERROR);
        return 0;
      }
      // Big-endian order: the first byte is the high byte. Example: 01 F4 gives 500.
      return Convert.ToUInt32((byteArray[offset] << 8) | byteArray[offset + 1]);
    }

    public static System.Int32 ParseWordAs16BitSigned(byte[] byteArray, uint offset)
    {
      if ((offset + 1) >= byteArray.Length)
      {
        LogManager.Trace("Error parsing word", LogManager.LOGLEVEL.ERROR);
        return 0;
      }
      // The cast to short reinterprets bit 15 as the sign. Example: FF FE gives -2, not 65534.
      return (short)((byteArray[offset] << 8) | byteArray[offset + 1]);
    }

    /// <summary>
    /// Parse word takes dive log bytes and based on an offset, pulls together the next two bytes
    /// in the array and returns its value as a 32bit unsigned integer.
    /// 
    /// Word, Byte, Byte
    ///         ^
    ///         |
    ///  recordOffset + logOffset
    /// </summary>
    /// <param name="entireByteArray">The byte array containing the dive log information</param>
    /// <param name="recordOffset">The offset of the record of this blockstream</param>
    /// <param name="logOffset">The distance from the beginning of the log to start combining bytes</param>
    /// <returns></returns>
    public static uint ParseWord(byte[] entireByteArray, uint recordOffset, uint logOffset)
    {
      // The two offsets are added and the bounds check uses the combined value.
      return ParseWord(entireByteArray, recordOffset + logOffset);
    }

    /// <summary>
    /// Parse Quad takes the dive log bytes and based on an offset pulls together the next 
    /// four bytes in the array and returns its value as a 32bit unsigned integer.
    ///  |Word|Word|
    /// Byte Byte Byte Byte
    ///      ^
    ///      |
    ///    offset
    /// </summary>
    /// <param name="byteArray">The dive log byte array</param>
    /// <param name="offset">The distance offset the next four bytes are to be pulled from</param>
    /// <returns></returns>
    public static uint ParseQuad(byte[] byteArray, uint offset)
    {
      // All four bytes offset to offset + 3 must lie inside the array; otherwise this logs an
      // error and returns 0.
      if ((offset + 3) >= byteArray.Length)
      {
        LogManager.Trace("Error parsing quad", LogManager.LOGLEVEL.ERROR);
        return 0;
      }
      // Each byte is cast to uint before shifting, so a high byte of 0x80 or above yields a large
      // unsigned value rather than a negative one.
      return Convert.ToUInt32(((uint)byteArray[offset] << 24) | ((uint)byteArray[offset + 1] << 16) | ((uint)byteArray[offset + 2] << 8) | (byteArray[offset + 3]));
    }

    /// <summary>
    /// Corrects the byte for negative temperature readings. Values above 127 are
    /// offset and wrapped into a signed byte.
    /// </summary>
    /// <param name="value">Value to correct ( offset and wrap)</param>
    /// <returns>The corrected value</returns>
    public static int CorrectByteForNegativeTemperature(int value)
    {
      // Raw values of 0 to 127 pass through unchanged. Larger values are shifted by 102 and then
      // wrapped into the signed byte range. Example: 200 + 102 = 302, and (sbyte)302 = 46.
      if (value > 127)
      {
        value = value + 102;
        value = (sbyte)value;
      }
      return value;
    }

    /// <summary>
    /// This method grabs the ascii bytes from the encrypted log and puts them into a string
    /// </summary>
    /// <param name="logData">The array of bytes containing the divelog data</param>
    /// <param name="logOffset">The offset into the entire divelog byte array for this blockstream</param>
    /// <param name="startBlockOffset">The starting byte located inside the blockstream</param>
    /// <param name="endBlockOffset">The ending byte located inside the blockstream</param>
    /// <returns>A string containing the parsed ascii characters from the dive log</returns>
    public static String ParseAsciiToString(byte[] logData, uint logOffset, uint startBlockOffset, uint endBlockOffset)
    {
      String temp = "";
      // The end offset is inclusive, so start 0 and end 3 read four bytes. If end is less than
      // start, the result is an empty string.
      for (uint stringByteOffset = startBlockOffset; stringByteOffset <= endBlockOffset; stringByteOffset++)
      {
        // Each byte maps straight to the char with the same code, with no text encoding applied.
        temp = temp + ((Char)logData[logOffset + stringByteOffset]);
      }
      return temp;
    }

    /// <summary>
    /// This method grabs the bytes from the encrypted log and puts them into an uppercase hex string
    /// </summary>
    /// <param name="logData">The array of bytes containing the divelog data</param>
    /// <param name="logOffset">The offset into the entire divelog byte array for this blockstream</param>
    /// <param name="startBlockOffset">The starting byte located inside the blockstream</param>
    /// <param name="endBlockOffset">The ending byte located inside the blockstream</param>
    /// <returns>A string containing the hex values from the dive log</returns>
    public static String ParseAsciiToHexString(byte[] logData, uint logOffset, uint startBlockOffset, uint endBlockOffset)
    {
      String temp = "";
      for (uint stringByteOffset = startBlockOffset; stringByteOffset <= endBlockOffset; stringByteOffset++)
      {
        // Each byte becomes two uppercase hex digits. Example: 0x0A gives "0A", so the output is
        // always twice the length of the byte range.
        temp = temp + logData[(int)logOffset + stringByteOffset].ToString(HEXADECIMAL_FORMAT);
      }
      return temp;
    }
    #endregion
  }
}
