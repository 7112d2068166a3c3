/*
 * Outcome of a remote call. ToString prints responseObject when succeeded and FailureMessage
 * otherwise, e.g. "LambdaResult success? False: timeout".
 */
#nullable enable


namespace Assets.Scripts.Sync.SyncV3
{
    public class LambdaResult
    {
        public bool succeeded { get; set; }
        public string? responseObject { get; set; }
        public string? FailureMessage { get; set; }

        public override string ToString()
        {
            return "LambdaResult success? " + succeeded + ": " + (succeeded ? responseObject : FailureMessage);
        }
    }
}
