namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// Result of writing a sync's downloads into the dive cache; the context keeps it for the
    /// reports.
    /// </summary>
    public class DataCacheBufferResult
    {
    }

    /// <summary>
    /// Result of the UI update that ends a sync.
    /// </summary>
    public class UiUpdateResult
    {
    }
}
