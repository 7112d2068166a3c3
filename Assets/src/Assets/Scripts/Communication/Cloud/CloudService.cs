/*
 * Sends the sync back end's requests, each built as an anonymous object and serialized to JSON,
 * through one helper that calls a named cloud function. Each answer becomes a result object. A
 * transport failure always gives ErrorCode 1 and a FailureMessage, and for batch calls every
 * requested id is marked unprocessed, so callers can retry those ids. The instance methods share
 * the credentials stored by GetDiveLogSyncMetadataSinceAsync, so that call must come first in a
 * sync pass. The static methods take their credentials as arguments and do not touch that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon.SecurityToken.Model;
using Assets.Scripts.Communication.Cloud.JSON;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.Extensions;
using Assets.Scripts.Sync;
using Assets.Scripts.Sync.SyncV3;
using DiveLogModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalbeVia;

namespace Assets.Scripts.Communication.Cloud
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The sync back end reached through its functions: sync metadata (dive logs, details,
    /// deletes) since a time, dives and details by id, their writes, the metadata repair and the
    /// wipe of a user's online data.
    /// </summary>
    public class CloudService : ISyncCloudService
    {
        /// <summary>
        /// Every function name is sent with LAMBDA_TARGET appended, in InvokeAsync and in the
        /// static calls alike, so all calls go to the same target.
        /// </summary>
        public const string
            METADATA_SINCE_LAMBDA_NAME = "sync_v3_metadata_since",
            DIVE_LOGS_BY_IDS_LAMBDA_NAME = "sync_v3_dive_logs_by_ids",
            DETAILS_BY_IDS_LAMBDA_NAME = "sync_v3_details_by_ids",
            SET_DIVE_LOGS_LAMBDA_NAME = "sync_v3_set_dive_logs",
            SET_DETAILS_LAMBDA_NAME = "sync_v3_set_details",
            SET_DELETES_LAMBDA_NAME = "sync_v3_set_deletes",
            REPAIR_METADATA_LAMBDA_NAME = "sync_v3_repair_metadata",
            DELETE_USER_DATA_LAMBDA_NAME = "wipe_user_data",
            LAMBDA_TARGET = ":PROD-2-13-0";

        /// <summary>
        /// These are the table names the metadata query sends as its Table value, one per kind of
        /// sync record.
        /// </summary>
        public const string TABLE_DIVE_LOGS = "dive_logs", TABLE_DETAILS = "details", TABLE_DELETES = "deletes";

        /// <summary>
        /// Shared by all instance calls. Initialize clears it. While it is null, calls go out with
        /// a null user name and no signing credentials.
        /// </summary>
        private ServiceCredentials _credentials;

        public void Initialize()
        {
            _credentials = null;
        }

        public Task<GetSyncV3MetadataResult> GetDiveLogSyncMetadataSinceAsync(ServiceCredentials credentials, DateTime since)
        {
            // Storing the credentials here is what the details, deletes, by-ids and set calls rely
            // on afterwards.
            _credentials = credentials;
            return GetSyncMetadataSinceAsync(TABLE_DIVE_LOGS, since);
        }

        public Task<GetSyncV3MetadataResult> GetDiveLogDetailsSyncMetadataSinceAsync(DateTime since) => GetSyncMetadataSinceAsync(TABLE_DETAILS, since);

        public Task<GetSyncV3MetadataResult> GetDeleteSyncMetadataSinceAsync(DateTime since) => GetSyncMetadataSinceAsync(TABLE_DELETES, since);

        private async Task<GetSyncV3MetadataResult> GetSyncMetadataSinceAsync(string table, DateTime since)
        {
            // The time is sent in UTC, so a local DateTime is shifted by the device's offset
            // before it is sent.
            var result = await InvokeAsync(METADATA_SINCE_LAMBDA_NAME, new { Table = table, Since = since.ToUniversalTime() }).ConfigureAwait(false);
            if (!result.succeeded)
            {
                // ErrorCode 1 means the call itself failed. ErrorCode 2 means the function
                // answered with an errorMessage.
                return new GetSyncV3MetadataResult { ErrorCode = 1, FailureMessage = result.FailureMessage };
            }
            var root = JsonConvert.DeserializeObject<GetDiveLogSyncV3MetadataSinceResponse.RootObject>(result.responseObject);
            if (!string.IsNullOrEmpty(root.errorMessage))
            {
                return new GetSyncV3MetadataResult { ErrorCode = 2, FailureMessage = root.errorMessage };
            }
            // A missing metadata list becomes an empty one, so callers can iterate without a null
            // check.
            return new GetSyncV3MetadataResult { SyncV3Metadata = root.SyncV3Metadata ?? new List<SyncV3Metadata>(), Token = root.Token };
        }

        public async Task<GetDiveLogsByIdsResult> GetDiveLogsByIdsAsync(List<string> ids)
        {
            // The user id comes from the stored credentials' IdentityId, or is null when no
            // credentials were stored.
            var result = await InvokeAsync(DIVE_LOGS_BY_IDS_LAMBDA_NAME, new GetDiveLogsByIDsRequest { diveIDs = ids, userID = _credentials?.IdentityId }).ConfigureAwait(false);
            if (!result.succeeded)
            {
                return new GetDiveLogsByIdsResult { ErrorCode = 1, FailureMessage = result.FailureMessage, UnprocessedIds = ids, DiveLogs = new List<DiveLog>() };
            }
            var response = JsonConvert.DeserializeObject<GetDiveLogsByIDsResponse.AWSResponse>(result.responseObject);
            // The single answer is wrapped in a one-item list because the response helpers take a
            // list of responses.
            var responses = new List<GetDiveLogsByIDsResponse.AWSResponse> { response };
            return new GetDiveLogsByIdsResult
            {
                ErrorCode = response.ErrorCode,
                FailureMessage = response.ErrorMessage,
                UnprocessedIds = GetDiveLogsByIDsResponse.GetUnprocessedIds(responses),
                DiveLogs = await GetDiveLogsByIDsResponse.GetReturnedDiveLogs(responses).ConfigureAwait(false),
            };
        }

        public async Task<GetDiveLogDetailsByIdsResult> GetDiveLogDetailsByIdsAsync(List<string> ids)
        {
            var result = await InvokeAsync(DETAILS_BY_IDS_LAMBDA_NAME, new { Ids = ids }).ConfigureAwait(false);
            if (!result.succeeded)
            {
                return new GetDiveLogDetailsByIdsResult { ErrorCode = 1, FailureMessage = result.FailureMessage, UnprocessedIds = ids, DiveLogDetails = new List<DiveLogDetails>() };
            }
            // The function's answer is read directly as the result type, including its own error
            // and unprocessed-id fields.
            return JsonConvert.DeserializeObject<GetDiveLogDetailsByIdsResult>(result.responseObject);
        }

        /// <summary>
        /// Each dive goes up with its meta; its samples travel compressed beside it, as the
        /// by-ids answer brings them back.
        /// </summary>
        public async Task<SetDiveLogsResult> SetDiveLogsAsync(List<DiveLog> diveLogs, List<SyncV3Metadata> metas)
        {
            // metas is matched to diveLogs by index, so it must be at least as long as diveLogs.
            // For example, dive 2 goes up with metas[2].
            var items = diveLogs.Select((diveLog, i) =>
            {
                var json = JObject.FromObject(diveLog);
                // The samples are removed from the dive's JSON and sent once, as the serialized
                // and compressed string below.
                json.Remove(nameof(DiveLog.DiveLogSamples));
                return new
                {
                    Meta = metas[i],
                    DiveLog = json,
                    CompressedRecords = JsonConvert.SerializeObject(diveLog.DiveLogSamples).ToCompressedString(),
                };
            }).ToList();
            var result = await InvokeAsync(SET_DIVE_LOGS_LAMBDA_NAME, new { DiveLogs = items }).ConfigureAwait(false);
            return result.succeeded
                ? JsonConvert.DeserializeObject<SetDiveLogsResult>(result.responseObject)
                : new SetDiveLogsResult { ErrorCode = 1, FailureMessage = result.FailureMessage, UnprocessedIds = metas.Select(x => x.Id).ToList() };
        }

        public async Task<SetDiveLogDetailsResult> SetDiveLogDetailsAsync(List<DiveLogDetails> details, List<SyncV3Metadata> metas)
        {
            // This uses the same index pairing as SetDiveLogsAsync: details[i] goes with metas[i].
            var items = details.Select((detail, i) => new { Meta = metas[i], Details = detail }).ToList();
            var result = await InvokeAsync(SET_DETAILS_LAMBDA_NAME, new { Details = items }).ConfigureAwait(false);
            return result.succeeded
                ? JsonConvert.DeserializeObject<SetDiveLogDetailsResult>(result.responseObject)
                : new SetDiveLogDetailsResult { ErrorCode = 1, FailureMessage = result.FailureMessage, UnprocessedIds = metas.Select(x => x.Id).ToList() };
        }

        public async Task<SetDeletesResult> SetDeletesAsync(List<SyncV3Metadata> deletes)
        {
            var result = await InvokeAsync(SET_DELETES_LAMBDA_NAME, new { Deletes = deletes }).ConfigureAwait(false);
            return result.succeeded
                ? JsonConvert.DeserializeObject<SetDeletesResult>(result.responseObject)
                : new SetDeletesResult { ErrorCode = 1, FailureMessage = result.FailureMessage, UnprocessedIds = deletes.Select(x => x.Id).ToList() };
        }

        private Task<LambdaResult> InvokeAsync(string lambdaName, object payload)
        {
            // The null-conditional reads let a call go out with null user name, credentials and
            // token when no credentials are stored.
            return LambdAuthLogin.InvokeLambdaAsync(_credentials?.UserName, lambdaName + LAMBDA_TARGET, JsonConvert.SerializeObject(payload), _credentials?.TemporaryCredentials, _credentials?.Token);
        }

        /// <summary>
        /// Asks the server to rebuild the user's sync metadata from the dives it holds.
        /// </summary>
        public static void RepairServerSyncV3Metadata(UserAccount profile, Action<string> onSuccess, Action<string> onFailure)
        {
            // Unpacks the account and passes its sign-in values to the overload below.
            RepairServerSyncV3Metadata(profile.Username, profile.IdentityId, profile.TemporaryCredentials, profile.Token, onSuccess, onFailure);
        }

        public static void RepairServerSyncV3Metadata(string userName, string identityId, Credentials credentials, string token, Action<string> onSuccess, Action<string> onFailure)
        {
            // This overload passes the credentials and token before the payload, the parameter
            // order InvokeLambda expects. The answer reaches the callbacks as raw text.
            LambdAuthLogin.InvokeLambda(userName, REPAIR_METADATA_LAMBDA_NAME + LAMBDA_TARGET, credentials, token, JsonConvert.SerializeObject(new { IdentityId = identityId }), onSuccess, onFailure);
        }

        /// <summary>
        /// One pass of the online data wipe; status is StatusCode.OperationComplete when the pass
        /// ran, and data counts what it removed.
        /// </summary>
        public static async Task<ResponseDto<DeleteUserDataResponse>> DeleteUserDataAsync(string identityId, string userName, string token, Credentials credentials)
        {
            var result = await LambdAuthLogin.InvokeLambdaAsync(userName, DELETE_USER_DATA_LAMBDA_NAME + LAMBDA_TARGET, JsonConvert.SerializeObject(new { IdentityId = identityId }), credentials, token);
            if (!result.succeeded)
            {
                // A failed call is shaped like a server answer with status OperationFailed, so
                // callers check a single status field.
                return new ResponseDto<DeleteUserDataResponse> { status = StatusCode.OperationFailed, message = result.FailureMessage };
            }
            // On success, the server's JSON supplies the whole response, including its own status
            // and message.
            return JsonConvert.DeserializeObject<ResponseDto<DeleteUserDataResponse>>(result.responseObject);
        }

        public static async void DeleteUserData(string identityId, string userName, string token, Credentials credentials, Action<string> onSuccess, Action<string> onFailure)
        {
            var response = await DeleteUserDataAsync(identityId, userName, token, credentials);
            // Only OperationComplete counts as success. The data is serialized back to JSON for
            // onSuccess. Any other status hands its message to onFailure.
            if (response.status == StatusCode.OperationComplete) onSuccess?.Invoke(JsonConvert.SerializeObject(response.data));
            else onFailure?.Invoke(response.message);
        }
    }
}
