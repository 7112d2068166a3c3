using SQLite;
using System;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    [Serializable]
    public class log_data
    {
        [PrimaryKey]
        public string log_id { get; set; }//TEXT NOT NULL,
        public uint table_version { get; set; } //INTEGER NOT NULL,
        public uint created_unixtime { get; set; } //INTEGER NOT NULL,
        public uint modified_unixtime { get; set; } //INTEGER NOT NULL,
        public string file_name { get; set; } //TEXT NOT NULL,
        public string format { get; set; } //TEXT NOT NULL,
        public int format_version { get; set; } //INTEGER NOT NULL,
        public string calculated_values_from_samples { get; set; } //TEXT NULL,
        /// <summary>
        /// The exchange-format handler uses only data_bytes_1, holding compressed XML; the other
        /// blobs are left unset by it.
        /// </summary>
        public byte[] data_bytes_1 { get; set; } //BLOBS
        public byte[] data_bytes_2 { get; set; }
        public byte[] data_bytes_3 { get; set; }
        public byte[] data_bytes_4 { get; set; }
    }
}
