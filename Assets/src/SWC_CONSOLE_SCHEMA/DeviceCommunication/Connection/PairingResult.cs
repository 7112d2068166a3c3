namespace SWC_CONSOLE_SCHEMA.DeviceCommunication.Connection
{
    /// <summary>
    /// Reply to a pair or unpair command.
    /// </summary>
    public class PairingResult
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
