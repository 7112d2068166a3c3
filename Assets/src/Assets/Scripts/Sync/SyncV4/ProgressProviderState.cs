namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// The stage a sync reports its progress for.
    /// </summary>
    public enum ProgressProviderState
    {
        NONE = 0,
        DOWNLOAD_DATA,
        WRITE_DETAILS,
        WRITE_LOGS,
    }
}
