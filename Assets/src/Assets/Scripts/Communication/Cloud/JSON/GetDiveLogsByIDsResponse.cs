/*
 * Turns batches of cloud responses into DiveLog objects. GetReturnedDiveLogs parses each
 * AWSResponse on its own thread-pool task through ParseReturnedResponse, then joins the results in
 * input order. Each DiveLogResponse pairs a DiveLog with a compressed string that is decompressed,
 * deserialized as a JSON list of DiveLogSample and attached to that DiveLog. An entry whose
 * samples fail to parse is logged and left out. GetUnprocessedIds separately gathers the IDs that
 * each response reports as unprocessed.
 */
using Assets.Scripts.Extensions;
using DiveLogModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.Communication.Cloud.JSON
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class GetDiveLogsByIDsResponse
    {
        public class AWSResponse
        {
            public List<string> UnprocessedIds { get; set; }
            public List<DiveLogResponse> DiveLogResponses { get; set; }

            public int ErrorCode { get; set; }

            public string ErrorMessage { get; set; }

        }

        public class DiveLogResponse
        {
            public DiveLog DiveLog { get; set; }

            public string CompressedRecords { get; set; }
        }


        public static async Task<List<DiveLog>> GetReturnedDiveLogs(List<AWSResponse> returnedAWSResponses)
        {
            var start = DateTime.Now;
            List<DiveLog> diveLogs = new List<DiveLog>();
            // ToList starts every task once and keeps them, so WhenAll and the loop below see the
            // same tasks rather than re-running the lazy Select.
            var parseTasks = returnedAWSResponses.Select(response => Task.Run(() => ParseReturnedResponse(response))).ToList();
            await Task.WhenAll(parseTasks); // Wait for all tasks to complete
            // All tasks have finished by now, so each await just yields its result, and walking
            // parseTasks keeps the input response order.
            foreach (var task in parseTasks)
            {
                diveLogs.AddRange(await task);
            }

            return diveLogs;
        }

        public static List<DiveLog> ParseReturnedResponse(AWSResponse returnedAwsResponse)
        {
            List<DiveLog> diveLogs = new List<DiveLog>();

            foreach (var diveLogResponse in returnedAwsResponse.DiveLogResponses) 
            {
                var diveLog = GetDiveLogfromAwsResponse(diveLogResponse);
                if (diveLog != null)
                {
                    diveLogs.Add(diveLog);
                }
            }
            return diveLogs;
        }

        private static DiveLog GetDiveLogfromAwsResponse(DiveLogResponse diveLogResponse)
        {
            var diveLog = diveLogResponse.DiveLog;

            var diveLogSamples = new List<DiveLogSample>();
            try
            {
                // A failure in decompression or deserialization returns null, which
                // ParseReturnedResponse skips, so only that one log is dropped.
                diveLogSamples = JsonConvert.DeserializeObject<List<DiveLogSample>>(
                diveLogResponse.CompressedRecords.FromCompressedString());
            }
            catch (Exception e)
            {
                Debug.LogError($"Exception in ParseReturnedResponse:{e.Message} {e.InnerException}");
                return null;
            }

            
            diveLog.DiveLogSamples = diveLogSamples;
            return diveLog;
        }



        public static List<string> GetUnprocessedIds(List<AWSResponse> returnedAwsResponses)
        {
            var unprocessedIds = new List<string>();

            foreach (var awsResponse in returnedAwsResponses)
            {
                // A response with a null list contributes nothing.
                if (awsResponse.UnprocessedIds != null)
                {
                    unprocessedIds.AddRange(awsResponse.UnprocessedIds);
                }
            }

            return unprocessedIds;
        }


    }
}
