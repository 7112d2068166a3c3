// Local replacement for the sync back end's functions: sync metadata, dives, details, deletes, raw logs, Neptune tables and the user status (GraphQL).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class SyncFunctions
    {
        private readonly CloudStore _store;

        public SyncFunctions(CloudStore store)
        {
            _store = store;
        }

        public JObject Invoke(string function, string identity, JObject request)
        {
            if (function == "server_status")
            {
                var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                return JObject.FromObject(new { Status = "ok", ServerTimeMs = now, OffsetMs = now - ((long?)request["ClientTimeMs"] ?? now) });
            }
            if (identity == null)
            {
                throw new UnauthorizedAccessException("request not signed by a known session");
            }
            lock (_store.Lock)
            {
                var data = _store.DataOf(identity);
                var answer = Run(function, data, identity, request);
                _store.Save();
                return answer;
            }
        }

        private JObject Run(string function, UserCloudData data, string identity, JObject request)
        {
            switch (function)
            {
                case "sync_v3_metadata_since":
                    var since = request["Since"]?.ToObject<DateTime>().ToUniversalTime() ?? DateTime.MinValue;
                    var table = (string)request["Table"];
                    var metas = table == "dive_logs" ? data.DiveLogs.Values.Select(x => x["Meta"])
                        : table == "details" ? data.Details.Values.Select(x => x["Meta"])
                        : data.Deletes.Values.Select(x => (JToken)x);
                    return JObject.FromObject(new { Token = "", SyncV3Metadata = metas.Where(m => m["LastModifiedServerTime"].ToObject<DateTime>().ToUniversalTime() >= since).ToList() });
                case "sync_v3_dive_logs_by_ids":
                    var diveIds = request["diveIDs"].ToObject<List<string>>();
                    return JObject.FromObject(new
                    {
                        ErrorCode = 0,
                        UnprocessedIds = diveIds.Where(id => !data.DiveLogs.ContainsKey(id)).ToList(),
                        DiveLogResponses = diveIds.Where(data.DiveLogs.ContainsKey).Select(id => new { DiveLog = data.DiveLogs[id]["DiveLog"], CompressedRecords = data.DiveLogs[id]["CompressedRecords"] }).ToList(),
                    });
                case "sync_v3_details_by_ids":
                    var detailIds = request["Ids"].ToObject<List<string>>();
                    return JObject.FromObject(new
                    {
                        ErrorCode = 0,
                        UnprocessedIds = detailIds.Where(id => !data.Details.ContainsKey(id)).ToList(),
                        DiveLogDetails = detailIds.Where(data.Details.ContainsKey).Select(id => data.Details[id]["Details"]).ToList(),
                    });
                case "sync_v3_set_dive_logs":
                    foreach (JObject item in request["DiveLogs"]) data.DiveLogs[(string)item["Meta"]["Id"]] = Stamped(item, item["Meta"]);
                    return Written();
                case "sync_v3_set_details":
                    foreach (JObject item in request["Details"]) data.Details[(string)item["Meta"]["Id"]] = Stamped(item, item["Meta"]);
                    return Written();
                case "sync_v3_set_deletes":
                    foreach (JObject meta in request["Deletes"]) data.Deletes[(string)meta["Id"]] = Stamped(meta, meta);
                    return Written();
                case "sync_v3_repair_metadata":
                    // Every stored dive and detail gets back a meta naming it.
                    int repaired = 0;
                    foreach (var pair in data.DiveLogs.Concat(data.Details))
                    {
                        if (pair.Value["Meta"] is JObject meta && (string)meta["Id"] == pair.Key) continue;
                        pair.Value["Meta"] = JObject.FromObject(new { Id = pair.Key, LastModifiedServerTime = Now(), CreatedTime = Now() });
                        repaired++;
                    }
                    return JObject.FromObject(new { ErrorCode = 0, Repaired = repaired });
                case "wipe_user_data":
                    var counts = new
                    {
                        DeleteSWUserLogData = new { Runs = data.LogData.Count },
                        WipeUserData = new { TotalLogsDeleted = data.DiveLogs.Count, TotalDetailsDeleted = data.Details.Count, TotalSyncV3DivesDeleted = data.DiveLogs.Count, TotalSyncV3DetailsDeleted = data.Details.Count },
                    };
                    _store.State.Data[identity] = new UserCloudData();
                    return JObject.FromObject(new { status = 200, data = counts });
                case "log_data_sync_info":
                    return JObject.FromObject(new
                    {
                        ErrorCode = 0,
                        Items = data.LogData.Values.Select(x => new { log_id = x["log_id"], created_unixtime = x["created_unixtime"], modified_unixtime = x["modified_unixtime"], format = x["format"], format_version = x["format_version"] }).ToList(),
                    });
                case "log_data_get_by_ids":
                    var logIds = request["Ids"].ToObject<List<string>>();
                    return JObject.FromObject(new
                    {
                        ErrorCode = 0,
                        Logs = logIds.Where(data.LogData.ContainsKey).Select(id => data.LogData[id]).ToList(),
                        UnprocessedIds = logIds.Where(id => !data.LogData.ContainsKey(id)).ToList(),
                    });
                case "log_data_put":
                    // stamped with the server's clock as the other tables are (Stamped), in the unix seconds log data keep
                    foreach (JObject log in request["Logs"]) { log["modified_unixtime"] = new DateTimeOffset(Now()).ToUnixTimeSeconds(); data.LogData[(string)log["log_id"]] = log; }
                    return JObject.FromObject(new { ErrorCode = 0 });
                case "user_table_query":
                    return NeptuneTables.Query(data, request);
                case "NeptuneTableResolver":
                    return NeptuneTables.Resolve(data, identity, request);
                default:
                    throw new ArgumentException("unknown function " + function);
            }
        }

        /// <summary>
        /// The server's clock in whole seconds, as the devices keep their sync times.
        /// </summary>
        private static DateTime Now()
        {
            var now = DateTime.UtcNow;
            return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>
        /// What is stored carries the time the server stored it, which the metadata queries filter on.
        /// </summary>
        private static JObject Stamped(JObject item, JToken meta)
        {
            meta["LastModifiedServerTime"] = Now();
            return item;
        }

        private static JObject Written() => JObject.FromObject(new { ErrorCode = 0, UnprocessedIds = new string[0], ServerTime = Now() });

        /// <summary>
        /// The user status API: the query getUserSyncStatus(id) and the mutation
        /// updateUserSyncStatus(input: {...}).
        /// </summary>
        public JObject GraphQL(string identity, string query)
        {
            if (identity == null)
            {
                throw new UnauthorizedAccessException("request not signed by a known session");
            }
            lock (_store.Lock)
            {
                var data = _store.DataOf(identity);
                // Only an updateUserSyncStatus mutation, or a query that contains the text
                // getUserSyncStatus, is recognised, and by pattern rather than by parsing.
                // Variables, the id argument and the selection set are ignored, and the whole
                // stored status comes back, whereas a GraphQL server returns only the fields the
                // query selects.
                var mutation = Regex.Match(query, @"updateUserSyncStatus\s*\(\s*input\s*:\s*(\{.*\})\s*\)\s*\{", RegexOptions.Singleline);
                if (mutation.Success)
                {
                    // The input is a GraphQL object: its keys are bare words, its values JSON.
                    var json = Regex.Replace(mutation.Groups[1].Value, @"([{,]\s*)([A-Za-z_][A-Za-z0-9_]*)\s*:", "$1\"$2\":");
                    var input = JObject.Parse(json);
                    data.SyncStatus = data.SyncStatus ?? new JObject();
                    data.SyncStatus.Merge(input);
                    _store.Save();
                    return new JObject { ["data"] = new JObject { ["updateUserSyncStatus"] = data.SyncStatus } };
                }
                if (query.Contains("getUserSyncStatus"))
                {
                    var status = (JObject)data.SyncStatus?.DeepClone();
                    var devOptions = _store.DevOptionsOf(identity);
                    if (devOptions != null)
                    {
                        status = status ?? new JObject { ["id"] = identity };
                        status["UserDevOptions"] = devOptions;
                    }
                    return new JObject { ["data"] = new JObject { ["getUserSyncStatus"] = (JToken)status ?? JValue.CreateNull() } };
                }
                return new JObject { ["data"] = null, ["errors"] = new JArray(new JObject { ["message"] = "unknown query" }) };
            }
        }
    }
}
