/*
 * Turns one dive log and its sample list into a printable model made of keyed text fields, keyed
 * image names and a plot model. BuildDiveLogPrintingModel is the only entry point: it creates the
 * model and passes it to a series of section helpers, and each helper writes its own keys into the
 * model's text and image dictionaries. The summary, gear, environment, gas and problem helpers
 * each also return their section's notes as a string. The entry point joins those strings, in call
 * order, into one combined notes field. Depth and computer data add fields only, and the plot
 * model is built last from the same log and samples.
 */
using Assets.Scripts.DiveLogs.Utils;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Printing.Printer.PrintableOxyplot;
using Assets.Scripts.Utility;
using CoreParserUtilities;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using I2.Loc;
using CalraTo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static Settings;
using static CalraTo.SettingDefinitions;

namespace Assets.Scripts.Printing.Model
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Stateless: every member is static, and the private helpers write only into the model passed
    /// to them, so one call builds one independent model.
    /// </summary>
    public class DiveLogPrintingModelFactory
    {
        /// <summary>
        /// Text-field keys for the summary section. The summary_notes key always gets a value,
        /// which is an empty string when there are no notes.
        /// </summary>
        private const string FIELD_SUMMARY_DIVE_NUMBER = "dive_number";
        private const string FIELD_SUMMARY_DIVE_DATE = "date";
        private const string FIELD_SUMMARY_DIVE_TIME = "time";
        private const string FIELD_SUMMARY_DIVE_LOCATION = "location";
        private const string FIELD_SUMMARY_DIVE_SITE = "site";
        private const string FIELD_SUMMARY_DIVE_BUDDY = "buddy";
        private const string FIELD_SUMMARY_NOTES = "summary_notes";

        /// <summary>
        /// Gear keys. The apparatus and dress keys are also reused as the base name of an image
        /// key, with the image postfix appended.
        /// </summary>
        private const string FIELD_GEAR_APPARATUS = "apparatus";
        private const string FIELD_GEAR_DRESS = "dress";
        private const string FIELD_GEAR_GASSES_SIZE = "tank_size";
        private const string FIELD_GEAR_WEIGHT = "weight";
        private const string FIELD_GEAR_NOTES = "gear_notes";

        /// <summary>
        /// Environment keys. The environment_notes key is added only when environment notes exist,
        /// unlike the notes keys of the other sections.
        /// </summary>
        private const string FIELD_ENVIRONMENT_MIN_TEMP = "min_temp";
        private const string FIELD_ENVIRONMENT_MAX_TEMP = "max_temp";
        private const string FIELD_ENVIRONMENT_AVG_TEMP = "avg_temp";
        private const string FIELD_ENVIRONMENT_SURFACE_PRESSURE = "surface_pressure";
        private const string FIELD_ENVIRONMENT_AIR_TEMP = "air_temp";
        private const string FIELD_ENVIRONMENT_VISIBILITY = "visibility";
        private const string FIELD_ENVIRONMENT_WEATHER = "weather";
        private const string FIELD_ENVIRONMENT_PLATFORM = "platform";
        private const string FIELD_ENVIRONMENT_ENVIRONMENT = "environment";
        private const string FIELD_ENVIRONMENT_CONDITIONS = "conditions";
        private const string FIELD_ENVIRONMENT_NOTES = "environment_notes";

        /// <summary>
        /// Per-tank key patterns. {0} takes a 1-based tank number, so the first tank yields keys
        /// such as "tank1_start_pressure" and the fourth yields "tank4_name".
        /// </summary>
        private const string FIELD_GASSES_START_PRESSURE_FORMAT = "tank{0}_start_pressure";
        private const string FIELD_GASSES_END_PRESSURE_FORMAT = "tank{0}_end_pressure";
        private const string FIELD_GASSES_AVERAGE_SAC_FORMAT = "tank{0}_average_sac";
        private const string FIELD_GASSES_NAME_FORMAT = "tank{0}_name";
        private const string FIELD_GASSES_OC_GASES = "oc_gases";
        private const string FIELD_GASSES_CC_GASES = "cc_gases";
        private const string FIELD_GASSES_NOTES = "gasses_notes";

        /// <summary>
        /// Problem-section keys, each also used as the base of an image key.
        /// </summary>
        private const string FIELD_PROBLEMS_THERMAL_COMFORT = "thermal_comfort";
        private const string FIELD_PROBLEMS_WORKLOAD = "workload";
        private const string FIELD_PROBLEMS_PROBLEMS = "problems";
        private const string FIELD_PROBLEMS_EQUIPMENT_MALFUNCTION = "equipment_malfunction";
        private const string FIELD_PROBLEMS_ANY_SYMPTOMS = "any_symptoms";
        private const string FIELD_PROBLEMS_EXPOSURE_TO_ALTITUDE = "exposure_to_altitude";
        private const string FIELD_PROBLEMS_NOTES = "problem_notes";

        /// <summary>
        /// Dive-computer keys, filled from the log header, the footer and helper utilities.
        /// </summary>
        private const string FIELD_COMPUTER_MODEL = "model";
        private const string FIELD_COMPUTER_SERIAL_NUMBER = "serial_number";
        private const string FIELD_COMPUTER_FIRMWARE_VERSION = "firmware_version";
        private const string FIELD_COMPUTER_LOG_VERSION = "log_version";
        private const string FIELD_COMPUTER_BATTERY_TYPE = "battery_type";
        private const string FIELD_COMPUTER_BATTERY_V_START = "battery_v_start";
        private const string FIELD_COMPUTER_BATTERY_V_END = "battery_v_end";
        private const string FIELD_COMPUTER_MODE = "mode";
        private const string FIELD_COMPUTER_SAMPLE_RATE = "sample_rate";
        private const string FIELD_COMPUTER_RECORDED_UNITS = "recorded_units";
        private const string FIELD_COMPUTER_SALINITY_SETTINGS = "salinity_settings";
        private const string FIELD_COMPUTER_DECO_MODEL = "deco_model";
        private const string FIELD_COMPUTER_CONSERVATISM = "conservatism";
        private const string FIELD_COMPUTER_CNS_START = "cns_start";
        private const string FIELD_COMPUTER_CNS_END = "cns_end";
        private const string FIELD_COMPUTER_DAYLIGHT_SAVINGS = "daylight_savings";
        private const string FIELD_COMPUTER_TIMEZONE_OFFSET = "timezone_offset";
        private const string FIELD_COMPUTER_END_SURFACE_GF = "end_surface_gf";
        private const string FIELD_COMPUTER_DIVE_COMPUTER = "dive_computer";

        /// <summary>
        /// Depth and bottom-time keys, whose values come from the plot model factory's helpers.
        /// </summary>
        private const string FIELD_BOTTOM_TIME = "bottomtime";
        private const string FIELD_DEPTH_AVERAGE = "depth_average";
        private const string FIELD_DEPTH_MAX = "depth_max";

        /// <summary>
        /// FIELD_POSTFIX_IMAGE is appended to a text key to form its image key, for example
        /// "weather" becomes "weather_image". dive_notes holds the joined notes of all sections.
        /// </summary>
        private const string FIELD_POSTFIX_IMAGE = "_image";
        private const string FIELD_ALL_DIVE_NOTES = "dive_notes";

        /// <summary>
        /// Calls each section helper once on a fresh model, so each fixed key is added once per
        /// build. diveLogRecords is used only by the computer section and the plot model.
        /// </summary>
        public static DiveLogPrintingModel BuildDiveLogPrintingModel(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            // The dive id is set before any field is added.
            var diveLogPrintingModel = new DiveLogPrintingModel
            {
                diveId = DiveLogSerialNumberUtil.GetDiveID(diveLog)
            };
            // The notes accumulate in this call order: summary, gear, environment, gases,
            // problems. Each non-empty part already ends in "\n\n", so reordering these calls
            // reorders the printed notes. For example, with only gear notes "Fins" the result is
            // "Gear Notes:\nFins\n\n".
            var diveNotes = AddSummaryDataToPrintModel(diveLog, diveLogPrintingModel);
            diveNotes += AddGearDataToPrintModel(diveLog, diveLogPrintingModel);
            diveNotes += AddEnvironmentDataToPrintModel(diveLog, diveLogPrintingModel);
            diveNotes += AddGassesDataToPrintModel(diveLog, diveLogPrintingModel);
            diveNotes += AddProblemsDataToPrintModel(diveLog, diveLogPrintingModel);
            // Depth and computer data contribute no notes, so their return values are not
            // collected.
            AddDepthInfoToPrintingModel(diveLog, diveLogPrintingModel);
            AddComputerDataToPrintModel(diveLog, diveLogRecords, diveLogPrintingModel);
            // Stored only after every section has run, because it needs every section's notes
            // string.
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ALL_DIVE_NOTES, diveNotes);
            diveLogPrintingModel.PrintableDiveLogPlotModel = PrintableDiveLogPlotModelFactory.BuildPrintableDiveLogPlotModel(diveLog, diveLogRecords);
            return diveLogPrintingModel;
        }

        /// <summary>
        /// Copies three values as produced by the plot model factory's helpers, with no further
        /// formatting here.
        /// </summary>
        private static void AddDepthInfoToPrintingModel(DiveLog diveLog, DiveLogPrintingModel diveLogPrintingModel)
        {
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_BOTTOM_TIME, PrintableDiveLogPlotModelFactory.GetBottomTime(diveLog));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_DEPTH_AVERAGE, PrintableDiveLogPlotModelFactory.GetAverageDepth(diveLog));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_DEPTH_MAX, PrintableDiveLogPlotModelFactory.GetMaxDepth(diveLog));
        }

        /// <summary>
        /// Writes the summary text fields and returns the notes part. Unlike the other sections,
        /// this part has no heading: it is the raw notes followed by a blank line.
        /// </summary>
        private static string AddSummaryDataToPrintModel(DiveLog diveLog, DiveLogPrintingModel diveLogPrintingModel)
        {
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_DIVE_NUMBER, diveLog.DiveLogDetails.DiveNumber.Value);
            // The date and the time of day go into separate fields. The date uses the current
            // culture's short format, and the time uses TimeSpan's default form, for example
            // "14:05:00".
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_DIVE_DATE, diveLog.DiveLogDetails.DiveDate.Date.ToShortDateString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_DIVE_TIME, diveLog.DiveLogDetails.DiveDate.TimeOfDay.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_DIVE_LOCATION, diveLog.DiveLogDetails.Location.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_DIVE_SITE, diveLog.DiveLogDetails.Site.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_DIVE_BUDDY, diveLog.DiveLogDetails.Buddy.Value);
            var diveNotes = "";
            // Empty or null notes leave the part as "", so they add nothing to the combined dive
            // notes.
            if (!string.IsNullOrEmpty(diveLog.DiveLogDetails.Notes.Value))
            {
                diveNotes = diveLog.DiveLogDetails.Notes.Value + "\n\n";
            }
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_SUMMARY_NOTES, diveNotes);
            return diveNotes;
        }

        /// <summary>
        /// Writes the gear text fields, adds image names for apparatus and dress, and returns the
        /// gear notes under a "Gear Notes:" heading.
        /// </summary>
        private static string AddGearDataToPrintModel(DiveLog diveLog, DiveLogPrintingModel diveLogPrintingModel)
        {
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GEAR_APPARATUS, diveLog.DiveLogDetails.Apparatus.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GEAR_DRESS, diveLog.DiveLogDetails.Dress.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GEAR_GASSES_SIZE, diveLog.DiveLogDetails.TankSize.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GEAR_WEIGHT, diveLog.DiveLogDetails.Weight.Value);

            // Image keys are derived from the text keys, so the apparatus value is stored both as
            // text and, with "/" removed, as "apparatus_image".
            AddImageField(diveLogPrintingModel, FIELD_GEAR_APPARATUS, diveLog.DiveLogDetails.Apparatus.Value);
            AddImageField(diveLogPrintingModel, FIELD_GEAR_DRESS, diveLog.DiveLogDetails.Dress.Value);

            var diveNotes = "";
            if (!string.IsNullOrEmpty(diveLog.DiveLogDetails.GearNotes.Value))
            {
                diveNotes = "Gear Notes:\n" + diveLog.DiveLogDetails.GearNotes.Value + "\n\n";
            }
            // The key is added even when the notes are empty, with "" as its value.
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GEAR_NOTES, diveNotes);
            return diveNotes;
        }

        /// <summary>
        /// Converts the recorded temperatures to the user's temperature unit and writes the
        /// environment fields. It returns the environment notes, which are also stored under their
        /// key only when present.
        /// </summary>
        private static string AddEnvironmentDataToPrintModel(DiveLog diveLog, DiveLogPrintingModel diveLogPrintingModel)
        {
            // The log's temperature unit is taken from its depth unit system, so a log recorded in
            // one unit system has its temperatures read in that system's unit.
            TemperatureUnits logCelsius = Settings.ToTemperatureUnits((LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem);
            // Each value is converted from the log's unit to the setting's unit and then rounded
            // to one decimal, for example 12.34 becomes 12.3, before the unit label is appended.
            float min = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.InterpretedLogData.MinTemp, logCelsius, Settings.TemperatureUnit), 1);
            float max = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.InterpretedLogData.MaxTemp, logCelsius, Settings.TemperatureUnit), 1);
            float avg = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.InterpretedLogData.AverageTemp, logCelsius, Settings.TemperatureUnit), 1);
            // The air temperature is free text: it is not converted, it only gets the unit label,
            // and only when it is non-empty, so a blank entry stays blank.
            string airTemp = diveLog.DiveLogDetails.AirTemperature.Value;
            if (!string.IsNullOrEmpty(airTemp))
            {
                airTemp += SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit);
            }

            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_MIN_TEMP, min.ToString() + SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_MAX_TEMP, max.ToString() + SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_AVG_TEMP, avg.ToString() + SettingDefinitions.FriendlyTemperatureUnit(Settings.TemperatureUnit));
            // The surface pressure is printed as stored in the header, with no unit conversion or
            // label.
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_SURFACE_PRESSURE, diveLog.DiveLogHeader.SurfacePressure.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_AIR_TEMP, airTemp);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_VISIBILITY, diveLog.DiveLogDetails.Visibility.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_WEATHER, diveLog.DiveLogDetails.Weather.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_PLATFORM, diveLog.DiveLogDetails.Platform.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_ENVIRONMENT, diveLog.DiveLogDetails.Environment.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_CONDITIONS, diveLog.DiveLogDetails.Conditions.Value);

            // Image names for the weather, platform, environment and conditions fields, taken from
            // the same values as the text fields.
            AddImageField(diveLogPrintingModel, FIELD_ENVIRONMENT_WEATHER, diveLog.DiveLogDetails.Weather.Value);
            AddImageField(diveLogPrintingModel, FIELD_ENVIRONMENT_PLATFORM, diveLog.DiveLogDetails.Platform.Value);
            AddImageField(diveLogPrintingModel, FIELD_ENVIRONMENT_ENVIRONMENT, diveLog.DiveLogDetails.Environment.Value);
            AddImageField(diveLogPrintingModel, FIELD_ENVIRONMENT_CONDITIONS, diveLog.DiveLogDetails.Conditions.Value);

            string diveNotes = "";
            // Only here is the notes key conditional, so the model has no environment_notes key at
            // all when the notes are empty.
            if (!string.IsNullOrEmpty(diveLog.DiveLogDetails.EnvironmentNotes.Value))
            {
                diveNotes = "Environment Notes:\n" + diveLog.DiveLogDetails.EnvironmentNotes.Value + "\n\n";
                diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_ENVIRONMENT_NOTES, diveNotes);
            }
            return diveNotes;
        }

        /// <summary>
        /// Writes the per-tank pressure, SAC and name fields, the open-circuit and closed-circuit
        /// gas lists, and the gas notes. When the tank profile string cannot be turned into data,
        /// the method returns "" before adding any of its keys.
        /// </summary>
        private static string AddGassesDataToPrintModel(DiveLog diveLog, DiveLogPrintingModel diveLogPrintingModel)
        {
            TankProfileData diveLogTankProfileData = TankProfileSerializer.ConvertStringToTankProfileData(diveLog.DiveLogDetails.TankProfileData.Value);
            if (diveLogTankProfileData == null)
            {
                return string.Empty;
            }

            // Always four tanks, so TankData must have at least four entries. Each tank gets keys
            // numbered 1 to 4.
            for (int i = 0; i < 4; i++)
            {
                // The pressures are converted from PSI text to the settings unit. A negative
                // result is printed as the localized not-applicable abbreviation.
                float tankStartPressure = GasUtil.ConvertPSIPressureStringToSettingsUnit(diveLogTankProfileData.TankData[i].StartPressurePSI);
                float tankEndPressure = GasUtil.ConvertPSIPressureStringToSettingsUnit(diveLogTankProfileData.TankData[i].EndPressurePSI);
                // The SAC is rounded to two decimals, so 12.3456 becomes 12.35. A value of zero or
                // below counts as not applicable. The trailing space separates the number from the
                // unit that AddTankInfoToPrintingModel appends.
                double calculatedAverageSAC = Math.Round(GasUtil.CalculateSacValueFromTankData(diveLogTankProfileData.TankData[i]), 2);
                string notApplicableDiveComputerValue = ScriptLocalization.dive_computer.not_applicable_abbreviation;

                // Formats a valid pressure as the value, a space and the tank unit.
                string tankStartPressureString = tankStartPressure < 0 ? notApplicableDiveComputerValue : string.Format("{0} {1}", tankStartPressure, Settings.TankUnit);
                string tankEndPressureString = tankEndPressure < 0 ? notApplicableDiveComputerValue : string.Format("{0} {1}", tankEndPressure, Settings.TankUnit);
                string avgSACString = calculatedAverageSAC <= 0 ? notApplicableDiveComputerValue : calculatedAverageSAC.ToString(CultureInfo.CurrentCulture) + " ";

                // i + 1 turns the 0-based loop index into the 1-based number used in the key
                // names.
                AddTankInfoToPrintingModel(diveLogPrintingModel, i + 1, tankStartPressureString, tankEndPressureString, avgSACString, diveLogTankProfileData.TankData[i].DiveTransmitter.Name);
            }
            // The gas lists are joined with "-" into single strings. An empty list gives "".
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GASSES_OC_GASES, string.Join("-", DiveLogGasUtil.GetOcGasses(diveLog.DiveLogHeader)));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GASSES_CC_GASES, string.Join("-", DiveLogGasUtil.GetCcGasses(diveLog.DiveLogHeader)));

            string diveNotes = "";
            if (!string.IsNullOrEmpty(diveLog.DiveLogDetails.GasNotes.Value))
            {
                diveNotes = "Gases Notes:\n" + diveLog.DiveLogDetails.GasNotes.Value + "\n\n";
            }
            // Add the logged sidemount SAC rates
            List<int> gtrTanks = DiveLogGtrUtil.GetGTRTanks(diveLog);
            // The titles are built from the header's tank names and on-flags, with "Tank N" as the
            // fallback text passed in.
            List<string> tankNames = new List<string>() {
                    DiveLogByteUtil.GetTankTitleText("Tank 1", diveLog.DiveLogHeader.AI_T1_Name, diveLog.DiveLogHeader.AI_T1_On),
                    DiveLogByteUtil.GetTankTitleText("Tank 2", diveLog.DiveLogHeader.AI_T2_Name, diveLog.DiveLogHeader.AI_T2_On),
                    DiveLogByteUtil.GetTankTitleText("Tank 3", diveLog.DiveLogHeader.AI_T3_Name, diveLog.DiveLogHeader.AI_T3_On),
                    DiveLogByteUtil.GetTankTitleText("Tank 4", diveLog.DiveLogHeader.AI_T4_Name, diveLog.DiveLogHeader.AI_T4_On)
            };
            // For example, tanks at positions 0 and 1 give "<title 1>,<title 2>: <average>
            // <unit>/MIN". The average is the footer's single average SAC, not a per-tank value.
            if (gtrTanks.Count > 1)
            {
                string gtrTanksString = string.Join(",", gtrTanks.Select(i => tankNames[i])) ?? "";
                string averageGtrSAC = DiveLogByteUtil.PressureText(diveLog.DiveLogFooter.AverageSacPSIPerMin);
                diveNotes = diveNotes + "Sidemount SAC:\n" + gtrTanksString + ": " + averageGtrSAC + " " + Settings.TankUnit + "/MIN" + "\n\n";
            }

            // The stored gas notes include the sidemount text, so the same string feeds both this
            // key and the combined dive notes.
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_GASSES_NOTES, diveNotes);
            return diveNotes;
        }

        /// <summary>
        /// Adds the four fields for one tank under its 1-based number. startPressureInSettingsUnit
        /// and endPressureInSettingsUnit arrive already formatted.
        /// </summary>
        private static void AddTankInfoToPrintingModel(DiveLogPrintingModel printingModel, int tankIndex, string startPressureInSettingsUnit, string endPressureInSettingsUnit, string sacRateString, string tankName)
        {
            // When the SAC is not the not-applicable marker, the tank unit and "/min" are appended
            // to it. Given "12.35 ", this produces "12.35 " followed by the unit and "/min".
            sacRateString = sacRateString.Equals(ScriptLocalization.dive_computer.not_applicable_abbreviation) ? ScriptLocalization.dive_computer.not_applicable_abbreviation : sacRateString + Settings.TankUnit + "/min";
            printingModel.TextFieldsDictionary.Add(string.Format(FIELD_GASSES_START_PRESSURE_FORMAT, tankIndex), startPressureInSettingsUnit);
            printingModel.TextFieldsDictionary.Add(string.Format(FIELD_GASSES_END_PRESSURE_FORMAT, tankIndex), endPressureInSettingsUnit);
            printingModel.TextFieldsDictionary.Add(string.Format(FIELD_GASSES_AVERAGE_SAC_FORMAT, tankIndex), sacRateString);
            printingModel.TextFieldsDictionary.Add(string.Format(FIELD_GASSES_NAME_FORMAT, tankIndex), tankName);
        }

        /// <summary>
        /// Writes the six problem fields and their image names, and returns the issue notes under a
        /// "Problems Notes:" heading. The notes key is always added, with "" when there are no
        /// notes.
        /// </summary>
        private static string AddProblemsDataToPrintModel(DiveLog diveLog, DiveLogPrintingModel diveLogPrintingModel)
        {
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_THERMAL_COMFORT, diveLog.DiveLogDetails.ThermalComfort.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_WORKLOAD, diveLog.DiveLogDetails.Workload.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_PROBLEMS, diveLog.DiveLogDetails.Problems.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_EQUIPMENT_MALFUNCTION, diveLog.DiveLogDetails.Malfunctions.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_ANY_SYMPTOMS, diveLog.DiveLogDetails.Symptoms.Value);
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_EXPOSURE_TO_ALTITUDE, diveLog.DiveLogDetails.ExposureToAltitude.Value);

            AddImageField(diveLogPrintingModel, FIELD_PROBLEMS_THERMAL_COMFORT, diveLog.DiveLogDetails.ThermalComfort.Value);
            AddImageField(diveLogPrintingModel, FIELD_PROBLEMS_WORKLOAD, diveLog.DiveLogDetails.Workload.Value);
            AddImageField(diveLogPrintingModel, FIELD_PROBLEMS_PROBLEMS, diveLog.DiveLogDetails.Problems.Value);
            AddImageField(diveLogPrintingModel, FIELD_PROBLEMS_EQUIPMENT_MALFUNCTION, diveLog.DiveLogDetails.Malfunctions.Value);
            AddImageField(diveLogPrintingModel, FIELD_PROBLEMS_ANY_SYMPTOMS, diveLog.DiveLogDetails.Symptoms.Value);
            AddImageField(diveLogPrintingModel, FIELD_PROBLEMS_EXPOSURE_TO_ALTITUDE, diveLog.DiveLogDetails.ExposureToAltitude.Value);

            string diveNotes = "";
            if (!string.IsNullOrEmpty(diveLog.DiveLogDetails.IssueNotes.Value))
            {
                diveNotes = "Problems Notes:\n" + diveLog.DiveLogDetails.IssueNotes.Value + "\n\n";
            }
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_PROBLEMS_NOTES, diveNotes);
            return diveNotes;
        }

        /// <summary>
        /// Fills the dive-computer fields from the header, the footer and helper utilities.
        /// diveLogRecords is not read in this method.
        /// </summary>
        private static void AddComputerDataToPrintModel(DiveLog diveLog, List<DiveLogSample> diveLogRecords, DiveLogPrintingModel diveLogPrintingModel)
        {
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_MODEL, DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog));
            // The serial number is printed as uppercase hexadecimal, so 255 becomes "FF".
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_SERIAL_NUMBER, DiveLogSerialNumberUtil.GetSerialNumber(diveLog).ToString("X"));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_FIRMWARE_VERSION, diveLog.DiveLogHeader.FirmwareVersion.ToString());
            // The log version is resolved here and again for the mode name, which depends on the
            // display mode, the OC recreational sub-mode and that version.
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_LOG_VERSION, DiveLogMetaDataResolver.GetLogVersion(diveLog).ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_BATTERY_TYPE, DiveLogBatteryUtil.GetBatteryType(diveLog.DiveLogHeader));
            // The battery voltage is taken from the header at the start and from the footer at the
            // end. CNS is read the same way.
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_BATTERY_V_START, diveLog.DiveLogHeader.InternalBatteryVoltage.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_BATTERY_V_END, diveLog.DiveLogFooter.InternalBatteryVoltage.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_MODE, DiveLogModeUtils.GetModeName(diveLog.DiveLogHeader.DisplayMode, diveLog.DiveLogHeader.OCRecSubMode, DiveLogMetaDataResolver.GetLogVersion(diveLog)));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_SAMPLE_RATE, diveLog.DiveLogHeader.SampleRateMs.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_RECORDED_UNITS, DiveLogDepthUtil.DepthUnitsAreMetric(diveLog) ? "Metric" : "Imperial");
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_SALINITY_SETTINGS, DiveLogEnvironmentUtils.GetSalinityString(diveLog.DiveLogHeader.Salinity));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_DECO_MODEL, DecoModelUtil.DecoModelString(diveLog.DiveLogHeader.DecoModel));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_CONSERVATISM, DecoModelUtil.GetConservatismString(diveLog));
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_CNS_START, diveLog.DiveLogHeader.CnsPercent.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_CNS_END, diveLog.DiveLogFooter.CnsPercent.ToString());
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_DAYLIGHT_SAVINGS, diveLog.DiveLogHeader.DayLightSavings ? "On" : "Off");
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_TIMEZONE_OFFSET, diveLog.DiveLogHeader.TimeZoneOffsetInMinutes.ToString());
            // PeakEndGF99 is followed by " %". When the header's deco model value is 3, the
            // not-applicable abbreviation is stored instead.
            var computerEndSurfaceGF = diveLog.InterpretedLogData.PeakEndGF99.ToString() + " %";
            diveLogPrintingModel.TextFieldsDictionary.Add(FIELD_COMPUTER_END_SURFACE_GF, diveLog.DiveLogHeader.DecoModel == 3
                ? ScriptLocalization.dive_computer.not_applicable_abbreviation
                : computerEndSurfaceGF);
            // The friendly product name doubles as the image name for the dive computer, after "/"
            // is stripped.
            AddImageField(diveLogPrintingModel, FIELD_COMPUTER_DIVE_COMPUTER, DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog));
        }

        /// <summary>
        /// Stores value under key plus "_image". A null value adds no key, while an empty string is
        /// still added as "".
        /// </summary>
        private static void AddImageField(DiveLogPrintingModel diveLogPrintingModel, string key, string value)
        {
            if (value == null) { return; }
            // Every "/" is removed from the value, so "OC/Rec" is stored as "OCRec".
            value = value.Replace("/", "");
            diveLogPrintingModel.ImageFieldsDictionary.Add(key + FIELD_POSTFIX_IMAGE, value);
        }
    }
}
