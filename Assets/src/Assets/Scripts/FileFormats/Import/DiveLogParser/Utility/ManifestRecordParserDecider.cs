/*
 * Chooses which versioned manifest record parser reads a 32-byte manifest block, based on the
 * block's final byte; the caller then passes the same bytes to the returned parser's
 * GetManifestRecord.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.ManifestRecordParsers;
using System;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
  public class ManifestRecordParserDecider
  {
    #region Public Static Methods
    /// <summary>
    /// Decides which PNF Record to use based on the manifest bytes.
    /// </summary>
    /// <param name="manifest"></param>
    /// <returns></returns>
    public static IManifestRecordParser Decide(byte[] manifest)
    {
      if (manifest == null)
      {
        throw new ArgumentNullException("Manifest may not be null. ( but it was :( )");
      }

      // Exactly 32 bytes are required, so reading index 31 below is always in range.
      if (manifest.Length != 32)
      {
        throw new ArgumentOutOfRangeException("Expected 32 bytes. Size was " + manifest.Length);
      }

      // Byte 31 holds the layout version: a block ending in 0x01 returns the version 1 parser, and
      // a value such as 3 throws NotSupportedException.
      switch (manifest[31])
      {
        case 0:
          return new ManifestRecordVersion0Parser();
        case 1:
          return new ManifestRecordVersion1Parser();
        case 2:
          return new ManifestRecordVersion2Parser();
        default:
          throw new NotSupportedException("This manifest version is not yet supported");
      }
    }
    #endregion
  }
}
