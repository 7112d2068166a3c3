using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Decider;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// log_data rows holding a computer's PNF log ("sw-pnf"): the decompressed log bytes, stored
    /// compressed in data_bytes_1 and parsed again on each read with the metadata its file name
    /// gives.
    /// </summary>
    public class SWLogByteDataFormatHandler : ILogDataFormatHandler
    {
        public virtual string FormatName => "sw-pnf";
        public int Version => 0;

        public DiveLog GetDiveLogInfo(log_data logData)
        {
            var diveLog = ParseDiveLog(logData);
            diveLog.DiveID = logData.log_id;
            diveLog.DbVersion = logData.table_version;
            diveLog.InterpretedLogData.DiveLogDataFormat = FormatName;
            return diveLog;
        }

        public DiveLogSample[] GetDiveLogSamples(log_data logData)
        {
            var diveLog = ParseDiveLog(logData);
            var samples = diveLog.DiveLogSamples.ToArray();
            LogDataUtil.PopulateSampleTimeStamp(samples, diveLog.DiveLogHeader.SampleRateMs / 1000f);
            return samples;
        }

        public DiveLogDetails GetDiveDetails(log_data logData)
        {
            var details = ParseDiveLog(logData).DiveLogDetails;
            details.DiveID = logData.log_id;
            return details;
        }

        /// <summary>
        /// Stores the log and returns the id of its dive.
        /// </summary>
        public string PopulateLogDataWithDataBytes(byte[] dataBytes, log_data logData, object otherData)
        {
            logData.data_bytes_1 = dataBytes.ToCompressedByteArray();
            return ChooseDive(ParseDiveLogs(dataBytes, logData.file_name), null).GetDiveID();
        }

        public ExtractLogDataResult ExtractLogDataForFile(log_data logData)
        {
            return new ExtractLogDataResult()
            {
                DataFileBytes = logData.data_bytes_1.FromCompressedByteArray(),
                SourceFileName = logData.file_name,
                SuggestedFileName = logData.file_name
            };
        }

        /// <summary>
        /// The dive with the given id, or the first where no id is given.
        /// </summary>
        protected virtual DiveLog ChooseDive(List<DiveLog> diveLogs, string logId)
        {
            return diveLogs.First();
        }

        private DiveLog ParseDiveLog(log_data logData)
        {
            return ChooseDive(ParseDiveLogs(logData.data_bytes_1.FromCompressedByteArray(), logData.file_name), logData.log_id);
        }

        private static List<DiveLog> ParseDiveLogs(byte[] logBytes, string fileName)
        {
            var metaData = MetadataFactory.MakeMetaData(RawDiveLogDescriminator.WhatKindIsThis(logBytes), fileName, DataService.CURRENT_DB_VERSION, "");
            return DiveLogUtil.ParseDecompresssedRawDiveLogs(new RawDiveLog { MetaData = metaData, DiveLogBytes = logBytes }, fileName);
        }
    }

    /// <summary>
    /// log_data rows holding a Predator-style memory dump ("sw-predator"), which can hold several
    /// dives; each row reads the dive with its own id.
    /// </summary>
    public class SWLogDataPredatorStyleFormatHandler : SWLogByteDataFormatHandler
    {
        public override string FormatName => "sw-predator";

        protected override DiveLog ChooseDive(List<DiveLog> diveLogs, string logId)
        {
            return diveLogs.FirstOrDefault(diveLog => diveLog.GetDiveID() == logId) ?? diveLogs.First();
        }
    }

    /// <summary>
    /// log_data rows holding a dive from the cloud database ("sw-clouddb"): the dive with its
    /// samples and details as JSON, stored compressed.
    /// </summary>
    public class SWLogCloudDBFormatHandler : ILogDataFormatHandler
    {
        public string FormatName => "sw-clouddb";
        public int Version => 0;

        public DiveLog GetDiveLogInfo(log_data logData)
        {
            var diveLog = Read(logData.data_bytes_1.FromCompressedByteArray());
            diveLog.DiveID = logData.log_id;
            diveLog.DbVersion = logData.table_version;
            diveLog.InterpretedLogData.DiveLogDataFormat = FormatName;
            return diveLog;
        }

        public DiveLogSample[] GetDiveLogSamples(log_data logData)
        {
            var diveLog = Read(logData.data_bytes_1.FromCompressedByteArray());
            var samples = diveLog.DiveLogSamples.ToArray();
            LogDataUtil.PopulateSampleTimeStamp(samples, diveLog.DiveLogHeader.SampleRateMs / 1000f);
            return samples;
        }

        public DiveLogDetails GetDiveDetails(log_data logData)
        {
            var details = Read(logData.data_bytes_1.FromCompressedByteArray()).DiveLogDetails ?? new DiveLogDetails();
            details.DiveID = logData.log_id;
            return details;
        }

        public string PopulateLogDataWithDataBytes(byte[] dataBytes, log_data logData, object otherData)
        {
            logData.data_bytes_1 = dataBytes.ToCompressedByteArray();
            return Read(dataBytes).GetDiveID();
        }

        public ExtractLogDataResult ExtractLogDataForFile(log_data logData)
        {
            return new ExtractLogDataResult()
            {
                DataFileBytes = logData.data_bytes_1.FromCompressedByteArray(),
                SourceFileName = logData.file_name,
                SuggestedFileName = logData.file_name
            };
        }

        private static DiveLog Read(byte[] jsonBytes)
        {
            return JsonConvert.DeserializeObject<DiveLog>(Encoding.UTF8.GetString(jsonBytes));
        }
    }
}
