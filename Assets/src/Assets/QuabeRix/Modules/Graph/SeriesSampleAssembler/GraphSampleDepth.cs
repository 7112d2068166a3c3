/*
 * Builds a depth-over-time series from the non-event records of a dive log. Each depth is
 * converted to the user's length unit, and the running maximum depth and the latest sample time
 * are kept alongside the points.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.DiveLog;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Utility;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler
{
	public class GraphSampleDepth : ICreateGraphDataPoints
	{
		public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
		{
			var sampleData = new GraphGenericSampleData();
			foreach (var record in diveLogRecords)
			{
				if (record.RawBytes == null) /* Only add value to series if it is not an event. */
				{
					SetSampleDataPoint(sampleData, diveLog, record);
				}
			}
			return sampleData;
		}

		private void SetSampleDataPoint(GraphGenericSampleData sampleData, DiveLog diveLog, DiveLogRecord record)
		{
			sampleData.CurrentValue = record.Depth;
			// In freedive display mode the record's depth is read as a pressure in millibars and
			// turned into metres using the header's surface pressure and salinity, and the metres
			// then go to the user's unit. Other modes convert directly from the header's depth
			// unit system.
			if (diveLog.DiveLogHeader.DisplayMode == CoreParserUtilities.Enums.DiveMode.Freedive)
			{
				sampleData.CurrentValue = UnitConverter.Convert_pressure_mBars_to_depth_m_f(sampleData.CurrentValue, diveLog.DiveLogHeader.SurfacePressure, diveLog.DiveLogHeader.Salinity);
				sampleData.CurrentValue = UnitConverter.ConvertDepth(sampleData.CurrentValue, (int)UnitSystem.METER, (int)Settings.LengthUnit);
			}
			else
			{
				sampleData.CurrentValue = UnitConverter.ConvertDepth(sampleData.CurrentValue, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);
			}

			sampleData.MaxValue = (sampleData.CurrentValue > sampleData.MaxValue) ? sampleData.CurrentValue : sampleData.MaxValue;
			if (record.TimeSinceStartInSeconds > sampleData.LargestTimeInterval)
			{
				sampleData.LargestTimeInterval = record.TimeSinceStartInSeconds;
			}
			
			sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, sampleData.CurrentValue));	
		}
	}
}
