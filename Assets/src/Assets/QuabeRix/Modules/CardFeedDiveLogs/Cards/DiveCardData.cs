/*
 * Holds a dive card's identity and turns it into display text. DiveCardData carries only a dive
 * ID, which keeps the card list light; DiveCardFactory looks the log up in the local cache and
 * formats depth, duration, dates, location, computer name and a time-of-day title into a
 * DiveCardViewModel for the cell views. DiveFeedCardBase is a scroller cell base with a Height
 * field set in the inspector.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap;
using Castle.Core.Internal;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// Light card entry holding only the dive ID; its view model is built from it on demand.
    /// </summary>
    public class DiveCardData : ICardData
    {
        public DiveCardData(string id) : base()
        {
            DiveId = id;
        }

        public string DiveId { get; set; }
    }

    public class DiveCardFactory
    {
        /// <summary>
        /// Reads the log once from the cache and formats every field from it using the user's unit,
        /// time and date settings.
        /// </summary>
        static public DiveCardViewModel BuildDiveCardViewModel(string diveId, ILocalCache localCache, DiveSiteRepository diveSiteRepository, CustomDiveComputerService customDiveComputerService)
        {
            var diveLog = localCache.GetDiveLog(diveId);
            // Max depth is converted from the log's own depth unit system to the user's length
            // unit before formatting.
            var depthString = UnitFormatter.FriendlyDepthWithUIStandardsFrom(UnitConverter.ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth, (UnitConverter.SystemOfMeasurement)diveLog.DiveLogHeader.DepthUnitSystem, (UnitConverter.SystemOfMeasurement)Settings.LengthUnit), Settings.LengthUnit);
            var timeString = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(diveLog.DiveLogFooter.DiveTimeInSeconds);
            var shortDateTime = UnitFormatter.FormatDateTimeString(diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat, Settings.DateFormat);
            var longDateTime = UnitFormatter.FormatLongDateTimeString(diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat, Settings.DateFormat);
            var location = Location.Integrations.DiveLogMap.DiveLogMapUtils.DiveLogWaypointUtils.GetApplicableLocationForDiveFeed(diveLog, diveSiteRepository);
            var diveComputerModelName = DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog);
            // A custom computer matches when its serial number formatted with "X" (uppercase
            // hexadecimal) equals the log's serial string, e.g. 255 matches "FF"; a non-empty
            // custom name then replaces the product name.
            var customComputer = customDiveComputerService.GetComputers().FirstOrDefault(dc => dc.SerialNumber.ToString("X") == diveLog.DiveLogDetails.SerialNumber)?.Data;
            if (customComputer != null && !string.IsNullOrEmpty(customComputer.CustomerComputerName))
            {
                diveComputerModelName = customComputer.CustomerComputerName;
            }

            var diveComputerGivenName = diveComputerModelName;
            // When the log has a serial number it is appended in parentheses, e.g. name "Model"
            // and serial "1A2B" give "Model (1A2B)".
            if (!diveLog.DiveLogDetails.SerialNumber.IsNullOrEmpty())
            {
                diveComputerGivenName = $"{diveComputerModelName} ({diveLog.DiveLogDetails.SerialNumber})";
            }

            // The combined name and serial go into DiveComputerModelName, while
            // DiveComputerGivenName is left empty.
            var viewModel = new DiveCardViewModel
            {
                DiveId = DiveLogSerialNumberUtil.GetDiveID(diveLog),
                DiveNumber = DiveLogMetaDataResolver.GetDiveNumber(diveLog),
                Title = GenerateTitle(diveLog, location),
                Date = longDateTime,
                ShortDateTime = shortDateTime,
                Location = location,
                Depth = depthString,
                Buddy = diveLog.DiveLogDetails.Buddy.Value,
                Length = timeString,
                DiveComputerModelName = diveComputerGivenName,
                DiveComputerGivenName = string.Empty,
                Syncable = LogDataUtil.IsLogSyncable(diveLog.DiveLogHeader.Mode)
            };
            return viewModel;
        }

        /// <summary>
        /// Title is the dive number, two spaces, then a time-of-day label; at 40 characters or more
        /// it is cut to 37 and given "...", so it never exceeds 40.
        /// </summary>
        private static string GenerateTitle(DiveLog diveLog, string location, int maxLength = 40)
        {
            string timeFrameText = GetFriendlyTimeFrameTextFromHour(diveLog.DiveLogDetails.DiveDate.Hour);
            var title = $"{DiveLogMetaDataResolver.GetDiveNumber(diveLog)}  {timeFrameText}";

            if (title.Length >= maxLength)
            {
                title = title.Substring(0, maxLength - 3) + "...";
            }

            return title;
        }

        /// <summary>
        /// Buckets the dive's hour: up to 12 is early, 13 to 16 afternoon, 17 to 20 evening, 21 and
        /// later night; e.g. hour 14 gives the afternoon label.
        /// </summary>
        private static string GetFriendlyTimeFrameTextFromHour(int hour)
        {
            string timeText = "";
            if (hour <= 12)
            {
                timeText = I2.Loc.ScriptLocalization.dive_details.early_dive;
            }
            else if (hour <= 16)
            {
                timeText = I2.Loc.ScriptLocalization.dive_list.afternoon_dive;
            }
            else if(hour <= 20)
            {
                timeText = I2.Loc.ScriptLocalization.dive_list.evening_dive;
            }
            else
            {
                timeText = I2.Loc.ScriptLocalization.dive_list.night_dive;
            }

            return timeText;
        }
    }

    /// <summary>
    /// Plain strings already formatted for display; Syncable defaults to true, but the factory
    /// always sets it from the log's mode.
    /// </summary>
    public class DiveCardViewModel : ICardViewModel
    {
        public string DiveNumber { get; set; }
        public string Title { get; set; }
        public string Date { get; set; }
        public string ShortDateTime { get; set; }
        public string Depth { get; set; }
        public string Length { get; set; }
        public string DiveId { get; set; }
        public string Location { get; set; }
        public string Buddy { get; set; }
        public string DiveComputerModelName { get; set; }
        public string DiveComputerGivenName { get; set; }
        public bool Syncable { get; set; } = true;
    }

    public class DiveFeedCardBase : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        [Header("Core Card Components")]
        public float Height;
    }
}
