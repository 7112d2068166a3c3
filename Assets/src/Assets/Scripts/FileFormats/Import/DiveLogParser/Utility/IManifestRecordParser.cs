/*
 * Declares how one manifest record's raw bytes become a ManifestRecord.
 */
using Assets.Scripts.DataModels.Variable_Classes;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility {
    public interface IManifestRecordParser {
        ManifestRecord GetManifestRecord(byte[] manifestRecordBytes);
    }
}
