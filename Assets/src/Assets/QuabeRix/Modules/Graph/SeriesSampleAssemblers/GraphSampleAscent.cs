/*
 * Builds an ascent-rate series from the non-event records of a dive log. For each record it takes
 * the depth change since the previous non-event record and scales it to a per-minute rate, or
 * per-second for freedive, using the header's sample interval. It converts the rate to the user's
 * unit and tracks the largest and smallest absolute rates. The difference is taken from raw record
 * depths before conversion, so LastDepth always holds a raw value. The steps run in order: set the
 * rate factor, seed LastDepth, then walk the records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.DiveLog;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Graph.Style;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
	public class GraphSampleAscent : ICreateGraphDataPoints
	{
		public const float MsPerSecond = 1000.0f;
		public const float MsPerMinute = MsPerSecond * 60.0f;
		
		public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
		{
			var sampleData = new GraphAscentData();
			InitializeSampleData(sampleData, diveLog);
			SetFirstSample(sampleData, diveLogRecords);
			
			foreach (var record in diveLogRecords)
			{
				if (record.RawBytes == null) /* Only add depth to series if it is not an event. */
				{
					SetSampleDataPoint(sampleData, diveLog, record);	
				}
			}
			return sampleData;
		}

		private void InitializeSampleData(GraphAscentData sampleData, DiveLog diveLog)
		{
			sampleData.isFreedive = diveLog.DiveLogHeader.Mode == CoreParserUtilities.Enums.DiveMode.Freedive;
			// Samples per minute; e.g. a 10000 ms sample interval gives 60000 / 10000 = 6, so a
			// depth change of 0.5 between samples becomes a rate of 3.
			var timeUnit = MsPerMinute / diveLog.DiveLogHeader.SampleRateMs;
			if (diveLog.DiveLogHeader.Mode == CoreParserUtilities.Enums.DiveMode.Freedive)
			{
				timeUnit = MsPerSecond / diveLog.DiveLogHeader.SampleRateMs;
			}

			sampleData.DiveTimeSampleRate = timeUnit;
		}

		/// <summary>
		/// Seeds LastDepth with the first non-event record, so that record's rate comes out as 0
		/// rather than its full depth. With an empty list or only events, LastDepth keeps its
		/// default.
		/// </summary>
		private void SetFirstSample(GraphAscentData sampleData, List<DiveLogRecord> diveLogRecords)
		{
			if (diveLogRecords == null || diveLogRecords.Count == 0)
			{
				return;
			}
			var index = 0;
			while (index < diveLogRecords.Count && diveLogRecords[index].RawBytes != null)
			{
				index++;
			}
			if (index == diveLogRecords.Count)
			{
				return;
			}
			sampleData.LastDepth = diveLogRecords[index].Depth;
		}
		
		private void SetSampleDataPoint(GraphAscentData sampleData, DiveLog diveLog, DiveLogRecord record)
		{
			var depthSample = CalculateDepthSampling(sampleData, diveLog, record);
			sampleData.MaxAscent = (Math.Abs(depthSample) > sampleData.MaxAscent) ? Math.Abs(depthSample) : sampleData.MaxAscent;
			sampleData.MinAscent = (Math.Abs(depthSample) < sampleData.MinAscent) ? Math.Abs(depthSample) : sampleData.MinAscent;
			sampleData.DepthSamples.Add(new Vector2(record.TimeSinceStartInSeconds, depthSample));
		}

		private float CalculateDepthSampling(GraphAscentData sampleData, DiveLog diveLog, DiveLogRecord record)
		{
			// The previous depth minus the current one, so the value is positive while the diver
			// rises and negative while descending.
			var sampleDepth = (sampleData.LastDepth  - record.Depth) * sampleData.DiveTimeSampleRate;
			sampleData.LastDepth = record.Depth;

			if (diveLog.DiveLogHeader.DisplayMode == CoreParserUtilities.Enums.DiveMode.Freedive)
			{
				// The value is a difference of two pressure readings, so 0 is passed for surface
				// pressure.
				sampleDepth = UnitConverter.Convert_pressure_mBars_to_depth_m_f(sampleDepth, 0, diveLog.DiveLogHeader.Salinity);
				sampleDepth = UnitConverter.ConvertDepth(sampleDepth, (int)UnitSystem.METER, (int)Settings.LengthUnit);
			}
			else
			{
				sampleDepth = UnitConverter.ConvertDepth(sampleDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);
			}

			return sampleDepth;
		}
	}
}
