using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;

namespace Assets.Scripts.DiveLog.DataModel
{
    /// <summary>
    /// A decompressed log as read from a computer or file, with what is known about it.
    /// </summary>
    public class RawDiveLog
    {
        public IDiveLogMetaData MetaData;
        public byte[] DiveLogBytes;
    }
}
