/*
 * Turns the non-event records of a dive log into deco graph data. For each record it adds a
 * tracker point at the next-stop depth, or 0 when no stop is pending. It adds a deco stop point
 * when that depth is above zero, and a message point showing either the no-deco limit or the next
 * stop time. It also adds time-to-surface and at-plus-five message points. Records with raw bytes
 * are events and are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using static Assets.Scripts.DataModels.Variable_Classes.InfoEvent;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler
{
	public class GraphSampleDeco : ICreateGraphDataPoints
	{
		public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
		{
			var sampleData = new GraphDecoData();
			foreach (var record in diveLogRecords)
			{
				if (record.RawBytes == null) /* Only add depth to series if it is not an event. */
				{
					SetSampleDataPoint(sampleData, diveLog, record);
				}
			}
			return sampleData;
		}
		
		private void SetSampleDataPoint(GraphDecoData sampleData, DiveLog diveLog, DiveLogRecord record)
		{
			// The stop depth counts only while a stop time is pending; e.g. NextStopTime 0 with
			// NextStopDepth 6 gives depth 0.
			float depth = (record.NextStopTime > 0) ? record.NextStopDepth : 0;
			depth = UnitConverter.ConvertDepth(depth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);

			float timeSinceStartInSeconds = record.TimeSinceStartInSeconds;
			sampleData.TrackerPoints.Add(new Vector2(timeSinceStartInSeconds, depth));

			if (depth > 0)
			{
				sampleData.DecoStopPoints.Add(new Vector2(timeSinceStartInSeconds, depth));
			}

			// This is compared after unit conversion, so the threshold is in the user's length
			// unit. Depth 0 shows the no-deco limit, and any deeper stop shows the stop time after
			// a grey separator.
			if (depth < 0.1f)
			{
				sampleData.MessagePoints.Add(new DecoMessageAreaSeries.MessagePoint()
				{
					TimePoint = timeSinceStartInSeconds,
					Message = "NDL " + record.CurrentNoDecoLimit.ToString()
				});
			}
			else
			{
				sampleData.MessagePoints.Add(new DecoMessageAreaSeries.MessagePoint()
				{
					TimePoint = timeSinceStartInSeconds,
					Message = "<color=#BBBBBB> / </color>" + record.NextStopTime.ToString()
				});
			}

			sampleData.TtsMessagePoints.Add(new DecoMessageAreaSeries.MessagePoint()
			{
				TimePoint = timeSinceStartInSeconds,
				Message = record.TimeToSurface.ToString()
			});

			sampleData.TtsAtPlusFiveMessagePoints.Add(new DecoMessageAreaSeries.MessagePoint()
			{
				TimePoint = timeSinceStartInSeconds,
				Message = record.AtPlusFive.ToString()
			});
		}
	}
}
