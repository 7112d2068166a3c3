/*
 * Builds a CO2 series from a mix of event and depth records. CO2 reading events update the
 * current, last and maximum values, converted using the most recent depth. Each depth record adds
 * a point carrying the last CO2 value, so the plotted line steps between readings.
 */
using System.Collections.Generic;
using UnityEngine;
using static Assets.Scripts.DataModels.Variable_Classes.InfoEvent;
using Assets.Scripts.DiveLog;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
	public class GraphSampleCO2 : ICreateGraphDataPoints
	{
		private float _lastKnownDepth;

		public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
		{
			// This is reset on each call because the instance field would otherwise carry over the
			// depth from an earlier call.
			_lastKnownDepth = 0;
			var sampleData = new GraphGenericSampleData();
			foreach (var record in diveLogRecords)
			{
				SetSampleDataPoint(sampleData, diveLog, record);
			}
			return sampleData;
		}

		private void SetSampleDataPoint(GraphGenericSampleData sampleData, DiveLog diveLog, DiveLogRecord record)
		{
			if (record.RawBytes != null)
			{
				if (!GasUtil.Co2Event29.IsCo2Reading(record.RawBytes))
				{
					return;
				}
				var co2Reading = GasUtil.Co2Event29.ParseCo2ReadingPpMx10(record.RawBytes);
				sampleData.CurrentValue = GasUtil.GetCo2Mbar(diveLog, co2Reading, _lastKnownDepth);
				sampleData.MaxValue = (sampleData.CurrentValue > sampleData.MaxValue) ? sampleData.CurrentValue : sampleData.MaxValue;
				sampleData.LastValue = sampleData.CurrentValue;	
			}
			else
			{
				// The raw record depth, unconverted, is kept for converting the next CO2 reading.
				_lastKnownDepth = record.Depth;
				sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, sampleData.LastValue));	
			}
		}
	}
}
