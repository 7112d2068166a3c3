/*
 * Reads a 32-byte manifest block into a ManifestRecord for layout version 2. Offsets match version
 * 1, except that the word at offset 18 is taken as AutoIncrementValue and left unscaled, so this
 * parser does not set AverageDepth. Mode and Version come from bytes 30 and 31.
 */
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.ManifestRecordParsers
{
  public class ManifestRecordVersion2Parser : IManifestRecordParser
  {
    #region Public Constants
    public const uint MANIFEST_DIVE_NUMBER_OFFSET = 2;
    public const uint MANIFEST_START_TIME_OFFSET = 4;
    public const uint MANIFEST_END_TIME_OFFSET = 8;
    public const uint MANIFEST_DIVE_TIME_OFFSET = 12;
    public const uint MANIFEST_MAX_DEPTH_OFFSET = 16;
    /// <summary>
    /// Uses offset 18, which holds average depth in the earlier layouts; a raw word such as 0x00
    /// 0x07 becomes 7, with no division by 10.
    /// </summary>
    public const uint MANIFEST_AUTO_INC_VALUE_OFFSET = 18;
    public const uint MANIFEST_OPENING_RECORD_ADDRESS_OFFSET = 20;
    public const uint MANIFEST_CLOSING_RECORD_ADDRESS_OFFSET = 24;
    public const uint MANIFEST_UNIT_SYSTEM_OFFSET = 28;
    public const uint MANIFEST_TEMPERATURE_OFFSET = 29;
    public const uint MANIFEST_MODE_OFFSET = 30;
    public const uint MANIFEST_VERSION_OFFSET = 31;
    public const uint BLOCK_DIVE_SAMPLE = 10;
    #endregion

    /// <summary>
    /// Breaks out the bytes by document offset ( for example, Dive Number is 2 bytes into the manifest block )
    /// and creates an instance of the manifest record entity from the bytes
    /// </summary>
    /// <param name="manifestRecordBytes">The manifest record in byte array form</param>
    /// <returns>The ManifestRecord containing the parsed manifest data.</returns>
    public ManifestRecord GetManifestRecord(byte[] manifestRecordBytes)
    {
      // Null is rejected here. Otherwise, short input gives 0 for out-of-range words and quads and
      // an index exception for bytes 28 to 31.
      if (manifestRecordBytes == null)
      {
        throw new System.ArgumentNullException("manifestRecordBytes", "manifestRecordBytes bytes are null. they shouldn't be.");
      }

      // MaxDepth is still in tenths, so a word of 452 gives 45.2, while the opening and closing
      // record addresses are copied as full 32-bit values.
      return new ManifestRecord
      {
        DiveNumber = ParsingUtil.ParseWord(manifestRecordBytes, MANIFEST_DIVE_NUMBER_OFFSET),
        StartTime = ParsingUtil.ParseQuad(manifestRecordBytes, MANIFEST_START_TIME_OFFSET),
        EndTime = ParsingUtil.ParseQuad(manifestRecordBytes, MANIFEST_END_TIME_OFFSET),
        DiveTimeInSeconds = ParsingUtil.ParseQuad(manifestRecordBytes, MANIFEST_DIVE_TIME_OFFSET),
        MaxDepth = (double)ParsingUtil.ParseWord(manifestRecordBytes, MANIFEST_MAX_DEPTH_OFFSET) / 10,
        AutoIncrementValue = ParsingUtil.ParseWord(manifestRecordBytes, MANIFEST_AUTO_INC_VALUE_OFFSET),
        OpeningRecordAddress = ParsingUtil.ParseQuad(manifestRecordBytes, MANIFEST_OPENING_RECORD_ADDRESS_OFFSET),
        ClosingRecordAddress = ParsingUtil.ParseQuad(manifestRecordBytes, MANIFEST_CLOSING_RECORD_ADDRESS_OFFSET),
        UnitSystem = manifestRecordBytes[MANIFEST_UNIT_SYSTEM_OFFSET],
        Temperature = manifestRecordBytes[MANIFEST_TEMPERATURE_OFFSET], Mode = manifestRecordBytes[MANIFEST_MODE_OFFSET], Version = manifestRecordBytes[MANIFEST_VERSION_OFFSET],
      };
    }
  }
}
