/*
 * Builds the water temperature series from plain sample records in the user's chosen temperature
 * unit. The range is first seeded to 0–46 °C, converted to the display unit, so the axis always
 * covers at least that span. Each record then adds a point and widens the range only when a
 * reading falls outside it. The source unit is derived from the dive's depth unit system.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleTemp : SeriesSampleAssembler.ICreateGraphDataPoints
    {

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphGenericSampleData output = new GraphGenericSampleData();
            InitSampleData(output);
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                if (diveLogRecord.RawBytes == null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void InitSampleData(GraphGenericSampleData sampleData)
        {
            // Seeding the range means MaxValue and MinValue never come only from the data. A dive
            // between 10 and 20 °C still reports 0–46 °C.
            sampleData.MaxValue = UnitConverter.ConvertTemperature(46f, CalraTo.SettingDefinitions.TemperatureUnits.Celcius, Settings.TemperatureUnit);
            sampleData.MinValue = UnitConverter.ConvertTemperature(0f, CalraTo.SettingDefinitions.TemperatureUnits.Celcius, Settings.TemperatureUnit);
        }

        private void SetSampleDataPoint(GraphGenericSampleData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            // The raw temperature byte is corrected for negative values before conversion, so
            // readings below zero can extend MinValue, e.g. -2 °C lowers it to -2.
            int tempCorrected = ParsingUtil.CorrectByteForNegativeTemperature(record.WaterTemperature);
            // The int cast truncates toward zero, so 12.8 becomes 12 and -1.5 becomes -1.
            int temperatureC = (int)UnitConverter.ConvertTemperature(tempCorrected, Settings.ToTemperatureUnits((CalraTo.SettingDefinitions.LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem), Settings.TemperatureUnit);
#pragma warning disable CS0618
            sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, temperatureC));
#pragma warning restore CS0618
            if (temperatureC > sampleData.MaxValue)
            {
                sampleData.MaxValue = temperatureC;
            }
            if(temperatureC < sampleData.MinValue)
            {
                sampleData.MinValue = temperatureC;
            }
        }
    }
}
