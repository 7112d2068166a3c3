/*
 * Turns one parsed dive log into CSV text in two shapes. ConvertToCsvString writes a log header
 * row, one summary row, a sample header row and one row per depth sample, cut to the expected
 * sample count. ToSummaryCsvString writes only summary rows, one per log, through
 * GetCsvLogRowEntries. Both builders fill a list whose positions must line up with
 * LogHeaderLabels, then pass it through ModifyListIfDCIEM, which blanks the two gradient factor
 * columns when DecoModel is 3.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.Utility;
using ExtendedCoreParserUtilities;
using DiveLogModels;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using CalraTo;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DiveLogToCsv
    {
        /// <summary>
        /// Column titles for the summary row, in the exact order the summary lists are filled;
        /// inserting a label means inserting a value at the same index in both builders.
        /// </summary>
        public static List<string> LogHeaderLabels = new List<string>
        {
            "Dive Number",
            "GF Minimum",
            "GF Maximum",
            "Surface Interval (min)",
            "Imperial Units",
            "Start Battery Voltage",
            "Start CNS %",
            "Start Date",
            "Start External O2 Sensor Status",
            "Start Low Set Point",
            "Start High Set Point",
            "Computer Firmware Version",
            "Max Depth",
            "Max Time",
            "Error History",
            "End Battery Voltage",
            "End CNS",
            "End Date",
            "End External O2 Sensor Status",
            "End Low Set Point",
            "End High Set Point",
            "Computer Serial Number",
            "Computer Firmware Version",
            "Computer Model",
            "Log Version",
            "Deco Model",
            "VPM-B Conservatism",
            "Start Surface Pressure",
            "End Surface Pressure",
            "Product"
        };

        /// <summary>
        /// Column titles for each sample row, matching the order of the entry list built in
        /// ConvertToCsvString.
        /// </summary>
        public static List<string> RecordRowLabels = new List<string>
        {
            "Time (sec)",
            "Depth",
            "First Stop Depth",
            "Time To Surface (min)",
            "Average PPO2",
            "Fraction O2",
            "Fraction He",
            "First Stop Time",
            "Current NDL",
            "Current Circuit Mode",
            "Current CCR Mode",
            "Water Temp",
            "Gas Switch Needed",
            "External PPO2",
            "Set Point Type",
            "Circuit Switch Type",
            "External O2 Sensor 1 (mV)",
            "External O2 Sensor 2 (mV)",
            "External O2 Sensor 3 (mV)",
            "Battery Voltage",
            "Tank 1 pressure (PSI)",
            "Tank 2 pressure (PSI)",
            "Tank 3 pressure (PSI)",
            "Tank 4 pressure (PSI)",
            "Gas Time Remaining",
            "SAC Rate (2 minute avg)",
            "Ascent Rate",
            "Safe Ascent Depth",
            "CO2mbar"
        };

        /// <summary>
        /// Static initializers run in textual order, so these joins depend on the label lists being
        /// declared above them; they run once, so later edits to the public lists do not change
        /// these strings.
        /// </summary>
        private static readonly string CsvLogHeaderRow = string.Join(",", LogHeaderLabels);
        private static readonly string CsvRecordsHeaderRow = string.Join(",", RecordRowLabels);
        public static string LogHeaderRow => CsvLogHeaderRow;

        /// <summary>
        /// Returns the log header row, the summary row, the sample header row and then the sample
        /// rows; every row ends with a newline except the last sample row.
        /// </summary>
        public static string ConvertToCsvString(DiveLog diveLog, DiveLogSample[] diveLogRecords)
        {
            // End minus start of the converted footer and header timestamps; the summary adds it
            // to DiveDate for End Date, so timestamps one hour apart give an End Date one hour
            // after the Start Date.
            var durationOfDive = CalraTo.DateTimeExtensions.FromUnixTimeStamp(new DateTime(), diveLog.DiveLogFooter.Timestamp) - CalraTo.DateTimeExtensions.FromUnixTimeStamp(new DateTime(), diveLog.DiveLogHeader.Timestamp);
            // Index 1 and 2 are the gradient factors, which ModifyListIfDCIEM and the RemoveRange
            // below address by position; index 14 is always written empty for Error History.
            var diveSummary = new List<string>
            {
                DiveLogMetaDataResolver.GetDiveNumber(diveLog),
                diveLog.DiveLogHeader.GradientFactorLow.ToString(),
                diveLog.DiveLogHeader.GradientFactorHigh.ToString(),
                diveLog.DiveLogHeader.SurfaceTime.ToString(),
                (!DiveLogDepthUtil.DepthUnitsAreMetric(diveLog)).ToString(),
                diveLog.DiveLogHeader.InternalBatteryVoltage.ToString(CultureInfo.InvariantCulture),
                diveLog.DiveLogHeader.CnsPercent.ToString(),
                diveLog.DiveLogDetails.DiveDate.ToString(),
                diveLog.DiveLogHeader.O2Sensor1Status.ToString(),
                diveLog.DiveLogHeader.LowPPO2Setpoint.ToString(CultureInfo.InvariantCulture),
                diveLog.DiveLogHeader.HighPPO2Setpoint.ToString(CultureInfo.InvariantCulture),
                diveLog.DiveLogHeader.FirmwareVersion.ToString("X"),
                diveLog.DiveLogFooter.MaxDiveDepth.ToString(CultureInfo.InvariantCulture),
                diveLog.DiveLogFooter.DiveTimeInSeconds.ToString(),
                string.Empty,
                diveLog.DiveLogFooter.InternalBatteryVoltage.ToString(CultureInfo.InvariantCulture),
                diveLog.DiveLogFooter.CnsPercent.ToString(),
                (diveLog.DiveLogDetails.DiveDate + durationOfDive).ToString(),
                diveLog.DiveLogFooter.O2Sensor1Status.ToString(),
                diveLog.DiveLogFooter.LowPPO2Setpoint.ToString(CultureInfo.InvariantCulture),
                diveLog.DiveLogFooter.HighPPO2Setpoint.ToString(CultureInfo.InvariantCulture),
                DiveLogSerialNumberUtil.GetSerialNumber(diveLog).ToString("X"),
                diveLog.DiveLogHeader.FirmwareVersion.ToString("X"),
                diveLog.FinalLog.ComputerModel.ToString(),
                DiveLogMetaDataResolver.GetLogVersion(diveLog).ToString(),
                DecoModelUtil.DecoModelString(diveLog.DiveLogHeader.DecoModel),
                DecoModelUtil.GetConservatismString(diveLog),
                diveLog.DiveLogHeader.SurfacePressure.ToString(),
                diveLog.DiveLogFooter.SurfacePressure.ToString(),
                DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog)
            };
            // Mutates the list in place, so both the returned list and diveSummary hold the
            // blanked gradient factor values.
            diveSummary = ModifyListIfDCIEM(diveSummary, diveLog.DiveLogHeader);

            var headerRow = CsvLogHeaderRow;

            // For DecoModel 3 the gradient factor columns are removed from both the header and the
            // values, unlike the summary export, which keeps them as empty cells.
            if (diveLog.DiveLogHeader.DecoModel == 3)
            {
                // Relies on the two labels sitting next to each other in LogHeaderLabels; if they
                // were separated, the header would keep them while the values lost two cells.
                headerRow = CsvLogHeaderRow.Replace("GF Minimum,GF Maximum,", "");
                diveSummary.RemoveRange(1, 2);
            }
            var csvString = $"{headerRow}{Environment.NewLine}{string.Join(",", diveSummary.ToArray())}{Environment.NewLine}";

            csvString = $"{csvString}{CsvRecordsHeaderRow}{Environment.NewLine}";


            // Remove all the log entries after the dive was completed
            var diveLogEntriesList = diveLogRecords.ToList();
            // Holds the latest CO2 value; every data row gets it until a newer CO2 event arrives,
            // and rows before the first one show 0.
            var co2mbar = 0f;
            // Depth of the most recent data sample, used when converting a CO2 reading that
            // appears between samples.
            var previousDepth = 0f;
            var entryCount = 0;
            var rowList = new List<string>();
            var diveTimeInSeconds = diveLog.DiveLogFooter.DiveTimeInSeconds;
            var sampleRateMs = diveLog.DiveLogHeader.SampleRateMs;
            // Computed from the full list, event records included; applied to the finished data
            // rows at the Take below.
            var expectedNumberOfSamples = DiveLogSampleTrimmer.GetExpectedNumberOfDiveSamples(diveLogEntriesList, diveTimeInSeconds, sampleRateMs);
            for (var i = 0; i < diveLogEntriesList.Count; i++)
            {
                var diveLogRecord = diveLogEntriesList[i];
                // Any sample carrying RawBytes is an event record and never becomes a row, whether
                // or not it holds a CO2 reading.
                if (diveLogRecord.RawBytes != null)
                {
                    // We are only interested in saving the co2 record.
                    if (Assets.Scripts.Utility.GasUtil.Co2Event29.IsCo2Reading(diveLogRecord.RawBytes))
                    {
                        var co2ReadingPpm = Assets.Scripts.Utility.GasUtil.Co2Event29.ParseCo2ReadingPpMx10(diveLogRecord.RawBytes);
                        co2mbar = Assets.Scripts.Utility.GasUtil.GetCo2Mbar(diveLog, co2ReadingPpm, previousDepth);
                    }
                    continue;
                }
                // Stored only for data samples, so a CO2 event is converted at the depth of the
                // sample just before it.
                previousDepth = diveLogRecord.Depth;

                // Order must match RecordRowLabels; the four tank columns labelled 1 to 4 take
                // Tank0 to Tank3 messages.
                var entry = new List<string>
                {
                    diveLogRecord.TimeSinceStartInSeconds.ToString(),
                    diveLogRecord.Depth.ToString(),
                    diveLogRecord.NextStopDepth.ToString(),
                    diveLogRecord.TimeToSurface.ToString(),
                    diveLogRecord.AveragePPO2.ToString(),
                    diveLogRecord.FractionO2.ToString(),
                    diveLogRecord.FractionHe.ToString(),
                    diveLogRecord.NextStopTime.ToString(),
                    diveLogRecord.CurrentNoDecoLimit.ToString(),
                    diveLogRecord.CircuitMode.ToString(),
                    diveLogRecord.CcrMode.ToString(),
                    ParsingUtil.CorrectByteForNegativeTemperature(diveLogRecord.WaterTemperature).ToString(),
                    diveLogRecord.GasSwitchNeeded.ToString(),
                    (diveLogRecord.ExternalPPO2 == 1).ToString(),
                    diveLogRecord.SetPointType.ToString(),
                    diveLogRecord.CircuitSwitchType.ToString(),
                    diveLogRecord.Sensor1Millivolts.ToString(),
                    diveLogRecord.Sensor2Millivolts.ToString(),
                    diveLogRecord.Sensor3Millivolts.ToString(),
                    diveLogRecord.BatteryVoltage.ToString("##.###"),
                    DiveLogGasMessageRetriever.Get_Tank0_Message(diveLogRecord, false),
                    DiveLogGasMessageRetriever.Get_Tank1_Message(diveLogRecord, false),
                    DiveLogGasMessageRetriever.Get_Tank2_Message(diveLogRecord, false),
                    DiveLogGasMessageRetriever.Get_Tank3_Message(diveLogRecord, false),
                    DiveLogGasMessageRetriever.Get_GasTime_Message(diveLogRecord),
                    DiveLogGasMessageRetriever.Get_SAC_Message(diveLogRecord, false),
                    diveLogRecord.AscentRate.ToString(),
                    diveLogRecord.SafeAscentDepth.ToString(),
                    co2mbar.ToString()
                };

                // Any values containing commas will mislabel columns when viewed in Excel due to reliance on commas to delimit them.
                // Prevent this by replacing commas with decimals.
                for (var j = 0; j < entry.Count; j++)
                {
                    // In a culture with a comma decimal separator, 1.5 formats as "1,5" and
                    // becomes "1.5" here.
                    entry[j] = entry[j].Replace(',', '.');
                }
                rowList.Add(string.Join(",", entry.ToArray()));
                entryCount++;
            }

            // Keeps the first expectedNumberOfSamples rows; if fewer rows exist, all of them stay.
            rowList = rowList.Take(expectedNumberOfSamples).ToList();

            csvString += string.Join($"{Environment.NewLine}", rowList);
            return csvString;
        }


        /// <summary>
        /// Works on the caller's list in place and returns the same instance; it needs at least
        /// three items, since it writes to indexes 1 and 2.
        /// </summary>
        private static List<string> ModifyListIfDCIEM(List<string> csvSummaryString, DiveLogHeader diveLogHeader)
        {
            // for dciem there are no GF
            if (diveLogHeader.DecoModel == 3)
            {
                csvSummaryString[1] = "";
                csvSummaryString[2] = "";
                return csvSummaryString;
            }
            return csvSummaryString;
        }

        /// <summary>
        /// Single-log form: only the values row, with no header and no trailing newline; the list
        /// wrapper lets it reuse GetCsvLogRowEntries. A call with exactly one DiveLog binds here,
        /// not to the params overload.
        /// </summary>
        public static string ToSummaryCsvString(DiveLog diveLog)
        {
            var rows = new List<DiveLog> { diveLog }.Select(GetCsvLogRowEntries);

            var summaryString = rows.First();

            return string.Join(",", summaryString);
        }

        /// <summary>
        /// Header row, then one row per log, each ending with a newline; with no logs only the
        /// header line is returned.
        /// </summary>
        public static string ToSummaryCsvString(params DiveLog[] diveLogs)
        {
            var summaryString = CsvLogHeaderRow + Environment.NewLine;

            var rows = diveLogs.Select(GetCsvLogRowEntries);
            foreach (var entry in rows)
            {
                summaryString += string.Join(",", entry.ToArray()) + Environment.NewLine;
            }
            return summaryString;
        }


        /// <summary>
        /// Same column order as the summary in ConvertToCsvString, but decimals use a fixed en-US
        /// format and DecoModel 3 leaves the gradient factor cells empty instead of removing them.
        /// </summary>
        private static List<string> GetCsvLogRowEntries(DiveLog diveLog)
        {
            // The culture is built without user overrides, and its number format can be edited, so
            // the decimal separator is forced to a period whatever the machine's settings.
            var numberFormat = new CultureInfo("en-US", false).NumberFormat;
            numberFormat.NumberDecimalSeparator = ".";
            var durationOfDive = CalraTo.DateTimeExtensions.FromUnixTimeStamp(new DateTime(), diveLog.DiveLogFooter.Timestamp) - CalraTo.DateTimeExtensions.FromUnixTimeStamp(new DateTime(), diveLog.DiveLogHeader.Timestamp);
            var rowEntries = new List<string>
            {
                DiveLogMetaDataResolver.GetDiveNumber(diveLog),
                diveLog.DiveLogHeader.GradientFactorLow.ToString(),
                diveLog.DiveLogHeader.GradientFactorHigh.ToString(),
                diveLog.DiveLogHeader.SurfaceTime.ToString(),
                (!DiveLogDepthUtil.DepthUnitsAreMetric(diveLog)).ToString(),
                diveLog.DiveLogHeader.InternalBatteryVoltage.ToString(numberFormat),
                diveLog.DiveLogHeader.CnsPercent.ToString(),
                diveLog.DiveLogDetails.DiveDate.ToString(numberFormat),
                diveLog.DiveLogHeader.O2Sensor1Status.ToString(),
                diveLog.DiveLogHeader.LowPPO2Setpoint.ToString(numberFormat),
                diveLog.DiveLogHeader.HighPPO2Setpoint.ToString(numberFormat),
                diveLog.DiveLogHeader.FirmwareVersion.ToString("X"),
                diveLog.DiveLogFooter.MaxDiveDepth.ToString(numberFormat),
                diveLog.DiveLogFooter.DiveTimeInSeconds.ToString(),
                string.Empty,
                diveLog.DiveLogFooter.InternalBatteryVoltage.ToString(numberFormat),
                diveLog.DiveLogFooter.CnsPercent.ToString(),
                (diveLog.DiveLogDetails.DiveDate + durationOfDive).ToString(numberFormat),
                diveLog.DiveLogFooter.O2Sensor1Status.ToString(),
                diveLog.DiveLogFooter.LowPPO2Setpoint.ToString(numberFormat),
                diveLog.DiveLogFooter.HighPPO2Setpoint.ToString(numberFormat),
                DiveLogSerialNumberUtil.GetSerialNumber(diveLog).ToString("X"),
                diveLog.DiveLogHeader.FirmwareVersion.ToString("X"),
                diveLog.FinalLog.ComputerModel.ToString(),
                DiveLogMetaDataResolver.GetLogVersion(diveLog).ToString(),
                DecoModelUtil.DecoModelString(diveLog.DiveLogHeader.DecoModel),
                DecoModelUtil.GetConservatismString(diveLog),
                diveLog.DiveLogHeader.SurfacePressure.ToString(),
                diveLog.DiveLogFooter.SurfacePressure.ToString(),
                DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog)
            };
            rowEntries = ModifyListIfDCIEM(rowEntries, diveLog.DiveLogHeader);

            return rowEntries;
        }



    }
}
