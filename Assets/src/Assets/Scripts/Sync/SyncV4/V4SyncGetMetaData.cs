/*
 * Gathers the change metadata needed to reconcile local dive logs with the cloud. GetLocalData
 * reads local changes since the last server sync, records each cached log's header mode on the
 * context, and keeps only entries for logs whose mode is syncable. GatherRemoteData starts four
 * cloud requests together, waits for all of them, then checks their results in a fixed order. It
 * stops at the first error with status 1, 2, 3 or 10 and returns whatever was fetched up to that
 * point. ProcessResultOnMetaDataResultError turns a metadata error into that status and resets a
 * stored option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync.SyncV3;
using ExtendedCoreParserUtilities;
using RalbeVia;

namespace Assets.Scripts.Sync.SyncV4
{
    public class V4SyncGetMetaData
    {
        public static (LogDataSyncItem[], List<SyncV3Metadata>, List<SyncV3Metadata>, List<SyncV3Metadata>) GetLocalData(SyncProcessContext context, DateTime lastTimeServerSynced)
        {
            var dataService = (ISyncDataService)context.DataService;
            var localDiveLogListMetaData = dataService.GetDiveLogSyncMetadataSince(lastTimeServerSynced);
            var localDetailsMetaData = dataService.GetDiveLogDetailsSyncMetadataSince(lastTimeServerSynced);
            var localDeletesMetaData = dataService.GetDeleteSyncMetadataSince(lastTimeServerSynced);
            // ToDictionary throws if two cached logs give the same dive ID. The map replaces any
            // earlier one on the context, and the filters below use it to look up each log's mode.
            context.LogDataDTOHeaderModes = context.LocalCache.GetDiveLogList().ToDictionary(x => DiveLogSerialNumberUtil.GetDiveID(x), x => x.DiveLogHeader.Mode);
            var localLogDataSyncInfo = dataService.GetLogDataSyncInfo();
            var logDataSyncInfo = localLogDataSyncInfo.Where(item =>
            {
                // Sync info entries naming a log id absent from the local dive log list are
                // dropped rather than throwing.
                return context.LogDataDTOHeaderModes.ContainsKey(item.log_id) && LogDataUtil.IsLogSyncable(context.LogDataDTOHeaderModes[item.log_id]);
            }).ToArray();

            localDiveLogListMetaData = localDiveLogListMetaData.Where(item =>
            {
                // A changed log missing from the local list is dropped rather than throwing.
                return context.LogDataDTOHeaderModes.ContainsKey(item.Id) && LogDataUtil.IsLogSyncable(context.LogDataDTOHeaderModes[item.Id]);
            }).ToList();
            // Details use the same lookup, so a details change for an unknown or unsyncable log is
            // dropped.
            localDetailsMetaData = localDetailsMetaData.Where(item =>
            {
                return context.LogDataDTOHeaderModes.ContainsKey(item.Id) && LogDataUtil.IsLogSyncable(context.LogDataDTOHeaderModes[item.Id]);
            }).ToList();

            // Delete metadata is returned unfiltered, so deletes for logs no longer in the cache
            // still reach the caller.
            return (logDataSyncInfo, localDiveLogListMetaData, localDetailsMetaData, localDeletesMetaData);
        }
        
        public static async Task<(LogDataSyncItem[], GetSyncV3MetadataResult, GetSyncV3MetadataResult, GetSyncV3MetadataResult)> GatherRemoteData(SyncProcessContext context, DateTime lastTimeServerSynced, ISyncCloudService cloudService, ServiceCredentials credentials, SyncV3Result result)
        {
            var dataService = (ISyncDataService)context.DataService;
            var diveLogMetaTask = cloudService.GetDiveLogSyncMetadataSinceAsync(credentials, lastTimeServerSynced);
            var detailsMetaTask = cloudService.GetDiveLogDetailsSyncMetadataSinceAsync(lastTimeServerSynced);
            var deletesMetaTask = cloudService.GetDeleteSyncMetadataSinceAsync(lastTimeServerSynced);
            var remoteLogDataSyncInfoTask = CloudServiceLogDataLambda.GetLogDataSyncInfoAsync(context.UserName, context.Credentials.TemporaryCredentials, context.Credentials.Token);
            // All four requests run at the same time. After WhenAll, reading .Result does not
            // block. If any task faults, WhenAll throws, and no status code is set here.
            await Task.WhenAll(new Task[] { diveLogMetaTask, detailsMetaTask, deletesMetaTask, remoteLogDataSyncInfoTask }).ConfigureAwait(false);
            var remoteDiveLogMetaData = diveLogMetaTask.Result;
            // The status value names the failing request: 1 is the log list, 2 is details and 3 is
            // deletes.
            result = ProcessResultOnMetaDataResultError(dataService, remoteDiveLogMetaData, result, 1);
            if (result.StatusCode > 0)
            {
                // On failure the first tuple item is null. Slots for requests not yet checked are
                // also null, even though those requests have finished.
                return (null, remoteDiveLogMetaData, null, null);
            }
            var remoteDetailsMetaData = detailsMetaTask.Result;
            result = ProcessResultOnMetaDataResultError(dataService, remoteDetailsMetaData, result, 2);
            if (result.StatusCode > 0)
            {
                return (null, remoteDiveLogMetaData, remoteDetailsMetaData, null);
            }
            var remoteDeletesMetaData = deletesMetaTask.Result;
            result = ProcessResultOnMetaDataResultError(dataService, remoteDeletesMetaData, result, 3);
            if (result.StatusCode > 0)
            {
                return (null, remoteDiveLogMetaData, remoteDetailsMetaData, remoteDeletesMetaData);
            }

            //Fetch Server LogData ids including tombs, But Not MetaData.
            var remoteLogDataSyncInfo = remoteLogDataSyncInfoTask.Result;
            
            // The StatusCode test is always false here because each earlier error already
            // returned; only a null response or one carrying an error code reaches status 10.
            if (result.StatusCode > 0 || remoteLogDataSyncInfo == null || remoteLogDataSyncInfo.ErrorCode > 0)
            {
                result.StatusCode = 10;
                // A null response has no code, so -1 is recorded.
                var code = remoteLogDataSyncInfo?.ErrorCode ?? -1;
                var msg = remoteLogDataSyncInfo?.ErrorMessage;
                result.SyncFailReason = new SyncFailureReason { Code = code, DeveloperMessage = msg };
                return (null, remoteDiveLogMetaData, remoteDetailsMetaData, remoteDeletesMetaData);
            }

            // The sync items are built only once every response has passed its check.
            var remoteLogDataSyncItems = CloudServiceLogDataLambda.MapSyncItemResponseToSyncItems(remoteLogDataSyncInfo);
            
            return (remoteLogDataSyncItems, remoteDiveLogMetaData, remoteDetailsMetaData, remoteDeletesMetaData);
        }

        private static SyncV3Result ProcessResultOnMetaDataResultError(ISyncDataService dataService, GetSyncV3MetadataResult metadataResult, SyncV3Result result, int resultStatus)
        {
            // An ErrorCode of zero or below counts as success, and result is returned unchanged.
            if (metadataResult.ErrorCode <= 0)
            {
                return result;
            }

            // On error, the "temp_store" option is set back to 0 before the failure is recorded.
            dataService.SetOption("temp_store", 0);
            result.StatusCode = resultStatus;
            // For example, ErrorCode 500 on the details request gives StatusCode 2 and a failure
            // Code of 500.
            result.SyncFailReason = new SyncFailureReason { Code = metadataResult.ErrorCode, DeveloperMessage = metadataResult.FailureMessage };
            return result;
        }
    }
}
