using System.Collections.Generic;
using DiveLogModels;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The JSON exchange form of a dive: the log and, beside it, its samples (JSONImporter reads it
    /// back and reattaches the samples).
    /// </summary>
    public class JSONExporter
    {
        public class JsonExportModel
        {
            public DiveLog Log;
            public List<DiveLogSample> Samples;
        }
    }
}
