using System.Collections.Generic;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using DiveLogModels;
using Newtonsoft.Json;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The dive's details as the XML record list (RecordList) with the log version. The record
    /// list goes through its JSON form, as its nullable timestamp attributes are beyond XmlSerializer.
    /// </summary>
    public class XMLExporter : LogDataFileExporter
    {
        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples)
        {
            var recordList = new RecordList(new List<DiveLogDetails> { diveLog.DiveLogDetails })
            {
                LogVersion = DiveLogMetaDataResolver.GetLogVersion(diveLog).ToString()
            };
            return JsonConvert.DeserializeXNode(JsonConvert.SerializeObject(recordList), nameof(RecordList)).ToString();
        }
    }
}
