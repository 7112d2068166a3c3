/*
 * Builds a CNS percentage series from the non-event records. It adds one point per record against
 * seconds since start and keeps the largest percentage seen in MaxValue.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.DiveLog;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
	public class GraphSampleCNS : ICreateGraphDataPoints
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
			sampleData.SamplePoints.Add(new Vector2(record.TimeSinceStartInSeconds, record.CentralNervousSystemPercentage));
			// MaxValue starts at the data object's default, so it changes only when a percentage
			// exceeds that value.
			if (record.CentralNervousSystemPercentage > sampleData.MaxValue)
			{
				sampleData.MaxValue = record.CentralNervousSystemPercentage;
			}
		}
	}
}
