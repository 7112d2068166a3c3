/*
 * Turns raw device numbers into coarse text categories for analytics parameters, so the reported
 * values fall into a handful of labels. Firmware versions are bucketed on separate scales,
 * depending on whether the model name marks a watch or a computer.
 */
using QuabeRix.Modules.DiveComputer.Persistence;
using System;
using Castle.Core.Internal;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase
{
    static class FirebaseDataAggregationUtil
    {
        public static string ConvertDiveCountIntoCategory(int diveCount)
        {
            // Counts of 1 or less are reported as the exact number, including 0 or a negative
            // value; for example, 7 gives 6-10 and 1001 gives > 1000.
            if (diveCount <= 1) return "" + diveCount;
            if (diveCount <= 5) return "2-5";
            if (diveCount <= 10) return "6-10";
            if (diveCount <= 50) return "11-50";
            if (diveCount <= 100) return "51-100";
            if (diveCount <= 500) return "101-500";
            if (diveCount <= 1000) return "501-1000";

            return "> 1000";
        }

        public static string ConvertFirmwareVersionIntoCategory(int firmwareVersion, string computerModel)
        {
            if (computerModel.IsNullOrEmpty()) return "unknown / failed";

            // Matching is done on the lowercased name, so Teric or TERN both select the watch
            // scale.
            if (computerModel.ToLower().Contains("teric") || computerModel.ToLower().Contains("tern"))
            {
                return GetFirmwareCategoryForDiveWatch(firmwareVersion);
            }

            return GetFirmwareCategoryForDiveComputer(firmwareVersion);
        }

        private static string GetFirmwareCategoryForDiveComputer(int firmwareVersion)
        {
            if (firmwareVersion < 33) return "< 33 dc";
            if (firmwareVersion < 60) return "33-60 dc";
            if (firmwareVersion < 80) return "61-90 dc";

            // From 80 upward the exact version is reported, for example 85 gives 85 dc.
            return $"{firmwareVersion} dc";
        }

        private static string GetFirmwareCategoryForDiveWatch(int firmwareVersion)
        {
            if (firmwareVersion < 10) return "< 10 dw";
            if (firmwareVersion < 20) return "11-20 dw";

            return $"{firmwareVersion} dw";
        }
    }
}
