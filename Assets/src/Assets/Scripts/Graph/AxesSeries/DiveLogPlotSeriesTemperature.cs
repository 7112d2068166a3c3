/*
 * Reads each record's temperature byte, corrects it for negative values, and converts it from the
 * unit implied by the log's depth unit system to the user's temperature unit. The axis label
 * follows the user's setting.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using CalraTo;
using OxyPlot.Axes;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// Water temperature in the user's unit, read in the unit system the dive was logged in.
    /// </summary>
    public class DiveLogPlotSeriesTemperature : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesTemperature() : base("TEMP", false, new[] { "temp" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // The logged unit is recomputed for every sample from the header; it is the same for
            // the whole dive.
            var loggedUnit = Settings.ToTemperatureUnits((SettingDefinitions.LengthUnits)context.DiveLog.DiveLogHeader.DepthUnitSystem);
            AddPoint(0, interval, UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(record.WaterTemperature), loggedUnit, Settings.TemperatureUnit));
        }

        protected override void ConfigureAxis(DiveLogContextModel context, LinearAxis axis)
        {
            // Any setting other than Celsius is labelled °F.
            axis.Unit = Settings.TemperatureUnit == SettingDefinitions.TemperatureUnits.Celcius ? "°C" : "°F";
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Temperature;
    }
}
