using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    public static class V15ParseLib
    {
        private const uint FINAL_LOG_MODEL_NUMBER_FIRST = 0x10;
        private const uint FINAL_LOG_MODEL_NUMBER_LAST = 0x1F;

        /// <summary>
        /// The computer's model number: the ASCII bytes that follow the feature bytes in the final
        /// record, without padding NULs.
        /// </summary>
        public static string ModelNumberAscii(byte[] logData, uint offset)
        {
            return ParsingUtil.ParseAsciiToString(logData, offset, FINAL_LOG_MODEL_NUMBER_FIRST, FINAL_LOG_MODEL_NUMBER_LAST).TrimEnd('\0').Trim();
        }
    }
}
