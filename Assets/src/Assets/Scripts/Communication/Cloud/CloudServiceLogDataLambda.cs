/*
 * Moves raw log rows between the app and the cloud's log_data functions and maps them to and from
 * the local types. Every call goes through LambdAuthLogin.InvokeLambdaAsync, with the user's name,
 * credentials and token passed in each time, so no state is kept here. Reads and writes split the
 * ids or logs into batches of BATCH_SIZE, one call per batch. Failures come back as values rather
 * than exceptions: null for the sync info, and a response with a negative ErrorCode for batch
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon.SecurityToken.Model;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Sync.SyncV3;
using Newtonsoft.Json;

namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// The cloud's raw log table (log_data): its sync info, reads by id in batches and writes.
    /// </summary>
    public static class CloudServiceLogDataLambda
    {
        /// <summary>
        /// For example, 45 ids make three calls of 20, 20 and 5.
        /// </summary>
        public const int BATCH_SIZE = 20;
        public const string
            SYNC_INFO_LAMBDA_NAME = "log_data_sync_info",
            GET_LOG_DATA_LAMBDA_NAME = "log_data_get_by_ids",
            PUT_LOG_DATA_LAMBDA_NAME = "log_data_put",
            LAMBDA_TARGET = ":PROD-2-13-0";

        /// <summary>
        /// Null when the service was not reached or its answer could not be read.
        /// </summary>
        public static async Task<GetLogDataSyncInfoResponse> GetLogDataSyncInfoAsync(string userName, Credentials credentials, string token)
        {
            // The request body is an empty JSON object. The function takes no arguments from it.
            var result = await LambdAuthLogin.InvokeLambdaAsync(userName, SYNC_INFO_LAMBDA_NAME + LAMBDA_TARGET, "{}", credentials, token).ConfigureAwait(false);
            if (!result.succeeded)
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<GetLogDataSyncInfoResponse>(result.responseObject);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static LogDataSyncItem[] MapSyncItemResponseToSyncItems(GetLogDataSyncInfoResponse response)
        {
            // The response must not be null, and GetLogDataSyncInfoAsync can return null, so
            // callers check it first. Missing Items give an empty array.
            return (response.Items ?? new List<LogDataSyncInfoDTO>()).Select(x => new LogDataSyncItem
            {
                log_id = x.log_id,
                created_unixtime = x.created_unixtime,
                modified_unixtime = x.modified_unixtime,
                format = x.format,
                format_version = x.format_version,
            }).ToArray();
        }

        public static SyncV3Metadata MapLogDataSyncItemToSyncV3Metadata(LogDataSyncItem item)
        {
            return new SyncV3Metadata
            {
                Id = item.log_id,
                CreatedTime = DateTimeOffset.FromUnixTimeSeconds(item.created_unixtime).UtcDateTime,
                LastModifiedServerTime = DateTimeOffset.FromUnixTimeSeconds(item.modified_unixtime).UtcDateTime,
            };
        }

        /// <summary>
        /// Fills item from a log_data row (its data columns are not part of the sync info); format
        /// and its version are copied only when withFormat is set.
        /// </summary>
        public static void MapLogData(ref LogDataSyncItem item, log_data logData, bool withFormat)
        {
            // The whole item is replaced through the ref, so nothing of its earlier contents is
            // kept.
            item = new LogDataSyncItem
            {
                log_id = logData.log_id,
                created_unixtime = logData.created_unixtime,
                modified_unixtime = logData.modified_unixtime,
                format = withFormat ? logData.format : null,
                format_version = withFormat ? logData.format_version : 0,
            };
        }

        /// <summary>
        /// Reads the ids in batches of BATCH_SIZE; each batch gives one response, reported to
        /// onProgress as it arrives. A batch that fails gives a response with its error code.
        /// </summary>
        public static async Task<List<GetLogDataResponse>> GetLogDataAsyncTask(string userName, Credentials credentials, string token, string[] ids, Action<GetLogDataResponse, int, int, log_data[]> onProgress = null)
        {
            var responses = new List<GetLogDataResponse>();
            // This rounds up: 41 ids give (41 + 19) / 20 = 3 batches. No ids give no batches, an
            // empty list, and no onProgress calls.
            var batches = (ids.Length + BATCH_SIZE - 1) / BATCH_SIZE;
            for (int i = 0; i < batches; i++)
            {
                var payload = JsonConvert.SerializeObject(new { Ids = ids.Skip(i * BATCH_SIZE).Take(BATCH_SIZE).ToArray() });
                var result = await LambdAuthLogin.InvokeLambdaAsync(userName, GET_LOG_DATA_LAMBDA_NAME + LAMBDA_TARGET, payload, credentials, token).ConfigureAwait(false);
                // A failed batch still gives a response, with ErrorCode -1 or -2, and the loop
                // moves on to the next batch.
                var response = ReadResponse(result);
                responses.Add(response);
                // onProgress gets the response, the 1-based batch number, the batch count, and the
                // converted logs. The logs are null when the response carries none.
                onProgress?.Invoke(response, i + 1, batches, response.Logs?.Select(DTOToLogData).ToArray());
            }
            return responses;
        }

        /// <summary>
        /// Writes the logs to the cloud in batches of BATCH_SIZE; the first batch that fails ends
        /// the upload and is returned.
        /// </summary>
        public static async Task<GetLogDataResponse> PutLogDataAsync(string userName, Credentials credentials, string token, LogDataDTO[] logs)
        {
            // Batches already written before a failing one stay written. For an empty array no
            // call is made and an empty response is returned.
            for (int i = 0; i < logs.Length; i += BATCH_SIZE)
            {
                var payload = JsonConvert.SerializeObject(new { Logs = logs.Skip(i).Take(BATCH_SIZE).ToArray() });
                var result = await LambdAuthLogin.InvokeLambdaAsync(userName, PUT_LOG_DATA_LAMBDA_NAME + LAMBDA_TARGET, payload, credentials, token).ConfigureAwait(false);
                var response = ReadResponse(result);
                // A nonzero ErrorCode stops the loop, so later batches are never sent.
                if (response.ErrorCode != 0)
                {
                    return response;
                }
            }
            return new GetLogDataResponse();
        }

        private static GetLogDataResponse ReadResponse(LambdaResult result)
        {
            if (!result.succeeded)
            {
                // -1 means the call failed, either on transport or on a non-success HTTP status.
                return new GetLogDataResponse { ErrorCode = -1, ErrorMessage = result.FailureMessage };
            }
            try
            {
                // -2 means the body could not be parsed or was the JSON null.
                return JsonConvert.DeserializeObject<GetLogDataResponse>(result.responseObject) ?? new GetLogDataResponse { ErrorCode = -2, ErrorMessage = "empty answer" };
            }
            catch (Exception ex)
            {
                return new GetLogDataResponse { ErrorCode = -2, ErrorMessage = ex.Message };
            }
        }

        public static log_data DTOToLogData(LogDataDTO dto)
        {
            // Copies every column field for field, including the four data byte fields.
            return new log_data
            {
                log_id = dto.log_id,
                table_version = dto.table_version,
                created_unixtime = dto.created_unixtime,
                modified_unixtime = dto.modified_unixtime,
                file_name = dto.file_name,
                format = dto.format,
                format_version = dto.format_version,
                calculated_values_from_samples = dto.calculated_values_from_samples,
                data_bytes_1 = dto.data_bytes_1,
                data_bytes_2 = dto.data_bytes_2,
                data_bytes_3 = dto.data_bytes_3,
                data_bytes_4 = dto.data_bytes_4,
            };
        }

        public static LogDataDTO LogDataToDTO(log_data logData, int headerMode)
        {
            // header_mode is not read from the row. It comes from the headerMode argument.
            return new LogDataDTO
            {
                log_id = logData.log_id,
                table_version = logData.table_version,
                created_unixtime = logData.created_unixtime,
                modified_unixtime = logData.modified_unixtime,
                file_name = logData.file_name,
                format = logData.format,
                format_version = logData.format_version,
                calculated_values_from_samples = logData.calculated_values_from_samples,
                data_bytes_1 = logData.data_bytes_1,
                data_bytes_2 = logData.data_bytes_2,
                data_bytes_3 = logData.data_bytes_3,
                data_bytes_4 = logData.data_bytes_4,
                header_mode = headerMode,
            };
        }
    }
}
