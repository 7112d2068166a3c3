/*
 * Finds dive logs whose detail date falls in a given year (1970 by default) and rebuilds their
 * core details from the header and footer data. FixBrokenDetails passes each log to
 * FixLostDiveComputerSettings and returns only the ones it changed. The logs are changed in place,
 * so the returned entries are the same objects as in the input list.
 */
using System;
using System.Collections.Generic;
using ExtendedCoreParserUtilities;
using CalraTo;
using DiveLogModels;
using UnityEngine;

/// <summary>
/// Some dive loggers may be missing some of their core dive details/specs
/// This attempts to fill them out based on whatever we can from other areas
/// If we can't guarantee the values, we don't add anything.
/// </summary>
namespace Assets.Scripts.Persistence.LocalCache.Helpers {
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class DetailsFixer {
        public static List<DiveLog> FixBrokenDetails(List<DiveLog> diveLogs, int yearToFix = 1970) {
            List<DiveLog> fixedDetails = new List<DiveLog>();
            foreach (DiveLog diveLog in diveLogs) {
                if (FixLostDiveComputerSettings(diveLog, yearToFix)) {
                    fixedDetails.Add(diveLog);
                }
            }

            return fixedDetails;
        }

        public static bool FixLostDiveComputerSettings(DiveLog diveLog, int yearToFix = 1970) {
            // Only logs dated in yearToFix are touched; any other log returns false and is left
            // unchanged.
            if (diveLog.DiveLogDetails.DiveDate.Year != yearToFix) {
                return false;
            }

            Debug.Log($"[{diveLog.DiveID}] Fixing broken dive computer settings");
            uint timestamp = diveLog.DiveLogHeader.Timestamp;
            // The date is rebuilt from the header's Unix timestamp, and both DiveDate and its
            // round-trip "o" string are set from it so the two stay in agreement.
            DateTime date = default(DateTime).FromUnixTimeStamp(timestamp);
            diveLog.DiveLogDetails.DiveDate = date;
            diveLog.DiveLogDetails.DateAndTime.Value = date.ToString("o");
            // When DepthUnitSystem is 0, the footer's max depth is passed through as it is; any
            // other value is converted from feet to meters first.
            diveLog.DiveLogDetails.Depth = diveLog.DiveLogHeader.DepthUnitSystem == 0
                ? diveLog.DiveLogFooter.MaxDiveDepth.ToString()
                : UnitConverter.FeetToMeters(diveLog.DiveLogFooter.MaxDiveDepth).ToString();
            diveLog.DiveLogDetails.DiveNumber = new XMLNode(diveLog.DiveLogHeader.DiveNumber.ToString());
            // The serial number is written as uppercase hex with at least two digits, so 10
            // becomes "0A" and 255 becomes "FF".
            diveLog.DiveLogDetails.SerialNumber =
                $"{DiveLogSerialNumberUtil.GetSerialNumber(diveLog):X2}";
            diveLog.DiveLogDetails.DiveLengthTime = diveLog.DiveLogFooter.DiveTimeInSeconds.ToString();
            return true;
        }
    }
}
