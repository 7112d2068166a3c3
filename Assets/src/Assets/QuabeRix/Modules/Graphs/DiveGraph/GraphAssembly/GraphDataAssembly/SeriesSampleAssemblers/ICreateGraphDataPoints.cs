using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public interface ICreateGraphDataPoints
    {
        /// <summary>
        /// Returns an untyped sample object. The plotter for the same series type has to know its real
        /// type.
        /// </summary>
        object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords);

        /// <summary>
        /// Joins the sample objects of several dives, made by this assembler, into one.
        /// </summary>
        object MergeDataSets(List<object> dataObjectList);

        /// <summary>
        /// Moves the sample object's time points later by offsetBy seconds.
        /// </summary>
        object OffsetDataSetTime(object dataObject, float offsetBy);
    }
}
