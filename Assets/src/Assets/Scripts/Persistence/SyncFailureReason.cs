namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// Why a sync step failed: a positive Code marks a failure; DeveloperMessage is for the logs,
    /// UserMessage for display.
    /// </summary>
    public class SyncFailureReason
    {
        public int Code;
        public string DeveloperMessage;
        public string UserMessage;
    }
}
