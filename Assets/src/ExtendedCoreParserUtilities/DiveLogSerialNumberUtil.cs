using System;

namespace ExtendedCoreParserUtilities
{
    /// <summary>
    /// The computer serial number of a dive and the dive id made from it.
    /// </summary>
    public static class DiveLogSerialNumberUtil
    {
        /// <summary>
        /// The id of a dive: the computer's serial number and the dive's start time, both in
        /// decimal. It is kept in DiveLog.DiveID once made, so an id read from storage stands.
        /// </summary>
        public static string GetDiveID(this DiveLog diveLog)
        {
            if (string.IsNullOrEmpty(diveLog.DiveID))
            {
                diveLog.DiveID = GetSerialNumber(diveLog).ToString() + diveLog.DiveLogHeader.Timestamp.ToString();
            }
            return diveLog.DiveID;
        }

        /// <summary>
        /// The key of the dive's dive_logs row: its dive id.
        /// </summary>
        public static string GetPrimaryKey(this DiveLog diveLog)
        {
            return GetDiveID(diveLog);
        }

        /// <summary>
        /// The header's serial number; logs whose header holds none take the final log's.
        /// </summary>
        public static uint GetSerialNumber(this DiveLog diveLog)
        {
            if (diveLog.DiveLogHeader.ComputerSerialNumber > 0)
            {
                return (uint)diveLog.DiveLogHeader.ComputerSerialNumber;
            }
#pragma warning disable 618
            return diveLog.FinalLog.ComputerSerialNum;
#pragma warning restore 618
        }

        /// <summary>
        /// Upper-case hex, as in file names ("Predator[44B72B2E]#1 ...").
        /// </summary>
        public static string GetSerialString(this DiveLog diveLog)
        {
            return GetSerialNumber(diveLog).ToString("X");
        }

        public static string GetSerialNumberToHex(this DiveLog diveLog)
        {
            return GetSerialNumber(diveLog).ToString("X8");
        }

        /// <summary>
        /// A transmitter's serial as shown with its tank: trimmed and upper-case.
        /// </summary>
        public static string FormatAiSerialNumber(DiveLog diveLog, string unformattedSerialNumber)
        {
            return (unformattedSerialNumber ?? "").Trim().ToUpperInvariant();
        }

        /// <summary>
        /// The serial with its four bytes in the opposite order.
        /// </summary>
        public static uint ReverseSerial(uint serial)
        {
            return ((serial & 0xFF) << 24) | ((serial & 0xFF00) << 8) | ((serial & 0xFF0000) >> 8) | ((serial & 0xFF000000) >> 24);
        }
    }
}
