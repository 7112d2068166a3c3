/*
 * Holds a log data file's bytes with its source and suggested file names.
 */
namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    public class ExtractLogDataResult
    {
        public byte[] DataFileBytes;

        public string SourceFileName;

        public string SuggestedFileName;
    }
}
