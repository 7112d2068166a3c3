/*
 * Builds two hidden pressure line series for a dive log plot, one from each record's HpDilPressure
 * and one from HpO2Pressure, plus a linear pressure axis keyed "XCCR" that both share. All state
 * lives in one static PressureData, so every instance reads and writes the same two tanks. The
 * code expects this order: Init first, then AssembleSeries before any AddSample, with CompleteAxes
 * and AssembleAxis after the last sample. AddSample appends one converted point per tank and
 * tracks the peak pressure. CompleteAxes hands the collected point sets to the series, and
 * AssembleAxis sizes the axis from that peak.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;
using OxyPlot.Axes;
using System.Collections.Generic;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;

namespace Assets.Scripts.Graph.AxesSeries
{
    public class DiveLogPlotSeriesXCCR : IDiveLogPlotSeriesBuilder, IAxesSeriesType, IDiveLogPlotAxesAssembler
    {
        /// <summary>
        /// The maximum tank pressure.
        /// </summary>
        public const int MaxTankPressure = 7000;

        /// <summary>
        /// Private Y axis name key
        /// </summary>
        private const string YAxisKey = "XCCR";

        /// <summary>
        /// Private disemvoweled record of data, only good within the context of parsing the dive file.
        /// </summary>
        private static PressureData _data;

        public DiveLogPlotSeriesXCCR()
        {
            // Each construction puts fresh objects into the static tanks, so a later instance
            // drops any series and points an earlier one built.
            _data.Tank0Info = new TankInfo();
            _data.Tank1Info = new TankInfo();
        }

        public void Init(DiveLogContextModel context)
        {
            // First, clear global state
            _data.PreviousGasTime = 0f;
            // Zero is the floor the peak search in AddSamplePoint starts from, so if no sample
            // beats it the axis maximum stays 0.
            _data.MaxPressure = 0f;

            // Empty tank data
            _data.Tank0Info.Clear();
            _data.Tank1Info.Clear();
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
            // Tank0 gets the diluent reading and Tank1 the oxygen reading, matching the fields
            // AddSample reads for each tank.
            AssembleTankSeries(context, ref _data.Tank0Info, "HpDilPressure", context.SeriesColourMap["t0_xccr_pressure"]);
            AssembleTankSeries(context, ref _data.Tank1Info, "HpO2Pressure", context.SeriesColourMap["t1_xccr_pressure"]);
        }

        private static void AssembleTankSeries(DiveLogContextModel context, ref TankInfo tank, string title, OxyColor colour)
        {
            // The series starts hidden and is tied by key to the time axis and to the pressure
            // axis built in AssembleAxis; the IsVisible property is what shows it.
            tank.Series = new AiLineSeries
            {
                Title = title,
                Color = colour,
                XAxisKey = "TIME",
                YAxisKey = YAxisKey,
                StrokeThickness = context.DefaultLineThickness,
                LineJoin = context.LineJoin,
                IsVisible = false
            };

            context.PlotModel.Series.Add(tank.Series);
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            AddSamplePoint(_data.Tank0Info, interval, record.HpDilPressure);
            AddSamplePoint(_data.Tank1Info, interval, record.HpO2Pressure);
        }

        private static void AddSamplePoint(TankInfo tank, float interval, int sensorPressure)
        {
            // The raw reading is converted to the chosen tank unit before it is stored and before
            // the peak check, so the 7000 cap applies to the converted figure.
            float tankPressure = UnitConverter.ConvertTankUnits(sensorPressure, Settings.TankUnit);
            tank.CurrentPressureSet.Add(new DataPoint(interval, tankPressure));

            // The same point goes into the working set and straight into the series, so the series
            // fills as samples arrive.
            tank.Series.Points.Add(new DataPoint(interval, tankPressure));

            // Determine max pressure    
            if (tankPressure > _data.MaxPressure && tankPressure < MaxTankPressure)
            {
                // Readings at or above MaxTankPressure are still plotted but do not set the axis
                // range; for example, samples 3000, 7200 and 4500 give a peak of 4500, and the
                // 7200 point lies above the axis maximum.
                _data.MaxPressure = tankPressure;
            }
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
            // Tank0
            if (_data.Tank0Info.CurrentPressureSet.Count > 0)
            {
                // The working set is added as the same list object, becoming the last valid
                // segment; an empty set is skipped so no empty segment is passed on.
                _data.Tank0Info.ValidDataPointSets.Add(_data.Tank0Info.CurrentPressureSet);
            }
            _data.Tank0Info.Series.AiMessagePoints = _data.Tank0Info.AiMessagePoints;
            _data.Tank0Info.Series.ValidDataPointSets = _data.Tank0Info.ValidDataPointSets;
                        
            // Tank1
            if (_data.Tank1Info.CurrentPressureSet.Count > 0)
            {
                _data.Tank1Info.ValidDataPointSets.Add(_data.Tank1Info.CurrentPressureSet);
            }
            _data.Tank1Info.Series.AiMessagePoints = _data.Tank1Info.AiMessagePoints;
            _data.Tank1Info.Series.ValidDataPointSets = _data.Tank1Info.ValidDataPointSets;
        }

        public void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            AxisDisplaySettings axisSettings = context.GraphAxesSettings.GetAxisState(DiveLogSeriesAxesEnum.XCCR);

            // Setup Pressure Axis
            LinearAxis tankPressureAxis = new LinearAxis()
            {
                Position = axisSettings.AxisPosition,
                Title = (axisSettings.IsTitleVisible) ? axisSettings.Title : "",
                Key = YAxisKey,
                Maximum = _data.MaxPressure,
                Minimum = 0,
                StartPosition = 0,
                EndPosition = 1,
                Unit = CalraTo.SettingDefinitions.FriendlyTankUnit(Settings.TankUnit),
                TitleColor = axisSettings.TitleColour,
                TextColor = axisSettings.TextColour,
                AxislineColor = axisSettings.AxislineColour,
                TicklineColor = axisSettings.TicklineColour,
                IsAxisVisible = axisSettings.IsAxisVisible
            };

            context.PlotModel.Axes.Add(tankPressureAxis);
        }

        public bool IsVisible
        {
            // Only Tank0 is checked, and a series not yet built reads as hidden.
            get
            {
                // If one is visible, both are visible
                return _data.Tank0Info.Series != null && _data.Tank0Info.Series.IsVisible;
            }
            // Both series must already exist, so AssembleSeries has to run before this is set.
            set
            {
                // Toggle both
                _data.Tank0Info.Series.IsVisible = value;
                _data.Tank1Info.Series.IsVisible = value;
            }
        }

        public bool IsUsed
        {
            // Both series must exist here; the result is true once either tank holds at least one
            // point.
            get
            {
                // Series are used if they have points in them
                return _data.Tank0Info.Series.Points.Count > 0 || _data.Tank1Info.Series.Points.Count > 0;
            }
        }

        public DiveLogSeriesAxesEnum SeriesAxesType
        {
            get
            {
                return DiveLogSeriesAxesEnum.XCCR;
            }
        }

        public bool IsRequired
        {
            get
            {
                // False marks these pressure series as optional for the graph.
                return false;
            }
        }

        public class TankInfo
        {
            public AiLineSeries Series;

            /// <summary>
            /// The lists are emptied in place rather than replaced, so a CurrentPressureSet that an
            /// earlier CompleteAxes put inside ValidDataPointSets is emptied too.
            /// </summary>
            public void Clear()
            {
                ValidDataPointSets.Clear();
                CurrentPressureSet.Clear();
                AiMessagePoints.Clear();
            }

            public List<List<DataPoint>> ValidDataPointSets = new List<List<DataPoint>>();

            public List<DataPoint> CurrentPressureSet = new List<DataPoint>();

            public List<AiLineSeries.AiMessagePoint> AiMessagePoints = new List<AiLineSeries.AiMessagePoint>();
        }

        public struct PressureData
        {
            /// <summary>
            /// The highest converted reading below MaxTankPressure, used as the pressure axis
            /// maximum.
            /// </summary>
            public float MaxPressure;

            public float PreviousGasTime;

            public TankInfo Tank0Info;

            public TankInfo Tank1Info;
        }
    }
}
