using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using CalraTo;
using DiveLogModels;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The samples of an Albevia dive with the values its web payload carries: depth in meters,
    /// pressure in bar (-1 where the sensor sent a message), water temperature in Celsius and the
    /// pump status; event records give the buoyancy resets, in seconds from the start.
    /// </summary>
    public class CSVAlbeviaExporter : LogDataFileExporter
    {
        public const string HEADER_ROW = "Time (sec),Depth (m),Pressure (bar),Water Temp (C),Pump Status,Buoyancy Reset (sec)";

        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples)
        {
            var rows = new List<string> { HEADER_ROW };
            var temperatureUnits = SettingDefinitions.ToTemperatureUnits((SettingDefinitions.LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem);
            foreach (var sample in samples)
            {
                if (sample.RawBytes != null)
                {
                    float resetTime = AlbeviaUtil.GetBuoyancyResetTimepoint(diveLog, sample);
                    if (resetTime > 0f)
                    {
                        rows.Add(",,,,," + resetTime.ToString(CultureInfo.InvariantCulture));
                    }
                    continue;
                }

                rows.Add(string.Join(",",
                    sample.TimeSinceStartInSeconds.ToString(CultureInfo.InvariantCulture),
                    UnitConverter.ConvertDepth(sample.Depth, diveLog.DiveLogHeader.DepthUnitSystem, 0).ToString(CultureInfo.InvariantCulture),
                    AlbeviaUtil.GetUsableSamplePressureValue(sample, -1f).ToString(CultureInfo.InvariantCulture),
                    ((int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(sample.WaterTemperature), temperatureUnits, SettingDefinitions.TemperatureUnits.Celsius)).ToString(CultureInfo.InvariantCulture),
                    AlbeviaUtil.AlbeviaPumpstatusToString(sample.AlbeviaPumpingStatus).ToUpper(),
                    string.Empty));
            }
            return string.Join(Environment.NewLine, rows);
        }
    }
}
