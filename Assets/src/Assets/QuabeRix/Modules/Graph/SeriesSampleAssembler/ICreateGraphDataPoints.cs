/*
 * Contract that builds an untyped sample object from a dive log and its records.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler
{
  public interface ICreateGraphDataPoints
  {
    object CreateSampleDataObject(Scripts.DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> diveLogRecords);
    
  }
}
