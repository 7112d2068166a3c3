using System.Collections.Generic;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata
{
    /// <summary>
    /// What is known of a PNF log beside its bytes (from its file name or the manifest): the
    /// parsers put these values over the ones they read.
    /// </summary>
    public abstract class PNFMetaData : IDiveLogMetaData
    {
        public Dictionary<string, object> metadata { get; set; } = new Dictionary<string, object>();
        public uint DiveNumber;
        /// <summary>
        /// Unix time; 0 where unknown, so the logged start time stands.
        /// </summary>
        public uint DiveStartTime;
        public uint DbVersion;
    }

    public class PNFv11MetaData : PNFMetaData
    {
    }

    public class PNFv12MetaData : PNFMetaData
    {
    }

    /// <summary>
    /// Read by the PNF v13, v14 and v15 parsers.
    /// </summary>
    public class PNFv13MetaData : PNFMetaData
    {
    }

    /// <summary>
    /// Predator-style logs take nothing from metadata.
    /// </summary>
    public class PredatorStyleMetaData : PNFMetaData
    {
    }
}
