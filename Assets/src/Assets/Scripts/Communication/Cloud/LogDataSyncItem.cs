namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// The sync-relevant columns of one log_data row, local or remote.
    /// </summary>
    public struct LogDataSyncItem
    {
        public string log_id;
        public uint table_version;
        public uint created_unixtime;
        public uint modified_unixtime;
        public string file_name;
        public string format;
        public int format_version;
    }
}
