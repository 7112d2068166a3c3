/*
 * Builds the ascent-rate bar series and its y-axis on the dive plot from the depth change between
 * consecutive samples. Init sets a per-minute or per-second rate factor from the header's sample
 * interval and seeds the starting depth. AssembleSeries must then create the series, because
 * AddSample writes into it. Each AddSample turns the depth change since the previous record into a
 * rate, tracks the largest magnitude and buffers the point. CompleteAxes copies the buffer into
 * the series, and AssembleAxis sizes a symmetric axis from that largest magnitude, so the axis
 * fits the data only once every sample has been added.
 */
using System;
using System.Collections.Generic;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using DiveLogSeriesAxesEnum = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.Scripts.Graph.AxesSeries
{
    public class DiveLogPlotSeriesAscent : IDiveLogPlotSeriesBuilder, IAxesSeriesType, IDiveLogPlotAxesAssembler
    {
        public const string Title = "ascent";
        public const string YAxisKey = "ASCENT";
        /// <summary>
        /// Headroom factor: the axis spans 1.5 times the largest rate magnitude on each side of
        /// zero.
        /// </summary>
        public const float GraphAscentRateScale = 1.5f;
        public const float BarWidth = 100;
        public const float MsPerSecond = 1e3f;
        public const float MsPerMinute = 60 * MsPerSecond;
        /// <summary>
        /// Null until Init runs, and every other member reads it, so Init must come first.
        /// </summary>
        private AscentData _data;

        public class AscentData
        {
            /// <summary>
            /// Buffered (interval, rate) pairs that reach the series only in CompleteAxes.
            /// </summary>
            public List<Vector2> DepthSamples;
            public float LastDepth;
            public double MaxAscent;
            public double MinAscent;
            public float PreviousIntervalSeconds;
            public float DiveTimeSampleRate;
            public LinearColourBarSeries Series;
        }

        public void Init(DiveLogContextModel context)
        {
            // Turns a per-sample depth change into a per-minute rate. For example, SampleRateMs
            // 10000 gives 60000 / 10000 = 6, so a 2-unit change between samples becomes 12 per
            // minute. Mode 7 uses 1000 ms instead, which gives a per-second rate and matches the
            // "/s" unit in AssembleAxis.
            var diveTimeSampleRate = MsPerMinute / context.DiveLog.DiveLogHeader.SampleRateMs;
            if (context.DiveLog.DiveLogHeader.Mode == 7)
            {
                diveTimeSampleRate = MsPerSecond / context.DiveLog.DiveLogHeader.SampleRateMs;
            }
            _data = new AscentData
            {
                PreviousIntervalSeconds = 0,
                DepthSamples = new List<Vector2>(),
                DiveTimeSampleRate = diveTimeSampleRate,
            };

            SetFirstSample(context);
        }

        private void SetFirstSample(DiveLogContextModel context)
        {
            //Get the first sample with a valid depth
            int sampleCount = 0;
            // Advances to the first record whose RawBytes is null and takes its depth as the
            // baseline for the first rate.
            while (context.DiveLogRecords[sampleCount].RawBytes != null)
            {
                sampleCount++;
            }
            _data.LastDepth = context.DiveLogRecords[sampleCount].Depth;
        }

        public void AssembleSeries(DiveLogContextModel context)
        {
            _data.Series = new LinearColourBarSeries
            {
                Title = context.GraphAxesSettings.GetAxisState(DiveLogSeriesAxesEnum.Ascent).Title,
                XAxisKey = Constants.XAxisKeyTime,
                YAxisKey = YAxisKey,
                FillColor = context.SeriesColourMap["ascent_fill_pos"],
                FillColorDeep = context.SeriesColourMap["ascent_fill_pos_deep"],
                NegativeFillColor = context.SeriesColourMap["ascent_fill_neg"],
                NegativeFillColorDeep = context.SeriesColourMap["ascent_fill_neg_deep"],
                BarWidth = BarWidth
            };
            _data.Series.SetOriginalColoursToCurrent();
            context.PlotModel.Series.Add(_data.Series);
        }

        public void AddSample(DiveLogContextModel context, DiveLogRecord record, float interval)
        {
            // Also moves LastDepth on, so records must arrive in time order for each rate to
            // compare neighbouring depths.
            float ascentValue = CalculateDepthSampling(context, record);

            CalculateMaxMin(ascentValue);

            // Updated on every sample, so the series always knows the largest magnitude seen so
            // far. This throws if AssembleSeries has not yet created the series.
            _data.Series.MaximumY = _data.MaxAscent;
            _data.DepthSamples.Add(new Vector2(interval, ascentValue));
        }

        private void CalculateMaxMin(float ascentRate)
        {
            // Compares absolute values, so a fast descent widens the range just as a fast ascent
            // does.
            _data.MaxAscent = Math.Abs(ascentRate) > _data.MaxAscent ? Math.Abs(ascentRate) : _data.MaxAscent;
            _data.MinAscent = Math.Abs(ascentRate) < _data.MinAscent ? Math.Abs(ascentRate) : _data.MinAscent;
        }

        private float CalculateDepthSampling(DiveLogContextModel context, DiveLogRecord record)
        {
            // Positive when the diver gets shallower. For example, LastDepth 20 and Depth 18 with
            // a factor of 6 give (20 - 18) * 6 = 12.
            float ascent = (_data.LastDepth - record.Depth) * _data.DiveTimeSampleRate;
            _data.LastDepth = record.Depth;
            
            if (context.DiveLog.DiveLogHeader.DisplayMode == 7)
            {
                // In display mode 7, the rate is converted from mbar to metres using the log's
                // salinity, then from unit system 0 into the user's length unit.
                ascent = CalraTo.UnitConverter.Convert_pressure_mBars_to_depth_m_f(ascent, 0, context.DiveLog.DiveLogHeader.Salinity);
                ascent = CalraTo.UnitConverter.ConvertDepth(ascent, 0, (int) Settings.LengthUnit);
            }
            else
            {
                ascent = CalraTo.UnitConverter.ConvertDepth(ascent, context.DiveLog.DiveLogHeader.DepthUnitSystem, (int) Settings.LengthUnit);
            }
            
            return ascent;
        }

        public void CompleteAxes(DiveLogContextModel context)
        {
            // Moves all buffered samples into the series in one step, after the last AddSample.
            _data.Series.Points.AddRange(global::Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils.OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(_data.DepthSamples));
        }

        public void AssembleAxis(DiveLogContextModel context, float maxIntervalInSeconds)
        {
            // Must use the same mode test as Init so that the unit label matches the rate factor.
            string bottomTimeSampleRateUnit = context.DiveLog.DiveLogHeader.Mode == 7 ? "/s" : "/min";
            var axis = context.GraphAxesSettings.GetAxisState(DiveLogSeriesAxesEnum.Ascent);

            var ascentAxis = new LinearAxis
            {
                Position = axis.AxisPosition,
                Title = axis.IsTitleVisible ? axis.Title : "",
                Key = YAxisKey,
                Maximum = _data.MaxAscent * GraphAscentRateScale,
                Minimum = _data.MaxAscent * GraphAscentRateScale * -1,
                StartPosition = 0,
                EndPosition = 1,
                Unit = CalraTo.SettingDefinitions.FriendlyLengthUnit(Settings.LengthUnit) + bottomTimeSampleRateUnit,
                TitleColor = axis.TitleColour,
                TextColor = axis.TextColour,
                AxislineColor = axis.AxislineColour,
                TicklineColor = axis.TicklineColour,
                IsAxisVisible = axis.IsAxisVisible
            };
            context.PlotModel.Axes.Add(ascentAxis);
        }

        public bool IsVisible
        {
            // Reads and writes the series directly, so it works only after AssembleSeries.
            get => _data.Series.IsVisible;
            set => _data.Series.IsVisible = value;
        }

        public bool IsUsed => true;
        public DiveLogSeriesAxesEnum SeriesAxesType => DiveLogSeriesAxesEnum.Ascent;
        public bool IsRequired => false;
    }
}
