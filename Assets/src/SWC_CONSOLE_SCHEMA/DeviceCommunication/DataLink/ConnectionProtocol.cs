namespace SWC_CONSOLE_SCHEMA.DeviceCommunication.DataLink
{
    /// <summary>
    /// The protocol a data link speaks (the same values as ConnectionProtocol in QuabeRix).
    /// </summary>
    public enum ConnectionProtocol
    {
        Unknown = 0,
        DCAN = 1,
        PCHMP = 2
    }
}
