using System;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
  public static class ParseSWByteUtil
  {
    #region Private Constants
    /// <summary>
    /// These are byte positions relative to the block offset; together bytes 2 to 5 form one
    /// big-endian 32-bit number.
    /// </summary>
    private const int FINAL_LOG_SERIAL_1 = 2;
    private const int FINAL_LOG_SERIAL_2 = 3;
    private const int FINAL_LOG_SERIAL_3 = 4;
    private const int FINAL_LOG_SERIAL_4 = 5;
    #endregion

    #region Public Methods
    /// <summary>
    /// Final Log Serial specifies the 'serial number' of the last valid data written out of the Dive Computer before the memory fills. 
    /// This number is found in Byte 2 - 5 (representing a 32 bit number) of the 7 byte Analog block of data.
    /// This number will have corresponding samples found in the log data in the following block which
    /// do not belong to a completed dive log (i.e. a dive log that had an ascent phase and then remained on the surface for the required amount of time to close out the log)
    /// </summary>
    /// <param name="logData">The logData containing the entire blockstream of logdata</param>
    /// <param name="offset">The offset of the block containing the final log serial number</param>
    /// <returns>The 32 bit final log serial number</returns>
    public static uint GetFinalLogSerialNumber(Byte[] logData, uint offset)
    {

      // Each byte is cast to uint before shifting so that the shift by 24 cannot produce a
      // negative int. Example: bytes 00 00 01 2C give 300. There is no bounds check here, so
      // offset + 5 past the end of the array throws.
      return Convert.ToUInt32(((uint)logData[offset + FINAL_LOG_SERIAL_1] << 24) | ((uint)logData[offset + FINAL_LOG_SERIAL_2] << 16) | ((uint)logData[offset + FINAL_LOG_SERIAL_3] << 8) | (logData[offset + FINAL_LOG_SERIAL_4]));
    }
    #endregion
  }
}
