using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using ExtendedCoreParserUtilities;
using CalraTo;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogUtils
{
    /// <summary>
    /// Gas and tank helpers: tank titles, AI tank pressures, and listings of OC and CC gas mixes.
    /// </summary>
    public static class DiveLogGasUtil
    {
        /// <summary>
        /// Retrieves the tank title based on whether the current tank is a DC tank.
        /// </summary>
        /// <param name="defaultTitle">The primary tank title.</param>
        /// <param name="userTankName">The user defined tank title.</param>
        /// <param name="tankIsDcSupplied">Indicates whether the tank is a DC supplied tank.</param>
        public static string GetTankTitleText(string defaultTitle, string userTankName, bool tankIsDcSupplied)
        {
            // The user-defined name is used only for a DC-supplied tank with a non-empty name.
            // Otherwise the default title is returned, and null becomes "".
            if (!tankIsDcSupplied || string.IsNullOrEmpty(userTankName))
                return defaultTitle ?? "";

            return userTankName ?? "";
        }

        /// <summary>
        /// Builds "title (SN: serial)" for a transmitter that is on. A transmitter that is null or
        /// off gives the localized not-available text.
        /// </summary>
        public static string GetDisplayableTankInfo(DiveLog.DataModel.DiveLog diveLog, DiveTransmitterModel diveTransmitter)
        {
            if (diveTransmitter == null || !diveTransmitter.IsOn)
                return I2.Loc.ScriptLocalization.dive_details.not_available;

            string tankTitle = GetTankTitleText(diveTransmitter.DefaultScriptTerm, diveTransmitter.Name, 
                tankIsDcSupplied: diveTransmitter.IsOn);
            string tankSerial = DiveLogSerialNumberUtil.FormatAiSerialNumber(diveLog, diveTransmitter.UnformattedSerialNumber);

            return $"{tankTitle} (SN: {tankSerial})";
        }

        /// <summary>
        /// The T0 to T3 getters use zero-based sensor indexes 0 to 3. Start reads samples forward,
        /// End reads a reversed copy.
        /// </summary>
        public static int GetT0StartPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords, 0);
        }

        public static int GetT0EndPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            // ToArray makes a copy before reversing, so the caller's list keeps its order. The
            // "end" pressure is the first valid one searched back from the last sample.
            return GetTankPressurePsi(diveLog, diveLogRecords.ToArray().Reverse().ToList(), 0);
        }

        public static int GetT1StartPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords, 1);
        }

        public static int GetT1EndPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords.ToArray().Reverse().ToList(), 1);
        }

        public static int GetT2StartPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords, 2);
        }

        public static int GetT2EndPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords.ToArray().Reverse().ToList(), 2);
        }

        public static int GetT3StartPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords, 3);
        }

        public static int GetT3EndPressurePsi(this DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            return GetTankPressurePsi(diveLog, diveLogRecords.ToArray().Reverse().ToList(), 3);
        }

        /// <summary>
        /// Indicates that the information required to load AI Information from this log is present.
        /// </summary>
        private static bool IsInformationRequiredForAiPresentInDiveLog(DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords)
        {
            // A null sample list, display mode 7, or a log without AI turns off every pressure
            // lookup.
            if (diveLogRecords == null
                || diveLog.DiveLogHeader.DisplayMode == 7
                || !DiveLogAIUtil.IsAIEnabled(diveLog))
                return false;

            return true;
        }

        /// <summary>
        /// Returns the dive log's first non-garbage PSI value.
        /// A Sample is deemed garbage if there was no battery level. Only the first 120 seconds after the diver is under water are searched.
        /// </summary>
        public static int GetTankPressurePsi(DiveLog.DataModel.DiveLog diveLog, List<DiveLog.DataModel.DiveLogSample> diveLogRecords, int sensorIndex)
        {
            // Returns -1 for every "no pressure" case: no samples, no AI, sensor off, or no valid
            // sample in the window. Count is read before the null check below, so a null list
            // throws here.
            if (diveLogRecords.Count <= 0)
                return -1;
            if (!IsInformationRequiredForAiPresentInDiveLog(diveLog, diveLogRecords))
                return -1;

            // From log version 13 the header carries an AI_T{n}_On flag, one-based, so sensor
            // index 0 reads AI_T1_On. A header without that field throws here.
            if (DiveLogMetaDataResolver.GetLogVersion(diveLog) > 12)
            {
                if (!(bool)diveLog.DiveLogHeader.GetType().GetField($"AI_T{sensorIndex + 1}_On").GetValue(diveLog.DiveLogHeader))
                    return -1;
            }
            else
            {
                // for logs with version 12 or lower only T0 and T1 were supported
                if (sensorIndex > 1)
                    return -1;
            }

            // Reflection resolves WAISensor{index}Battery and Pressure by name, so renaming those
            // sample properties breaks this lookup at runtime.
            var batteryProp = diveLogRecords[0].GetType().GetProperty($"WAISensor{sensorIndex}Battery");
            var pressureProp = diveLogRecords[0].GetType().GetProperty($"WAISensor{sensorIndex}Pressure");

            return GetFirstValidPressure(diveLog,
                diveLogRecords,
                x => DiveLogParserLocalizedUtil.AiPressureIsValid((int)batteryProp.GetValue(x), (int)pressureProp.GetValue(x)),
                x => (int)pressureProp.GetValue(x)
            );
        }

        /// <summary>
        /// Scans from the first sample deeper than 0.9 after depth conversion, then counts
        /// sample-rate time. It gives up after 120 s of underwater samples.
        /// </summary>
        private static int GetFirstValidPressure(DiveLog.DataModel.DiveLog diveLog, IEnumerable<DiveLog.DataModel.DiveLogSample> diveLogRecords,
            System.Func<DiveLog.DataModel.DiveLogSample, bool> condition, System.Func<DiveLog.DataModel.DiveLogSample, int> getPressureFunc)
        {
            if (diveLog?.DiveLogHeader == null)
                return -1;

            float diveDuration = 0f;
            bool divingStarted = false;

            foreach (var sample in diveLogRecords)
            {
                // Once diving has started, later shallow samples are still checked. Only the first
                // crossing gates the window.
                if (!divingStarted)
                {
                    // look until the diver is under water
                    divingStarted = UnitConverter.ConvertDepth(sample.Depth, diveLog.DiveLogHeader.DepthUnitSystem) > 0.9f;
                    if (!divingStarted)
                        continue;
                }

                // Each underwater sample adds SampleRateMs / 1000 seconds. With a 10000 ms rate,
                // 12 samples reach 120 s and the 13th returns -1.
                diveDuration += (diveLog.DiveLogHeader.SampleRateMs / 1_000f);
                if(diveDuration > 120f) // 2 min = 120 sec
                    return -1;

                if (condition(sample))
                    return getPressureFunc(sample);
            }

            return -1;
        }

        /// <summary>
        /// Zero-pads to two digits, so 5 becomes "05" and 100 stays "100".
        /// </summary>
        public static string CurrentGasPercentToString(int value)
        {
            return $"{value:00}";
        }

        /// <summary>
        /// Indicates whether OC Gas 1 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_OC_Gas_1(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            // OC and CC gas numbers 1 to 5 map to header fields Gas0 to Gas4. A mix counts as
            // present when O2 or He is above zero.
            return diveLogHeader.OcGas0O2Percent > 0 || diveLogHeader.OcGas0HePercent > 0;
        }

        /// <summary>
        /// Indicates whether OC Gas 2 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_OC_Gas_2(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.OcGas1O2Percent > 0 || diveLogHeader.OcGas1HePercent > 0;
        }

        /// <summary>
        /// Indicates whether OC Gas 3 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_OC_Gas_3(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.OcGas2O2Percent > 0 || diveLogHeader.OcGas2HePercent > 0;
        }

        /// <summary>
        /// Indicates whether OC Gas 4 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_OC_Gas_4(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.OcGas3O2Percent > 0 || diveLogHeader.OcGas3HePercent > 0;
        }

        /// <summary>
        /// Indicates whether OC Gas 5 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_OC_Gas_5(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.OcGas4O2Percent > 0 || diveLogHeader.OcGas4HePercent > 0;
        }

        /// <summary>
        /// Indicates whether CC Gas 1 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_CC_Gas_1(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.CcGas0O2Percent > 0 || diveLogHeader.CcGas0HePercent > 0;
        }

        /// <summary>
        /// Indicates whether CC Gas 2 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_CC_Gas_2(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.CcGas1O2Percent > 0 || diveLogHeader.CcGas1HePercent > 0;
        }

        /// <summary>
        /// Indicates whether CC Gas 3 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_CC_Gas_3(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.CcGas2O2Percent > 0 || diveLogHeader.CcGas2HePercent > 0;
        }

        /// <summary>
        /// Indicates whether CC Gas 4 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_CC_Gas_4(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.CcGas3O2Percent > 0 || diveLogHeader.CcGas3HePercent > 0;
        }

        /// <summary>
        /// Indicates whether CC Gas 5 contains either an O2 or He percent.
        /// </summary>

        public static bool Has_CC_Gas_5(DiveLog.DataModel.DiveLogHeader diveLogHeader)
        {
            return diveLogHeader.CcGas4O2Percent > 0 || diveLogHeader.CcGas4HePercent > 0;
        }

        /// <summary>
        /// Formats a mix as O2/He with two-digit padding, so 21 and 0 give "21/00".
        /// </summary>
        public static string GetGasAsString(int o2Gas, int h3Gas)
        {
            return $"{o2Gas:00}/{h3Gas:00}";
        }

        /// <summary>
        /// Returns a list of gasses being used in the dive log header.
        /// </summary>
        public static List<string> GetOcGasses(DiveLog.DataModel.DiveLogHeader header)
        {
            // Gases are listed in slot order and empty slots are skipped, so a list index does not
            // match the header slot number.
            var gasses = new List<string>();
            if (Has_OC_Gas_1(header))
                gasses.Add(GetGasAsString(header.OcGas0O2Percent, header.OcGas0HePercent));

            if (Has_OC_Gas_2(header))
                gasses.Add(GetGasAsString(header.OcGas1O2Percent, header.OcGas1HePercent));

            if (Has_OC_Gas_3(header))
                gasses.Add(GetGasAsString(header.OcGas2O2Percent, header.OcGas2HePercent));

            if (Has_OC_Gas_4(header))
                gasses.Add(GetGasAsString(header.OcGas3O2Percent, header.OcGas3HePercent));

            if (Has_OC_Gas_5(header))
                gasses.Add(GetGasAsString(header.OcGas4O2Percent, header.OcGas4HePercent));

            return gasses;
        }

        /// <summary>
        /// Returns a list of gasses being used in the dive log header.
        /// </summary>
        public static List<string> GetCcGasses(DiveLog.DataModel.DiveLogHeader header)
        {
            var gasses = new List<string>();
            if (Has_CC_Gas_1(header))
                gasses.Add(GetGasAsString(header.CcGas0O2Percent, header.CcGas0HePercent));

            if (Has_CC_Gas_2(header))
                gasses.Add(GetGasAsString(header.CcGas1O2Percent, header.CcGas1HePercent));

            if (Has_CC_Gas_3(header))
                gasses.Add(GetGasAsString(header.CcGas2O2Percent, header.CcGas2HePercent));

            if (Has_CC_Gas_4(header))
                gasses.Add(GetGasAsString(header.CcGas3O2Percent, header.CcGas3HePercent));

            if (Has_CC_Gas_5(header))
                gasses.Add(GetGasAsString(header.CcGas4O2Percent, header.CcGas4HePercent));

            return gasses;
        }
    }
}
