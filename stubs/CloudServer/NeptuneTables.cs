// Local replacement for the Neptune table functions: the table query (conditions, paging) and the resolver that merges deltas field by field.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public static class NeptuneTables
    {
        public const int PAGE_SIZE = 100;

        private static Dictionary<string, TableRow> Table(UserCloudData data, string name)
        {
            if (!data.Tables.TryGetValue(name, out var table))
            {
                table = data.Tables[name] = new Dictionary<string, TableRow>();
            }
            return table;
        }

        /// <summary>
        /// A field is found under its name or its JSON path ("$.name"); a missing time field
        /// reads as -1.
        /// </summary>
        private static JToken Field(TableRow row, string name)
        {
            if (row.Values.TryGetValue(name, out var value) || row.Values.TryGetValue("$." + name, out value)) return value;
            return name.EndsWith("_at") ? new JValue(-1L) : null;
        }

        /// <summary>
        /// Conditions are [op, [field, operand]] pairs (GTE, GT, LTE, LT, EQ, IN, NIN); an operand
        /// that names a field is that field's value.
        /// </summary>
        private static bool Matches(TableRow row, string sortKeyName, string rowId, JToken condition)
        {
            var op = (string)condition["Item1"];
            var args = (JArray)condition["Item2"];
            var field = (string)args[0];
            var left = field == sortKeyName ? new JValue(rowId) : Field(row, field);
            var operand = args[1];
            if (op == "IN" || op == "NIN")
            {
                var contains = operand.Values<string>().Contains((string)left);
                return op == "IN" ? contains : !contains;
            }
            var right = operand.Type == JTokenType.String ? Field(row, (string)operand) : operand;
            if (left == null || right == null || left.Type == JTokenType.Null || right.Type == JTokenType.Null) return false;
            var compare = ((double)left).CompareTo((double)right);
            switch (op)
            {
                case "GTE": return compare >= 0;
                case "GT": return compare > 0;
                case "LTE": return compare <= 0;
                case "LT": return compare < 0;
                case "EQ": return compare == 0;
                default: throw new ArgumentException("unknown condition " + op);
            }
        }

        public static JObject Query(UserCloudData data, JObject request)
        {
            var sortKeyName = (string)request["sortKeyName"];
            var table = Table(data, (string)request["tableName"]);
            var ids = request["ids"]?.Type == JTokenType.Array ? request["ids"].Values<string>().ToList() : null;
            var conditions = request["conditions"] as JArray ?? new JArray();
            var returnKeys = request["returnKeys"] as JArray;
            var start = int.TryParse((string)request["nextToken"], out var token) ? token : 0;

            var matching = table.Where(pair => ids == null || ids.Contains(pair.Key))
                .Where(pair => conditions.All(c => Matches(pair.Value, sortKeyName, pair.Key, c)))
                .OrderBy(pair => pair.Key, StringComparer.Ordinal).ToList();
            var page = matching.Skip(start).Take(PAGE_SIZE).Select(pair =>
            {
                var item = new JObject { ["nid"] = pair.Key };
                foreach (var key in returnKeys?.Values<string>() ?? pair.Value.Values.Keys)
                {
                    item[key] = key == sortKeyName ? pair.Key : Field(pair.Value, key);
                }
                return item;
            }).ToList();
            var next = start + PAGE_SIZE < matching.Count ? (start + PAGE_SIZE).ToString() : null;
            return JObject.FromObject(new { ErrorCode = 0, Count = page.Count, Items = page, NextToken = next });
        }

        /// <summary>
        /// Each field of a delta wins when its timestamp is at least the stored one. The answer
        /// gives back every processed row whole, with its timestamps, for the device to apply.
        /// </summary>
        public static JObject Resolve(UserCloudData data, string identity, JObject request)
        {
            var tableName = (string)request["TableName"];
            var table = Table(data, tableName);
            var processed = new List<string>();
            var messages = new JArray();
            foreach (JObject delta in request["Deltas"])
            {
                var id = (string)delta["nid"];
                if (string.IsNullOrEmpty(id))
                {
                    messages.Add(new JObject { ["Code"] = 400, ["Description"] = "a delta without an id is refused", ["Error"] = true });
                    continue;
                }
                if (!table.TryGetValue(id, out var row))
                {
                    row = table[id] = new TableRow();
                }
                var timestamps = delta["timestamps"] as JObject ?? new JObject();
                foreach (var update in (delta["updates"] as JObject ?? new JObject()).Properties())
                {
                    var time = (long?)timestamps[update.Name] ?? (long?)timestamps[update.Name.Replace("$.", "")] ?? 0;
                    var key = update.Name.Replace("$.", "");
                    if (!row.Timestamps.TryGetValue(key, out var stored) || time >= stored)
                    {
                        row.Values[update.Name] = update.Value;
                        row.Timestamps[key] = time;
                    }
                }
                row.Values[(string)request["UserKeyName"]] = identity;
                processed.Add(id);
            }
            var deltas = processed.Select(id => new JObject
            {
                ["id"] = Guid.NewGuid().ToString(),
                ["nid"] = id,
                ["table_name"] = tableName,
                ["table_id_key"] = (string)request["SortKeyName"],
                ["modified_at"] = table[id].Timestamps.Values.DefaultIfEmpty(0).Max(),
                ["timestamps"] = JObject.FromObject(table[id].Timestamps),
                ["updates"] = JObject.FromObject(table[id].Values.Where(v => v.Key != (string)request["UserKeyName"]).ToDictionary(v => v.Key, v => v.Value)),
            }).ToList();
            return JObject.FromObject(new { errorCode = 0, deltas, returnDeltaCount = deltas.Count, processedIds = processed, messages });
        }
    }
}
