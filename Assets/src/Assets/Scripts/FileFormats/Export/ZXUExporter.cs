/*
 * Renders one dive as ZXU text: file, computer and dive headers, one line per sample inside the
 * ZDP block, and the ZDT trailer, joined with the platform newline. All numbers and dates are
 * formatted with the invariant culture, so the decimal separator is a dot whatever the user's
 * locale. Samples that carry RawBytes are left out. The temperatures of the written samples are
 * collected so the trailer can report their minimum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.QuabeRix.Modules.UDDF.UDDFExport;
using CalraTo;
using DiveLogModels;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The dive as a ZXU file (the DL7 text segments): file header FSH, computer header ZRH, dive
    /// header ZDH (interval, start), the samples between ZDP{ and ZDP} (minutes, depth in meters,
    /// ceiling in meters, water temperature in Celsius) and the dive trailer ZDT (maximum depth, end).
    /// </summary>
    public class ZXUExporter : LogDataFileExporter
    {
        /// <summary>
        /// Year through seconds on a 24-hour clock, with no separators.
        /// </summary>
        private const string DATE_FORMAT = "yyyyMMddHHmmss";

        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples)
        {
            var header = diveLog.DiveLogHeader;
            var invariant = CultureInfo.InvariantCulture;
            // The header timestamp is read as Unix seconds and used as clock time at offset zero,
            // with no local-time conversion.
            var start = DateTimeOffset.FromUnixTimeSeconds(header.Timestamp).DateTime;
            // The temperature unit is inferred from the log's depth unit system, which matches how
            // the temperature series reads it.
            var temperatureUnits = SettingDefinitions.ToTemperatureUnits((SettingDefinitions.LengthUnits)header.DepthUnitSystem);
            var diveNumber = DiveLogMetaDataResolver.GetDiveNumber(diveLog);
            var records = samples.Where(sample => sample.RawBytes == null).ToList();
            var temperatures = new List<int>();

            // The serial number is written as uppercase hex. The sample interval is written as
            // "Q<seconds>S", derived from SampleRateMs divided by 1000.
            var lines = new List<string>
            {
                $"FSH|^~<>{{}}|{UDDFExportFileHeader.GetUDDFGeneratorInfo().name}^{UnityEngine.Application.version}|ZXU|{DateTime.UtcNow.ToString(DATE_FORMAT, invariant)}|",
                $"ZRH|^~<>{{}}|{DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog)}|{DiveLogSerialNumberUtil.GetSerialNumber(diveLog):X}|Meter|Meter|Celsius|bar|",
                "ZAR{}",
                $"ZDH|1|{diveNumber}|I|Q{header.SampleRateMs / 1000}S|{start.ToString(DATE_FORMAT, invariant)}|",
                "ZDP{"
            };
            foreach (var sample in records)
            {
                // The cast to int truncates toward zero; for example, 12.7 °C is written as 12.
                int temperature = (int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(sample.WaterTemperature), temperatureUnits, SettingDefinitions.TemperatureUnits.Celsius);
                temperatures.Add(temperature);
                // A sample at 90 s with 12.3 m depth and a 3 m ceiling at 12 °C gives
                // "|1.50|12.3|||||3.0|12|". The four empty fields sit between depth and ceiling.
                lines.Add(string.Format(invariant, "|{0:0.00}|{1:0.0}|||||{2:0.0}|{3}|",
                    sample.TimeSinceStartInSeconds / 60f,
                    UnitConverter.ConvertDepth(sample.Depth, header.DepthUnitSystem, 0),
                    UnitConverter.ConvertDepth(sample.DecoCeiling, header.DepthUnitSystem, 0),
                    temperature));
            }
            lines.Add("ZDP}");
            // The end time is the start plus the dive time. The last field is the lowest written
            // temperature, or empty when no sample was written.
            lines.Add(string.Format(invariant, "ZDT|1|{0}|{1:0.0}|{2}|{3}|", diveNumber,
                UnitConverter.ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth, header.DepthUnitSystem, 0),
                start.AddSeconds(diveLog.DiveLogFooter.DiveTimeInSeconds).ToString(DATE_FORMAT, invariant),
                temperatures.Count > 0 ? temperatures.Min().ToString(invariant) : string.Empty));
            return string.Join(Environment.NewLine, lines);
        }
    }
}
