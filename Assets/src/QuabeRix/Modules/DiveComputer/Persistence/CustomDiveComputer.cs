/*
 * Persists one JSON document per serial number, which is the SQLite primary key. Data deserialises
 * JsonData into CustomDiveComputerModel on first access and caches the result, so later changes to
 * JsonData do not show through Data.
 */
using System;
using Newtonsoft.Json;
using Assets.Scripts.Persistence;
using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
using UniqueAttribute = SQLite.UniqueAttribute;

namespace QuabeRix.Modules.DiveComputer.Persistence {
    public class CustomDiveComputer {
        [NonSerialized]
        private CustomDiveComputerModel _data = null;

        [PrimaryKey, Unique]
        public long SerialNumber { get; set; }
        public uint Version { get; set; }
        public DateTime UpdateTime { get; set; }
        public string JsonData { get; set; }

        public CustomDiveComputerModel Data {
            get {
                return _data ??= JsonConvert.DeserializeObject<CustomDiveComputerModel>(JsonData);
            }
        }
    }

    public class CustomDiveComputerModel {
        public string CustomerComputerName;
        /// <summary>
        /// These are integer flags where 1 enables; when a key is missing from the JSON,
        /// deserialising keeps these initial values.
        /// </summary>
        public int AutoConnect = 1;
        public int AutoDownload = 1;
        public string StartupText = "";
        public int BackgroundDownloadEnabled = 0;
    }
}
