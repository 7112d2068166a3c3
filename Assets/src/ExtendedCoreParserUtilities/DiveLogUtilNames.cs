using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace ExtendedCoreParserUtilities
{
    /// <summary>
    /// DiveLogUtil's log decompression, under the name newer callers use.
    /// </summary>
    public class DiveLogByteDecompression : DiveLogUtil
    {
    }

    /// <summary>
    /// DiveLogUtil's file names, under the name newer callers use.
    /// </summary>
    public class DiveLogFileNameUtils : DiveLogUtil
    {
        public static string GetExportName(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            return System.IO.Path.GetFileNameWithoutExtension(GetDiveLogFileName(diveLog));
        }
    }
}
