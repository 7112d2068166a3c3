/*
 * Fetches named config JSON strings from a cloud function that is called without authentication.
 * Each public method sends an anonymous payload naming an id column. FetchJson turns the
 * callback-style invoke into a Task through a TaskCompletionSource. The success callback yields
 * the response's data field and the error callback yields an empty string, so callers see failure
 * only as empty text.
 */
using System;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.JSONIFIER;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.QuabeRix.App.ConfigData
{
    internal static class ConfigDataSetFetcher
    {
        private const string ConfigDataFetcherLambdaName = "FetchConfigDataSet:PROD";

        public static async Task<string> FetchWebApiKeysFromCloud()
        {
            return await FetchJson(new { id_column_name = "api_keys_json" });
        }

        public static async Task<string> FetchFirmwareDataFromCloud()
        {
            return await FetchJson(new { id_column_name = "firmware_data_json" });
        }

        private static async Task<string> FetchJson(object payload)
        {
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            var payloadJson = JsonSerializingUtil.SerializeObjectToJsonString(payload);

            LambdAuthLogin.InvokeLambdaUnAuth(
                ConfigDataFetcherLambdaName,
                payloadJson,
                (json) =>
                {
                    var response = JsonConvert.DeserializeObject<ResponseDto<string>>(json);
                    tcs.SetResult(response.data);
                },
                (code, message) => {  tcs.SetResult(string.Empty); });

            // Result is read only after the await, so it does not block.
            await tcs.Task;

            return tcs.Task.Result;
        }
    }
}
