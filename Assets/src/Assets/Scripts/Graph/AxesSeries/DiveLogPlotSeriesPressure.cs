/*
 * Four lines titled T1 to T4 share the PRESSURE axis. When air integration is off for the log, the
 * whole sample is skipped. Otherwise each tank is checked on its own, and a reading that decodes
 * to a transmitter message adds no point for that tank.
 */
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using CalraTo;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    /// <summary>
    /// The pressures of the four air-integrated tanks in the user's tank unit; a reading that
    /// stands for a transmitter message (not paired, no communication, ...) gets no point.
    /// </summary>
    public class DiveLogPlotSeriesPressure : DiveLogPlotLineSeriesBuilder
    {
        public DiveLogPlotSeriesPressure() : base("PRESSURE", false, new[] { "t0_pressure", "t1_pressure", "t0_xccr_pressure", "t1_xccr_pressure" }, new[] { "T1", "T2", "T3", "T4" })
        {
        }

        public override void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // With air integration off no line gets a point, so IsUsed stays false.
            if (!DiveLogAIUtil.IsAIEnabled(context.DiveLog)) return;
            AddTank(0, interval, record.WAISensor0Battery, record.WAISensor0Pressure);
            AddTank(1, interval, record.WAISensor1Battery, record.WAISensor1Pressure);
            AddTank(2, interval, record.WAISensor2Battery, record.WAISensor2Pressure);
            AddTank(3, interval, record.WAISensor3Battery, record.WAISensor3Pressure);
        }

        private void AddTank(int tank, float interval, int battery, int pressure)
        {
            // A non-empty message means the pressure field holds a status rather than a reading.
            // Only genuine readings are converted to the user's tank unit.
            if (!string.IsNullOrEmpty(DiveLogUtil.ParseTankMessage(battery, pressure))) return;
            AddPoint(tank, interval, UnitConverter.ConvertTankUnits(pressure, Settings.TankUnit));
        }

        public override DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Pressure;
    }
}
