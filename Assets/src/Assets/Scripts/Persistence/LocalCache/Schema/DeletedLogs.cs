/*
 * SQLite row marking a dive id as deleted as of a time; the id uses ToStringJsonConverter for
 * JSON.
 */
using SQLite;
using Assets.Scripts.Communication.Cloud.JSON.JsonConverters;
using System;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
    public class DeletedLogs
    {
        [PrimaryKey, Unique, JsonConverter(typeof(ToStringJsonConverter))]
        public string DiveID { get; set; }

        public DateTime DeletedAsOf { get; set; }
    }
}
