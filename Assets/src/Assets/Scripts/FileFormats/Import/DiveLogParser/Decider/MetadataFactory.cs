/*
 * Creates the metadata type matching the chosen log kind, then fills in the dive number and start
 * time parsed from the file name, plus the database version and the ids string.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Decider
{
    /// <summary>
    /// Metadata of the type the chosen parser reads, filled from the log's file name
    /// ("Model[SERIAL]#number date time.ext").
    /// </summary>
    public static class MetadataFactory
    {
        public static IDiveLogMetaData MakeMetaData(RawDiveLogKind kind, string fileName, uint dbVersion, string ids)
        {
            PNFMetaData metaData;
            switch (kind)
            {
                case RawDiveLogKind.PNFv11:
                    metaData = new PNFv11MetaData();
                    break;
                case RawDiveLogKind.PNFv12:
                    metaData = new PNFv12MetaData();
                    break;
                case RawDiveLogKind.PredatorStyle:
                    metaData = new PredatorStyleMetaData();
                    break;
                // Every other kind, including the later PNF versions, gets PNFv13MetaData.
                default:
                    metaData = new PNFv13MetaData();
                    break;
            }

            metaData.DiveNumber = DiveLogUtil.GetDiveNumberFromFilename(fileName);
            metaData.DiveStartTime = DiveLogUtil.GetDiveUnixTimestampFromFilename(fileName);
            metaData.DbVersion = dbVersion;
            // The ids are stored under the "ids" key of the metadata dictionary, replacing any
            // earlier entry.
            metaData.metadata["ids"] = ids;
            return metaData;
        }
    }
}
