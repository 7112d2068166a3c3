using System.Collections.Generic;
using System.Linq;
using DiveLogModels;
using Newtonsoft.Json;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The JSON exchange form of a dive: the log and, beside it, its samples (JSONImporter reads it
    /// back and reattaches the samples).
    /// </summary>
    public class JSONExporter : LogDataFileExporter
    {
        public class JsonExportModel
        {
            public DiveLog Log;
            public List<DiveLogSample> Samples;
        }

        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples)
        {
            diveLog.DiveLogSamples = new List<DiveLogSample>();
            return JsonConvert.SerializeObject(new JsonExportModel { Log = diveLog, Samples = samples.ToList() });
        }
    }
}
