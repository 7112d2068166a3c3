namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
    /// <summary>
    /// DiveLogUtil's localized tank, gas time and SAC messages, under the name newer callers use.
    /// </summary>
    public class DiveLogParserLocalizedUtil : DiveLogUtil
    {
    }

    /// <summary>
    /// DiveLogUtil's byte and text helpers, under the name newer callers use.
    /// </summary>
    public class DiveLogByteUtil : DiveLogUtil
    {
    }
}
