using System;
using System.Linq;
using System.Text;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
    /// <summary>
    /// Converts between the connector's text replies ("[Info#..]AA-BB-..") and WDBI byte lists
    /// ("AA BB .."); multi-byte values go most significant byte first.
    /// </summary>
    public static class DcMessageParser
    {
        public static string ReturnStringAfterChar(this string text, char separator)
        {
            int index = text.IndexOf(separator);
            return index < 0 ? text : text.Substring(index + 1);
        }

        public static string RemoveAllDashesAndBlankSpace(this string text)
        {
            return new string(text.Where(c => c != '-' && !char.IsWhiteSpace(c)).ToArray());
        }

        public static byte[] StringToByteArray(string hex)
        {
            return Convert.FromHexString(RemoveAllDashesAndBlankSpace(hex));
        }

        /// <summary>
        /// The text's ASCII bytes, cut or padded with spaces to width bytes.
        /// </summary>
        public static string StringToPaddedHexString(string text, int width)
        {
            var padded = (text ?? string.Empty).PadRight(width).Substring(0, width);
            return ToByteList(Encoding.ASCII.GetBytes(padded));
        }

        public static string SystemTimestampToWdbi(long timestamp)
        {
            return ToByteList(BigEndian((uint)timestamp));
        }

        public static string SystemTimeZoneToWdbi(int offsetMinutes)
        {
            return ToByteList(BigEndian(unchecked((uint)offsetMinutes)));
        }

        private static byte[] BigEndian(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static string ToByteList(byte[] bytes)
        {
            return string.Join(" ", bytes.Select(b => b.ToString("X2")));
        }
    }
}
